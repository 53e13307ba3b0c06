/// <summary>
/// 每日历练关卡坐标数据
/// </summary>
public class BattlePeentoValue
{
    /// <summary>
    /// 地图ID
    /// </summary>
    public int region_id;

    /// <summary>
    /// 当前页码
    /// </summary>
    public int page_id;

    /// <summary>
    /// 关卡在页面的位置
    /// </summary>
    public int page_pos;
}
