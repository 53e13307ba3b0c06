/*
 * Drives the wishing screen's top bar and tab switch. On Start it wires the tabs, asks
 * GodWishingModel for the list of the current GodWishType and listens for the reply. Each reply
 * activates either the main view or the others view and hands it the received data. CommitData
 * then fills the two counters and the event time from the model's stored list, so it can only run
 * after a reply has arrived; item updates from GlobalModel ("UpdateDirect") rerun it under that
 * guard. OnDestroy detaches both observers.
 */
using UnityEngine;

/// <summary>
/// Event names raised through NotifyAnObserver by GodWishingModel. GodWishingController listens to
/// GET_GOD_LIST_SUCCEED, and GodWishingMainController listens to PROC_WISH_SUCCEED and
/// BUY_DISCOUNT_WISH_SUCCEED.
/// </summary>
public class GodWishingEventType
{
    // GodWishingModel
    public const string GET_GOD_LIST_SUCCEED = "GET_GOD_LIST_SUCCEED";
    public const string BUY_DISCOUNT_WISH_SUCCEED = "BUY_DISCOUNT_WISH_SUCCEED";
    public const string PROC_WISH_SUCCEED = "PROC_WISH_SUCCEED";
    public const string DAY_WISH_PROC_SUCCEED = "DAY_WISH_PROC_SUCCEED";
    public const string REPLACE_WISH_SHOP_SUCCEED = "REPLACE_WISH_SHOP_SUCCEED";
    public const string DAY_WISH_PAY_SUCCEED = "DAY_WISH_PAY_SUCCEED";
    public const string DAY_WISH_CONSUME_SUCCEED = "DAY_WISH_CONSUME_SUCCEED";
}

public class GodWishingController : UIAutoCommitBehaviour
{
    private GodWishingModel mModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Tab currently shown. It starts on GodWishing, so the request in Start loads the main view;
    /// OnGetGodListSucceed reads it to decide which view receives each reply.
    /// </summary>
    private GodWishType mType = GodWishType.GodWishing;

    private UIToggle[] mToggles;
    private GodWishingMainController mGodWishingMainController;
    private GodWishingOthersController mGodWishingOthersController;
    private UILabel mLblItem1;
    private UILabel mLblItem2;
    private UISprite mSprItemIcon1;
    private UISprite mSprItemIcon2;
    private UILabel mLblTime;
    private UILabel mLblTips;
    /// <summary>
    /// Set only after the first main-view reply; until then OnChangeToggle ignores the first tab.
    /// </summary>
    private bool mIsInit;

    // Use this for initialization
    protected override void Start()
    {
        mLblItem1 = UnityHelper.GetLabel(transform, "Top/Item1");
        mLblItem2 = UnityHelper.GetLabel(transform, "Top/Item2");
        mSprItemIcon1 = UnityHelper.GetSprite(mLblItem1, "Icon");
        mSprItemIcon2 = UnityHelper.GetSprite(mLblItem2, "Icon");
        mLblTime = UnityHelper.GetLabel(transform, "Top/Time");
        mLblTips = UnityHelper.GetLabel(transform, "Top/Tips");
        mLblTips.text = ColorConfig.YellowString + "神社許願隨機獲得獎勵，有機會獲得神像和許願靈，神像和許願靈可以兌換獎勵。擁有許願幣可抵消一次許願消耗。";

        // Tabs are collected in child order, and OnChangeToggle reads them by index 0 to 4, so the
        // Toggles object needs at least five of them.
        mToggles = UnityHelper.GetObject(transform, "Top/Toggles").GetComponentsInChildren<UIToggle>();
        for (int i = 0, max = mToggles.Length; i < max; ++i)
        {
            // Every change of any toggle, on or off, calls OnChangeToggle, which then checks which
            // toggle is currently on.
            EventDelegate.Add(mToggles[i].onChange, OnChangeToggle);
        }

        mGodWishingMainController = UnityHelper.Get<GodWishingMainController>(transform, "Center/MainView");
        mGodWishingOthersController = UnityHelper.Get<GodWishingOthersController>(transform, "Center/OthersView");

        mModel = ModelManager.GetModel<GodWishingModel>();
        mModel.DoGetGodList((int)mType);
        mModel.AddObserver(GodWishingEventType.GET_GOD_LIST_SUCCEED, OnGetGodListSucceed);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateDirect", OnUpdateDirect);

        // Above the aspect threshold the main view is moved to y = -420 - (RealHeight/2 - 100)/2
        // and shrunk by the excess. For example, RealHeight 1000 gives y = -620, and aspect
        // 0.66338 gives a scale of 0.9 on all three axes.
        if (Config.Aspect > 0.56338f)
        {
            mGodWishingMainController.gameObject.transform.localPosition = new Vector3(0, -420 - (Config.RealHeight / 2 - 100) / 2);
            mGodWishingMainController.gameObject.transform.localScale = new Vector3(1 - (Config.Aspect - 0.56338f), 1 - (Config.Aspect - 0.56338f), 1 - (Config.Aspect - 0.56338f));
        }
        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(GodWishingEventType.GET_GOD_LIST_SUCCEED, OnGetGodListSucceed);
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateDirect", OnUpdateDirect);
        }
    }

    /// <summary>
    /// 获取某类型数据成功
    /// </summary>
    /// <param name="data"></param>
    private void OnGetGodListSucceed(object data)
    {
        OpenGodWisherValue godWishingValue = data as OpenGodWisherValue;
        // The reply goes to the view of the tab that is current when the reply arrives, and only
        // the main view sets mIsInit.
        if (mType == GodWishType.GodWishing)
        {
            mGodWishingMainController.gameObject.SetActive(true);
            mGodWishingMainController.Data = godWishingValue;
            mGodWishingOthersController.gameObject.SetActive(false);
            mIsInit = true;
        }
        else
        {
            mGodWishingOthersController.gameObject.SetActive(true);
            mGodWishingOthersController.GodWishType = mType;
            mGodWishingOthersController.Data = godWishingValue;
            mGodWishingMainController.gameObject.SetActive(false);
        }
        // Refreshes the top bar from the list the model has just stored.
        CommitData();
    }

    /// <summary>
    /// 道具更新
    /// </summary>
    /// <param name="data"></param>
    private void OnUpdateDirect(object data)
    {
        // CommitData dereferences the model's list, so item updates that arrive before the first
        // reply are skipped.
        if (mModel.OpenGodWisherListValue == null) return;
        CommitData();
    }

    protected override void CommitData()
    {
        // The first counter shows how many of item 12138 the player holds, or 0 when GlobalModel
        // has no entry for it.
        int xysID = 12138;
        XmlItemDirect xysDirect = XmlModel.Get<XmlItemDirect>(xysID);
        DirectValue xysDirectValue = ModelManager.GetModel<GlobalModel>().GetDirectByID(xysID);
        mSprItemIcon1.spriteName = xysDirect.head_icon;
        mLblItem1.text = (xysDirectValue == null ? 0 : xysDirectValue.num).ToString();

        int xysl = 12139;
        XmlItemDirect xyslDirect = XmlModel.Get<XmlItemDirect>(xysl);
        mSprItemIcon2.spriteName = xyslDirect.head_icon;
        // The second counter uses item 12139's icon, but its number comes from the list's xys
        // field rather than the item store.
        mLblItem2.text = mModel.OpenGodWisherListValue.xys.ToString();

        mLblTime.text = "活動時間: " + mModel.OpenGodWisherListValue.startTime + " - " + mModel.OpenGodWisherListValue.endTime;
        base.CommitData();
    }

    private void OnChangeToggle()
    {
        // Checks run in index order, so the lowest-index toggle that is on decides the type.
        if (mToggles[0].value) // 神社许愿
        {
            // A switch back to the first tab before the first main-view reply is dropped. After
            // that, every switch sends a new list request.
            if (!mIsInit) return;
            mType = GodWishType.GodWishing;
            mModel.DoGetGodList((int)mType);
        }
        else if (mToggles[1].value) // 充值多倍
        {
            mType = GodWishType.DayPay;
            mModel.DoGetGodList((int)mType);
        }
        else if (mToggles[2].value) // 消费多倍
        {
            mType = GodWishType.DayConsume;
            mModel.DoGetGodList((int)mType);
        }
        else if (mToggles[3].value)
        {
            mType = GodWishType.DayScore;
            mModel.DoGetGodList((int)mType);
        }
        else if (mToggles[4].value) // 积分兑换
        {
            mType = GodWishType.Exchange;
            mModel.DoGetGodList((int)mType);
        }
    }
}
