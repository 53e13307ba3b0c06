/*
 * Plain data for drop search charts and chat. ChartVO pairs an XmlDropSearch with a state, and
 * ChatMessageValue carries channel, sender and text fields with a nested ChatUserValue in data.
 * ChatUserValue keeps power as a long, and blacklist entries pair a userid with a username.
 */
using UnityEngine;

public class ChartDropSearchVO
{
    public int type;

    public int search_dungeon;

    public int search_stronghold;

    public int max_strong;

    public int elite;
}
public class ChartVO
{
    public XmlDropSearch dropSearch;

    public int state;
}
public class ChatBlackUserValue
{
    public string userid;

    public string username;
}

public class ChatMessageValue
{
    public int channelId;

    public string specilId;

    public string msg;

    public int playerId;

    public string playerName;

    public int vip;
	
	public string common_id;
	
	public string tname;
	
	public string pname;

    public ChatUserValue data;

    public bool isNotice;

    public string huid;

    public string cname;

    public int mtime;
}
public class ChatUserValue
{
    public int playerId;

    public int heroId;

    public int headId;

    public int level;

    public long power;
}
