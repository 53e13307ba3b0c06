/// <summary>
/// Event and observer names shared by the dress screens; the first three match the names
/// DressController observes on DressModel.
/// </summary>
public class DressEventType
{
    ///<summary>
    ///裝備成功
    ///</summary>
    public const string SETUP_SUCCEED = "SetupSucceed";
    ///<summary>
    ///脫裝成功
    ///</summary>
    public const string SETDOWN_SUCCEED = "SetdownSucceed";
    ///<summary>
    ///時裝強化成功
    ///</summary>
    public const string STRENGTHEN_SUCCEED = "StrengthenSucceed";
    ///<summary>
    ///穿戴時裝
    ///</summary>
    public const string SETUP_DRESS = "SetupDress";
    ///<summary>
    ///查看時裝
    ///</summary>
    public const string SHOW_DRESS = "ShowDress";
    ///<summary>
    ///時裝強化
    ///</summary>
    public const string STRENGTHEN_DRESS = "StrengthenDress";
    ///<summary>
    ///關閉時裝強化
    ///</summary>
    public const string CLOSE_STRENGTHEN = "CloseStrengthen";
    ///<summary>
    ///點擊輸出
    ///</summary>
    public const string CLICK_OUTPUT = "ClickOutput";
    ///<summary>
    ///點擊試穿
    ///</summary>
    public const string CLICK_TRY = "ClickTry";
    ///<summary>
    ///點擊強化
    ///</summary>
    public const string CLICK_UPGRADE = "ClickUpgrade";
}
