/*
 * Plain classes with public fields only, describing group war data: attributes, buildings, chat,
 * rankings, fights, battle reports, sign-up, the store and overall war state. None has a
 * constructor or method, so every string, list and array field starts null and every int starts at
 * zero until something assigns it. Several classes nest others: a report pairs two fight records,
 * a message bundles one self entry with an array of rank entries, sign data wraps an array of sign
 * entries, a party holds member heroes, and a stronghold master combines a hero list with building
 * info.
 */
using System.Collections.Generic;

public class GroupWarAttributeValue {
	public string type;
	public string value;
}

public class GroupWarAdditionValue {
	public int order_num;
	/// <summary>
	/// Starts null, because nothing in this class creates the list.
	/// </summary>
	public List<GroupWarAttributeValue> listvo;
}

public class GroupWarBuildingInfoValue {
	public int cityid;
	public int flag;
	public string family_name;
	public string platformid;
	public string huid;
	public string pattern;
	public int score;
}

public class GroupWarChatMessageValue {
	public string platformid;
    public string family_name;
	public string nickname;
	public string msg;
}

public class GroupWarFamilyRankValue {
	public string huid;
    public string pattern;
    public string serverid;
    public string family_name;
    public int score;
    public string platformid;
    public int order_num;
}

public class GroupWarFightValue {
    public int hero_id;
    public string name;
    public string fname;
    public string pid;
    public int level;
    public string sid;
    public string pattern;
    public string huid;
    public int curhp;
    public int maxhp;
    /// <summary>
    /// Each side of a report carries its own copy of this flag, so a viewer can tell which fighter
    /// is the local player without comparing ids.
    /// </summary>
    public int iself; // 1是自己，0是对方
    public int power;
    public int curnum;
}

public class GroupWarGroupInfoValue {
	public string platformid;
    public string unique;
    public string family_name;
    public string huid;
    public string pattern;
    public int cityid;
    public int pos;
    public int place;
    public int finish;
}

public class GroupWarMemberHeroValue {
	public int hero_id; // 英雄ID
	public int ftype; // 1男2女
	public string nickname; // 名稱
	public string platformid; // 服名稱
}

public class GroupWarMessageValue {
	public ActionResult actionResult;
	/// <summary>
	/// Kept as raw strings, so nothing here parses the report entries.
	/// </summary>
	public string[] reportDataVO;
	public GroupWarMessageSelfValue selfDataVO;
	public GroupWarMessageRankValue[] topDataVO;
}

public class GroupWarMessageSelfValue {
	public string name;
    public string platformid;
    public int max_num;
    public int cur_num;
    public int kill_num;
    public int order_num;
    public string nickname;
}

public class GroupWarMessageRankValue {
	public string family_name;
	public string platformid;
	public int score;
	public int cur_num;
	public int max_num;
	public int kill_num;
	public string nickname;
	public int rank;
}

public class GroupWarPartyValue {
	public string serverid;
    public string platformid;
    public string family_name;
    public string huid;
    public string pattern;
    public int canget;
    public GroupWarMemberHeroValue[] namelist;
}

public class GroupWarPlayerRankValue {
	public int hero_id;
    public string nickname;
    public int level;
    public string serverid;
    public string family_name;
    public int win;
    public string platformid;
    public int order_num;
}

public class GroupWarReportValue {
	/// <summary>
	/// Both sides use the same GroupWarFightValue shape, and only iself tells them apart.
	/// </summary>
	public GroupWarFightValue akinfo;
    public GroupWarFightValue dfinfo;
    public string bkey;
    public int wside;
    public int dayend;
    public int wintype;
}

public class GroupWarShowinfoValue {
	public int sid;
    public int flag;
    public int ctime;
    public int cfight;
}

public class GroupWarSignValue {
	public int level;
    public string sid;
    public string fn;
    public string huid;
    public string pattern;
    public string pid;
}

public class GroupWarSigndataValue {
	public int signf;
    /// <summary>
    /// UIGroupWarStrongholdSignRender draws one row per entry, showing its pattern, platform id,
    /// family name and order number.
    /// </summary>
    public GroupWarSigninfoValue[] signInfo;
}

public class GroupWarSigninfoValue {
	public string platformid;
    public string unique;
    public string family_name;
    public string huid;
    public string pattern;
    public int cityid;
    public int order_num;
}

public class GroupWarStoreValue {
	public ActionResult actionResult;
	/// <summary>
	/// UIGroupWarStoreItemRender casts each entry to SecretStoreItemValue and reads its price from
	/// the XmlGvGShop entry matching the entry's sid.
	/// </summary>
	public List<SecretStoreItemValue> shopList;
	public int ctime;
    public int fcount;
    public int max;
}

public class GroupWarStrongholdMasterValue {
	public List<GroupWarStrongholdHeroValue> five_hero;
	public GroupWarBuildingInfoValue building_info;
}

public class GroupWarStrongholdHeroValue {
	public string name;
	public int hero_id;
	public int level;
}

public class GroupWarValue {
	public int sign_flag;
	public int ctime;
	public int passhow;
	public int join_num;
	public int[] round;
	public int nlv;
	public int nday;
	public GroupWarShowinfoValue showinfo;
}
