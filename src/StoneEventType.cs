/// <summary>
/// 符石事件类型
/// </summary>
public class StoneEventType
{
    public const string SHOW_IDENTIFY_STONE = "ShowIdentifyStone";
    public const string SHOW_LIST_POPUP = "ShowListPopup";
    public const string CLOSE_POPUP = "ClosePopup";
    public const string DO_INSERT_STONE = "DoInsertStone";
    public const string PUT_ON_STONE = "PutOnStone";
    public const string INSERT_SUCCEED = "InsertSucceed";
    public const string IDENTIFY_SUCCEED = "IdentifySucceed";
    public const string FORGE_SUCCEED = "ForgeSucceed";
    public const string MULTI_FORGE_SUCCEED = "MultiForgeSucceed";
    public const string SELL_SUCCEED = "SellSucceed";
    public const string REFINE_SUCCEED = "RefineSucceed";
    public const string DROP_SUCCEED = "DropSucceed";

    public const string SHOW_INSERT = "ShowInsert";
    public const string SHOW_REFINE = "ShowRefine";
    public const string SHOW_FORGE = "ShowForge";
    public const string DROP_STONE = "DropStone";
    public const string DO_REFINE = "DoRefine";
    /// <summary>
    /// SHOW_UPGRADE and SHOW_DECOM are handled by StoneController.EventHandler, which opens the
    /// upgrade or decompose panel.
    /// </summary>
    public const string SHOW_UPGRADE = "ShowUpgrade";
    public const string SHOW_DECOM = "ShowDecom";

    /// <summary>
    /// ON_SELECTED, ON_SELECTED_ALL and ON_CANCEL_SELECTED_ALL are the list events
    /// StoneDecomController handles; ON_UPGRADE has the same text that StoneDescUpgradeRender
    /// raises as a literal.
    /// </summary>
    public const string ON_SELECTED = "OnSelected";
    public const string ON_UPGRADE = "OnUpgrade";
    public const string ON_FIRSTSELECT = "OnFirstSelect";
    public const string ON_DECOM = "OnDecom";
    public const string ON_SELECTED_ALL = "OnSelectedAll";
    public const string ON_CANCEL_SELECTED_ALL = "OnCancelSelectedAll";

    public const string UPGRADE_SUCCESS = "UpgradeSuccess";
    /// <summary>
    /// The stone model notice StoneDecomController observes to reset its selection.
    /// </summary>
    public const string DECOM_SUCCESS = "DecomSuccess";

    /// <summary>
    /// Raised when the decompose panel closes; StoneController forwards it as
    /// "HideStoneSelectRender".
    /// </summary>
    public const string CLOSE_STONE_SELECT = "CloseStoneSelect";
}
