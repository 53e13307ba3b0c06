using UnityEngine;

/// <summary>
/// One raid target. The hero field is a packed string whose layout is given by its trailing
/// comment.
/// </summary>
public class SnatchTreasureUserList
{
    public int id;          // id
    public string name;     // 名字
    public int steal_type;  // 偷的类型
    public int level;       // 玩家等级
    public string steal_chance_desc;  // 偷夺机率描述
    public string hero;     // 英雄 [英雄ID,品质,外传觉醒次数,职业] # 英雄id 英雄框架 职业
    public string fn;       // 服务器区组名称
}
