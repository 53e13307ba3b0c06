/*
 * Runs the secret store screen. Start lays out the view and builds eight hidden item slots. It
 * then registers the model observers and requests the store contents. Each open or refresh
 * response from the model rewrites the currency and refresh labels, restarts the free-refresh
 * countdown and pushes the item list into the slots. The first response also plays a slide-in
 * animation. Buy clicks go through the model, which keeps the selected item. OnDestroy removes the
 * observers and the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecretStoreController : Controller
{
    protected GameObject mBottomInfo;
    protected GameObject mTopInfo;

    protected UILabel mTitle;
    protected UISprite mDragon;

    protected UILabel mLabelJingyuan;
    protected UISprite mJingyuanIcon;
    protected UILabel mLabelJingyuanValue;
    protected UILabel mLabelRefreshTime;
    protected UILabel mLabelRefreshTip;

    protected UILabel mlabelRefreshCountDown;
    protected UIButton mButtonRefresh;
    protected UIButton mButtonDragon;

    protected UISprite mGoodsBackground;
    protected UITexture mBackground;
    protected UISprite mGoodsPanel;
    protected UIGrid mGoodsGrid;
    protected UIButton mBack;

    /// <summary>
    /// Eight renderers are created in CreateShopGoodsItems. Index i here matches index i in
    /// mSecretStoreItemsGo.
    /// </summary>
    private List<UISecretStoreItemRenderer> mSecretStoreItems;
    private List<GameObject> mSecretStoreItemsGo;
    private SecretStoreModel mSecretStoreModel;

    /// <summary>
    /// Seconds left until the next free refresh. It counts down once per timer tick.
    /// </summary>
    protected int mCountDownTime;

    /// <summary>
    /// Duration of each slot's slide back in ShowOpenEffect2.
    /// </summary>
    protected float mMoveTime = 0.2f;
    /// <summary>
    /// Makes sure the slide-in effect plays only on the first successful open. OnDestroy resets it.
    /// </summary>
    protected bool mIsFirstOpen = true;
    protected override void Start()
    {
        // InitView must run first, because InitEvent attaches handlers to buttons that InitView
        // looks up.
        InitView();
        InitEvent();
    }

    void Update()
    {
    }

    protected override void OnDestroy()
    {
        // Everything is unregistered only when InitEvent has already fetched the model, since the
        // observers and the timer were added from there.
        if (mSecretStoreModel != null)
        {
            mSecretStoreModel.RemoveObserver("open_secret_store_succeed", OnOpenSecretStoreSucceed);
            mSecretStoreModel.RemoveObserver("buy_secret_store_item_succeed", OnBuySecretStoreItemSucceed);
            // The refresh event shares OnOpenSecretStoreSucceed, so the same delegate is removed
            // for both events.
            mSecretStoreModel.RemoveObserver("refresh_secret_store_item_succeed", OnOpenSecretStoreSucceed);

            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            mIsFirstOpen = true;
        }

        base.OnDestroy();
    }

    protected virtual void InitView()
    {
        mBottomInfo = UnityHelper.GetObject(transform, "BottomInfo");
        mTopInfo = UnityHelper.GetObject(transform, "TopInfo");
        mTitle = UnityHelper.GetLabel(mTopInfo, "Title");
        mDragon = UnityHelper.GetSprite(mTopInfo, "Dragon");

        mLabelJingyuan = UnityHelper.GetLabel(mTopInfo, "Jingyuan");
        mJingyuanIcon = UnityHelper.GetSprite(mTopInfo, "JingyuanIcon");
        mLabelJingyuanValue = UnityHelper.Get<UILabel>(mTopInfo, "JingyuanValue");
        mLabelRefreshTime = UnityHelper.Get<UILabel>(mBottomInfo, "RefreshTime");
        mLabelRefreshTip = UnityHelper.Get<UILabel>(mBottomInfo, "RefreshTip");

        mlabelRefreshCountDown = UnityHelper.Get<UILabel>(mBottomInfo, "RefreshCountDown");
        mButtonRefresh = UnityHelper.Get<UIButton>(mBottomInfo, "Refresh");
        mButtonDragon = UnityHelper.Get<UIButton>(mTopInfo, "Dragon");
        mBack = UnityHelper.Get<UIButton>(transform, "Back");

        mGoodsBackground = UnityHelper.Get<UISprite>(transform, "GoodsBackground");
        mGoodsPanel = UnityHelper.Get<UISprite>(transform, "GoodsBackground/GoodsPanel");
        mBackground = UnityHelper.Get<UITexture>(transform, "Background");
        mGoodsGrid = UnityHelper.Get<UIGrid>(transform, "GoodsBackground/GoodsGrid");

        // Wider screens get a taller background to keep it covering. For example, a ratio of 0.75
        // with a height of 960 gives 960 * 0.75 / 0.7 ≈ 1028.
        if (Config.RealWidth / Config.RealHeight > 0.7f)
        {
            mBackground.height = (int)(Config.RealHeight * (Config.RealWidth / Config.RealHeight / 0.7f));
        }
        else
        {
            mBackground.height = (int)Config.RealHeight;
        }

        mGoodsBackground.height = (int)(Config.RealHeight - 410);
        // This fixed 549 replaces the height computed just above, so the rest of the layout uses
        // 549. The panel, for example, ends up 549 - 65 = 484 tall.
        mGoodsBackground.height = 549;
        mGoodsBackground.gameObject.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + 20, 0);

        mGoodsPanel.height = (int)(mGoodsBackground.height - 65);
        mGoodsPanel.gameObject.transform.localPosition = new Vector3(0, -15, 0);
        // The grid is kept at the same vertical offset as the panel, so the items sit inside the
        // panel area.
        mGoodsGrid.gameObject.transform.localPosition = new Vector3(0, mGoodsPanel.gameObject.transform.localPosition.y, 0);
        mBottomInfo.transform.localPosition = new Vector3(0, -(Config.RealHeight - 355), 0);
        CreateShopGoodsItems();


        // On wide screens the goods area is scaled to 0.8. The top info then sits 30 below the
        // unscaled top edge of that area. Otherwise it sits 15 above it.
        if (Config.Aspect > 0.7f)
        {
            mGoodsBackground.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
            mGoodsBackground.gameObject.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + 20, 0);
            mTopInfo.transform.localPosition = new Vector3(0, mGoodsBackground.transform.localPosition.y + mGoodsBackground.height - 30, 0);
        }
        else
        {
            mTopInfo.transform.localPosition = new Vector3(0, mGoodsBackground.transform.localPosition.y + mGoodsBackground.height + 15, 0);
        }

        UIAtlas atlas = AssetManager.LoadAtCommon("Common", typeof(UIAtlas)) as UIAtlas;
        // A semi-transparent overlay is drawn over the background, at the same size and one depth
        // level above it, to dim it.
        UISprite backgroundOverlay = NGUITools.AddSprite(mBackground.gameObject, atlas, "overlay");
        backgroundOverlay.width = mBackground.width;
        backgroundOverlay.height = mBackground.height;
        backgroundOverlay.depth = 1;
        backgroundOverlay.alpha = 0.6f;

        SubUserInfoController.Show(transform, 60, -32, SubUserInfoType.Normal);
    }

    protected virtual void CreateShopGoodsItems()
    {
        mSecretStoreItems = new List<UISecretStoreItemRenderer>();
        mSecretStoreItemsGo = new List<GameObject>();
        // The item renderers are prebuilt once and reused. UpdateGoods only swaps their data.
        GameObject itemRenderer = AssetManager.LoadAtModule("SecretStoreItemRenderer", "SecretStore");

        for (int i = 0; i < 8; ++i)
        {
            GameObject itemgo = Instantiate(itemRenderer) as GameObject;

            itemgo.transform.parent = mGoodsGrid.transform;
            itemgo.transform.localScale = Vector3.one;
            itemgo.transform.localPosition = Vector3.zero;
            mSecretStoreItemsGo.Add(itemgo);
            // Slots start hidden. ShowOpenEffect1 is what makes them visible.
            mSecretStoreItemsGo[i].SetActive(false);

            UISecretStoreItemRenderer item = itemgo.GetComponent<UISecretStoreItemRenderer>();
            mSecretStoreItems.Add(item);
            item.eventHandler = OnClickBuy;
        }
        mGoodsGrid.Reposition();
        // The callback is set only after the Reposition call above, so it belongs to the grid's
        // later repositions.
        mGoodsGrid.onReposition = ShowOpenEffect1;
    }

    protected virtual void ShowOpenEffect1()
    {
        // i from 1 to 4 walks the slot pairs (0,1), (2,3), (4,5) and (6,7). In each pair, the even
        // slot is moved 150 left and the odd slot 150 right of its grid spot before being shown.
        for (int i = 1; i < 5; i++)
        {
            mSecretStoreItemsGo[i * 2 - 2].transform.localPosition =
                new Vector3(mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.x - 150f, mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.y, mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.z);
            mSecretStoreItemsGo[i * 2 - 1].transform.localPosition =
                new Vector3(mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.x + 150f, mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.y, mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.z);

            mSecretStoreItemsGo[i * 2 - 2].SetActive(true);
            mSecretStoreItemsGo[i * 2 - 1].SetActive(true);
        }
    }

    protected virtual void ShowOpenEffect2()
    {
        // Tweens each slot 150 back toward the grid spot it was pushed away from in
        // ShowOpenEffect1, over mMoveTime seconds.
        for (int i = 1; i < 5; i++)
        {
            TweenPosition.Begin(mSecretStoreItemsGo[i * 2 - 2].gameObject, mMoveTime, (new Vector3(mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.x + 150f, mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.y, mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.z)));
            TweenPosition.Begin(mSecretStoreItemsGo[i * 2 - 1].gameObject, mMoveTime, (new Vector3(mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.x - 150f, mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.y, mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.z)));
        }
    }

    protected virtual void InitEvent()
    {
        mSecretStoreModel = ModelManager.GetModel<SecretStoreModel>();
        EventDelegate.Add(mButtonRefresh.onClick, OnRefreshStore);
        EventDelegate.Add(mButtonDragon.onClick, OnClickDragon);
        // The back button and the dragon button both go to OnClickDragon.
        EventDelegate.Add(mBack.onClick, OnClickDragon);
        mSecretStoreModel.AddObserver("open_secret_store_succeed", OnOpenSecretStoreSucceed);
        mSecretStoreModel.AddObserver("buy_secret_store_item_succeed", OnBuySecretStoreItemSucceed);
        // Refresh successes go through the same handler as opens, so both rebuild the whole view.
        mSecretStoreModel.AddObserver("refresh_secret_store_item_succeed", OnOpenSecretStoreSucceed);
        // The request is sent only after the observers are registered, so the reply has a handler
        // when it arrives.
        mSecretStoreModel.DoOpenSecretStore();
    }

    protected virtual void OnOpenSecretStoreSucceed(object data)
    {
        if (mIsFirstOpen)
        {
            // Waits 0.1 s so the slide-back tween starts after the slots have been offset and
            // shown.
            UpdateManager.GetInstance().DelayCall(ShowOpenEffect2, 0.1f);
            mIsFirstOpen = false;
        }

        mLabelJingyuanValue.text = "[FFFF00]" + mSecretStoreModel.secretStoreValue.seyen + "[-]";

        // The refresh hint follows a priority order: free refreshes first, then refresh tokens,
        // then how many refreshes the player's gold can buy.
        if (mSecretStoreModel.secretStoreValue.fcount > 0)
        {
            mLabelRefreshTime.text = "可免費重新整理[00FF00]" + mSecretStoreModel.secretStoreValue.fcount + "[-]次";
        }
        else if (mSecretStoreModel.secretStoreValue.fnum > 0)
        {
            mLabelRefreshTime.text = "重新整理牌剩餘[00FF00]" + mSecretStoreModel.secretStoreValue.fnum + "[-]個";
        }
        else
        {
            // For example, 250 gold at an ngold of 100 shows 2 refreshes.
            mLabelRefreshTime.text = "[FFFFFF]可元寶重新整理[-][00FF00]" +
                Mathf.Floor(GlobalModel.GetUser().gold / mSecretStoreModel.secretStoreValue.ngold) + "[-][FFFFFF]次[-]";
        }
        mLabelRefreshTip.text = "[FFFFFF]使用重新整理牌或[-][00FF00]" + mSecretStoreModel.secretStoreValue.ngold + "[-][FFFFFF]元寶可以重新整理一次[-]";

        // A positive ctime restarts the countdown. The handler is removed before it is added, so
        // repeated responses never leave two timers ticking.
        if (mSecretStoreModel.secretStoreValue.ctime > 0)
        {
            mCountDownTime = mSecretStoreModel.secretStoreValue.ctime;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1f);
        }

        UpdateUserInfo();
        UpdateGoods();
    }

    protected virtual void UpdateGoods()
    {
        ListCollection mCollection = mSecretStoreModel.GetStoreItemListCollection();
        // There are only eight slots, so more than eight entries would index past
        // mSecretStoreItems. Slots past the count keep whatever data they had before.
        for (int i = 0; i < mCollection.Count; ++i)
        {
            mSecretStoreItems[i].Data = mCollection[i];
        }
    }

    protected void OnBuySecretStoreItemSucceed(object data)
    {
    }

    protected virtual void OnClickBuy(string type, object data)
    {
        SecretStoreItemValue value = data as SecretStoreItemValue;
        // The model keeps the selection so that, when the buy succeeds, it can mark that entry as
        // owned.
        mSecretStoreModel.UpdateSelected(value);
        XmlMystery xmlMystery = XmlModel.Get<XmlMystery>(value.sid);
        // If the price uses spend type 99906 and the user's seyen is below the price, a popup is
        // shown instead and no buy request is sent. This is the same type the item renderer shows
        // with the "ghost" icon.
        if (xmlMystery.spend_type == 99906 &&
            GlobalModel.GetUser().seyen < xmlMystery.spend_num)
        {
            DropForwardPopup.Show(DropForwardPopup.HEROGHOST);
            return;
        }
        mSecretStoreModel.DoBuySecretStoreItem(value.sid, value.id);
    }

    protected void OnRefreshStore()
    {
        AudioManager.PlayButtonSound();
        mSecretStoreModel.DoRefreshSecretStore();
    }

    void OnClickDragon()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Dragon");
    }

    protected void UpdateUserInfo()
    {

    }

    protected virtual void UpdataCountDownTime()
    {
        // The label shows the current value first and only then decrements it. With a ctime of 2,
        // the ticks show 2, 1 and 0. After the 0 tick the value is -1, so the timer stops and the
        // store is reopened to fetch the new state.
        mlabelRefreshCountDown.text = "下次獲得免費重新整理時間：[00FF00]" + TimeHelper.GetString(mCountDownTime) + "[-]";
        mCountDownTime--;
        if (mCountDownTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            mSecretStoreModel.DoOpenSecretStore();
        }
    }
}
