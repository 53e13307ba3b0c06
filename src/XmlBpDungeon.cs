using UnityEngine;

/// <summary>
/// Dungeon config row; hp is a long because boss totals can exceed the int range.
/// </summary>
public class XmlBpDungeon
{
    public int id;//ID
    public string name;//名字
    public string head_icon;//名将头像
    public string name_image;//名字遮罩（名将名字）
    public string cover_image;//遮罩图片（名将全身像）
    public string mission_rewards;// 通关关卡后，最先通关奖励[将魂，战功]
    public int next_eliteid;
    public int before_eliteid;
    public string pass_gift;//通关所送的礼品ID
    public int hero_id;//名将ID
    public long hp;//名将总血量
    public int dungeon_type;//工具--关卡类型配置
    public int open_bpdungeon_lv;//开放等级
    public int team_num;//组队人数
    public int cost_energy;//消耗耐力
    public int general_soul;//将魂
    public int coins;//军功
    public int army_num_simple;//军队数量
    public string army_ids_simple;//军队ID
    public int next_bpdungeon;//下一个名将战副本
    public string army_standfor;//站位
    public string army_show;//上下场的信息，出现的动画和延时时间
}
