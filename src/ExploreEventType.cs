/// <summary>
/// String event names for the explore module, covering model results (SUCCEED and FAILED), timer
/// and selection events, clicks and requests. ExploreController observes OPEN_SEARCHING_SUCCEED,
/// GET_SEARCHING_REWARD_SUCCEED and GET_SEARCHING_REWARD2_SUCCEED, and it receives CLICK_NODE from
/// its list items. The events are matched by value, not by constant name. SELECT_MEET carries
/// "OpenMeeting", and INIT_SUCCEED has the same "InitSucceed" value as
/// ExpeditionEventType.INIT_SUCCEED, so handlers can only tell the two apart by which model they
/// listen to.
/// </summary>
public class ExploreEventType
{
    public const string INIT_SUCCEED = "InitSucceed";                   // 初始化成功
    public const string INIT_TOTAL_SUCCEED = "InitTotalSucceed";        // 初始化地圖栏成功
    public const string INIT_REPORT_SUCCEED = "InitReportSucceed";      // 初始化報告成功

    public const string EXPLORE_SUCCEED = "ExploreSucceed";             // 探索成功
    public const string REFRESH_SUCCEED = "RefreshSucceed";             // 刷新成功
    public const string MEETING_SUCCEED = "MeetingSucceed";             // 相遇成功
    public const string FINISH_SUCCEED = "FinishSucceed";               // 完成探索
    public const string EXCHANGE_SUCCEED = "ExchangeSucceed";           // 兌換道具成功

    public const string OPEN_SHOP_SUCCEED = "OpenShopSucceed";          // 打開工坊成功
    public const string TIMER = "Timer";                                // 倒數計時
    public const string SELECT_MEET = "OpenMeeting";                    // 選擇相遇的事件

    public const string CLOSE_SHOP = "CloseShop";                       // 關閉工坊
    public const string CLOSE_AREA = "CloseArea";                       // 關閉區域

    public const string CLICK_NODE = "ClickNode";                       // 點擊區域
    public const string CLICK_START = "ClickStart";                     // 點擊出發
    public const string CLICK_REFRESH = "ClickRefresh";                 // 點擊刷新
    public const string CLICK_TOTAL = "ClickTotal";                     // 點擊地圖欄
    public const string CLICK_MEETING = "ClickMeeting";                 // 點擊相遇選項
    public const string CLICK_REPORT = "ClickReport";                   // 點擊探索報告
    public const string CLICK_EXCHANGE = "ClickExchange";               // 點擊兌換道具
    public const string CLICK_FINISH = "ClickFinish";                   // 點擊完成探索
    public const string CLICK_INSERT = "ClickInsert";                   // 點擊立即插入發送（VIP）
    public const string DO_EXPLORE = "DoExplore";                       // 請求探索
    public const string DO_MEETING = "DoMeeting";                       // 請求相遇
    public const string DO_CHECK_REPORT = "DoCheckReport";              // 請求檢查報告

    public const string OPEN_SEARCHING_SUCCEED = "OpenSearchingSucceed";                    // 打開探索成功
    public const string FLASH_SEARCHING_SUCCEED = "FlashSearchingSucceed";                  // 重新整理探索區域成功
    public const string GET_SEARCHING_REWARD_SUCCEED = "GetSearchingRewardSucceed";         // 領取探索獎勵成功
    public const string GET_SEARCHING_REWARD2_SUCCEED = "GetSearchingReward2Succeed";       // 開始探索成功

    public const string EXCHANGE_FAILED = "EXCHANGE_FAILED";            // 兌換道具失敗
}
