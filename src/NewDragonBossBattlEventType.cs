/// <summary>
/// String keys for dragon boss notifications: the *_RESULT names for server result events and the
/// CLICK_* names for UI clicks, such as CLICK_SELECT_ITEM, which NewDragonHeadItemRenderer raises
/// when an unselected dragon is clicked.
/// </summary>
public class NewDragonBossBattlEventType
{
    public static string GET_FAMILY_BOSSINFO_RESULT = "get_family_bossinfo";
    public static string BEGIN_FAMILY_DRAGONFIGHT_RESULT = "begin_family_dragonfight_result";
    public static string GET_DRAGON_TOPTEN_RESULE = "get_dragon_topten_resule";
    public static string GET_DRAGONDATA_RESULT = "get_dragondata_result";
    public static string BUY_DRAGONPROC_RESULT = "buy_dragonproc_result";



    public static string CLICK_ATTACK = "click_attack";
    public static string CLICK_REWARD = "click_reward";
    public static string CLICK_SELECT_ITEM = "click_select_item";
    public static string CLICK_DANGER = "click_danger";
    public static string CLICK_ADD = "click_add";
    public static string CLICK_HELP = "click_help";

}
