/// <summary>
/// Event-name strings passed as the type argument of eventHandler and onTrigger callbacks. Each
/// receiver compares that argument with these fields to choose its branch, so every value must
/// differ from the others. The fields are static but not readonly, so a reassignment would change
/// what every receiver matches.
/// </summary>
public class CollectActivityEventType
{
    public static string ON_CLICK_SUM = "on_click_sum";
    public static string ON_CLICK_Explain = "on_click_explain";
    public static string ON_CLICK_Collect = "on_click_collect";
    
    //显示图鉴详情
    public static string ON_CLICK_ASSOCIATION_DETAIL = "ON_CLICK_ASSOCIATION_DETAIL";
    //点击激活
    public static string ON_CLICK_ACTIVATE = "ON_CLICK_ACTIVATE";

    /// <summary>
    /// Sent with a CollectAchievementItemValue as data; CollectHandbookDetailCanvas answers by
    /// filling its tips label with that milestone's bonuses.
    /// </summary>
    public static string ON_CLICK_ACHIEVEMENT = "ON_CLICK_ACHIEVEMENT";
    //获取图鉴详情数据成功
    public static string GET_COLLECT_HANDBOOK_DETAIL_SUCCESS = "GET_COLLECT_HANDBOOK_DETAIL_SUCCESS";
    //获取图鉴开启信息数据成功
    public static string GET_COLLECT_HANDBOOK_OPEN_INFO_SUCCESS = "GET_COLLECT_HANDBOOK_OPEN_INFO_SUCCESS";
    //激活图鉴成功
    public static string DO_HANDBOOK_ACTIVATING_SUCCESS = "DO_HANDBOOK_ACTIVATING_SUCCESS";
    //获取全属性加成成功
    public static string GET_HANDBOOK_ATTRIBUTES_SUCCESS = "GET_HANDBOOK_ATTRIBUTES_SUCCESS";
    //刷新图鉴激活红点
    public static string GET_COLLECT_HANDBOOK_DETAIL_RED_DOT = "GET_COLLECT_HANDBOOK_DETAIL_RED_DOT";
    //更新激活数量
    public static string UPDATE_ACTIVATE_NUMBER = "UPDATE_ACTIVATE_NUMBER";
    //返回到收集矩阵
    public static string ON_BACK_TO_COLLECT = "ON_BACK_TO_COLLECT";
    //激活图鉴失败
    public static string DO_HANDBOOK_ACTIVATING_FAILD = "DO_HANDBOOK_ACTIVATING_FAILD";
}
