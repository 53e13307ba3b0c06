/*
 * Drives the shop screen for the activity selected in MoreActivityModel. Start finds the widgets,
 * sizes the scroll clip and background to the screen height, subscribes to the shared shop model
 * and asks it for the shop data. When INIT_SUCCEED arrives, it shows the remaining time, starts a
 * repeating countdown on the model's data and binds the goods list. List rows and the buy window
 * both report to Handler: a buy event opens the window, and a confirm event sends the purchase.
 * OnDestroy removes the observers and the timer.
 */
using UnityEngine;
using PureMVC.Interfaces;
public class SundriesShopController:Controller
{
    private ISundriesShopModel mModel;
    private GameObject mGoods;
    private UILabel mTime;
    private UISprite mGoodsBackground;
    private UIListContent mListContent;
    /// <summary>
    /// Taken from MoreActivityModel.selectID when the screen starts; every purchase request reuses
    /// this value.
    /// </summary>
    private int activity_id;
    /// <summary>
    /// Built the first time a buy event arrives, then reused and re-shown for later purchases.
    /// </summary>
    private SundriesShopBuyWin mSundriesShopBuyWin;
    protected override void Start()
    {
        // InitView runs first so that the label and list widgets exist before any model
        // notification can touch them.
        InitView();
        InitEvent();
        base.Start();
    }
	
    private void InitView()
    {
        mGoods = UnityHelper.GetObject(transform, "Goods");
        mTime = UnityHelper.GetLabel(transform, "ActivityTime/Time");
        mGoodsBackground = UnityHelper.GetSprite(transform, "Goods/Background");
        mListContent = mGoods.GetComponentInChildren<UIListContent>();
        // Prefab used to build each row of the goods list.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("SundriesShopGoodItemRenderer", "SundriesShop");
        // Rows raise their events into Handler, which is also where the buy window's confirm event
        // arrives.
        mListContent.eventHandler = Handler;

        //=======resize=========
        UIPanel panel = UnityHelper.Get<UIPanel>(mGoods, "ScrollView");
        Vector4 clipRegion = panel.baseClipRegion;
        // The clip height follows the screen height. For RealHeight 1280, w = 750 and y = -375, so
        // the clip is centred 375 below the panel origin and its top edge sits at that origin.
        clipRegion.w = Config.RealHeight - 530;
        clipRegion.y = -clipRegion.w / 2;
        panel.baseClipRegion = clipRegion;
        // The background height also follows the screen height. For RealHeight 1280 it is 1280 -
        // 334 - 180 = 766.
        mGoodsBackground.height = (int)(Config.RealHeight-334-180);
    }

    private void InitEvent()
    {
        MoreActivityModel moreActivityModel = ModelManager.GetModel<MoreActivityModel>();
        ASObject request = new ASObject();
        
        activity_id = moreActivityModel.selectID ;
        // activity_id is kept so that buy requests later target the same activity as this init
        // request.
        request["activity_id"] = activity_id;
        
        mModel = ModelManager.GetModel("SundriesShopModel") as ISundriesShopModel;
        // Both observers are added before DoInitialize sends the request, so the reply's
        // notification has a listener.
        mModel.AddObserver(SundriesShopType.INIT_SUCCEED, OnInitSucceed);
        mModel.AddObserver(SundriesShopType.BUY_SHOP_GOODS_SUCCEED, OnBuyShopGoodsSucceed);
        
        mModel.DoInitialize(request);
    }
	
    private void OnInitSucceed(object data)
    {
       SundriesShopValue sundriesShopValue = data as SundriesShopValue;
       mTime.text = "[00ff00]活動剩餘時間：\n" + RemainTime.SetDayLeftTime(sundriesShopValue.remainingTime) + "[-]";
        // The model sends INIT_SUCCEED again when it reloads after a good sells out. Removing the
        // handler first means a repeat notification does not stack a second timer.
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        if(sundriesShopValue.remainingTime>0)
        {
                // The countdown starts only while time remains. At 0 or below, the label keeps its
                // static value.
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1, -1);
        }
        // The model builds a new collection on each init, so the list has to be rebound every
        // time.
        mListContent.DataProvider = mModel.SundriessShopGoodsListCollection;
    }
	
    private void TimeHandler()
    {
        // Each tick changes the model's shared data in place. From 2 the label shows 1, then 0,
        // then -1, and at -1 the handler is removed.
        mModel.Data.remainingTime--;
        mTime.text = "[00ff00]活動剩餘時間：\n" + RemainTime.SetDayLeftTime(mModel.Data.remainingTime) + "[-]";
        if (mModel.Data.remainingTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    private void OnBuyShopGoodsSucceed(object data)
    {
    

    }

    protected override void OnDestroy()
    {
        // Guards the case where Start never ran. The model is shared through ModelManager, so its
        // observers must be removed here or it would keep calling into a destroyed controller.
        if (mModel != null)
        {
            ((IModel)mModel).RemoveObserver(SundriesShopType.INIT_SUCCEED, OnInitSucceed);
            ((IModel)mModel).RemoveObserver(SundriesShopType.BUY_SHOP_GOODS_SUCCEED, OnBuyShopGoodsSucceed);
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            mModel = null;
        }
    }

    /// <summary>
    /// One entry point serves both the list rows (BUY_SHOP_GOODS) and the buy window
    /// ("ConfirmBuySundriesShop").
    /// </summary>
    private void Handler(string type, object data)
    {
        if (type == SundriesShopType.BUY_SHOP_GOODS)
        {
            if (mSundriesShopBuyWin == null)
            {
                GameObject obj = AssetManager.LoadAtModule("SundriesShopBuyWin", "SundriesShop");
                GameObject go = NGUITools.AddChild(gameObject, obj);
                // Places the window half the screen height below this controller's origin.
                go.transform.localPosition = new Vector3(0, -Config.RealHeight / 2);
                mSundriesShopBuyWin = go.GetComponent<SundriesShopBuyWin>();
            }
            mSundriesShopBuyWin.gameObject.SetActive(true);
            // The handler is reassigned each time the window opens, so its confirm event routes
            // back here.
            mSundriesShopBuyWin.eventHandler = Handler;
            mSundriesShopBuyWin.Data = data as SundriesShopItemValue;
        }
        else if(type=="ConfirmBuySundriesShop")
        {
            SundriesShopItemValue value=data as SundriesShopItemValue;
            ASObject request = new ASObject();
            request["activity_id"]=activity_id;
            request["id"]=value.id;
            // changeNum is the quantity to buy. SundriesShopItemValue starts it at 1.
            request["num"]=value.changeNum;
            // DoBuyShopGoods stores the item id, and the reply handler later uses it to find the
            // good whose count it lowers.
            mModel.DoBuyShopGoods(request);
        }
    }
}
