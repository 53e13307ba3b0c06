/// <summary>
/// 探索宝藏 [探索宝藏事件表] 拿到id后 去获取 Xmlitembase 上的数据
/// </summary>
public class XmlExploreCase
{
    public int id;
    public string name; // 事件名称
    public int area_id; // 所属区域id
    public int type_id; // 事件类型
    public string case_dec; // 触发描述
    public string boss_id; // boss道具id
    public int quality; // 事件品阶
    public int mon_power; // 怪物战力参照
    public string boss_img; // boss展示静图
}
