/// <summary>
/// String event names for the expedition screen. The names ending in SUCCEED are model results, and
/// the CLICK names are UI clicks. UIExpeditionNode and UIExpeditionUserinfo send the literal
/// strings that match the three CLICK constants.
/// </summary>
public class ExpeditionEventType
{
    public const string INIT_SUCCEED        = "InitSucceed";        // 初始化成功
    public const string FIGHT_SUCCEED       = "FightSucceed";       // 挑戰結果成功
    public const string GET_REWARD_SUCCEED  = "GetRewardSucceed";   // 領取獎勵成功
    public const string BUY_TIMES_SUCCEED   = "BuyTimesSucceed";    // 購買挑戰次數成功
    public const string RESET_FIGHT_SUCCEED = "ResetFightSucceed";  // 重致闖關進度成功

    public const string CLICK_BODY          = "ClickBody";          // 點擊角色事件
    public const string CLICK_CHEST         = "ClickChest";         // 點擊寶箱事件
    public const string CLICK_FIGHT         = "ClickFight";         // 點擊挑戰事件
}
