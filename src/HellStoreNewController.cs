/*
 * Drives an exchange store screen with four tabs backed by HellBattleModel. Start builds the tabs
 * and the list, sizes the clip region, subscribes to two model notifications and requests the
 * exchange list. When the list arrives, tab 1 is shown, the balance of direct item 12093 is
 * displayed and the red dot on the reward tab is set. A row's "Exchange_item" event either
 * exchanges one unit at once or opens a quantity window, and that window's "Exchange_item_num"
 * event sends the chosen count. Each exchange result lowers the matching row's remaining count and
 * refreshes the balance and the red dot.
 */
using UnityEngine;

public class HellStoreNewController : Controller
{
    public UIPanel panel;
    private UIToggle mTabShop1;
    private UIToggle mTabShop2;
    private UIToggle mTabShop3;
    private UIToggle mTabShop4;
	private UIListScrollView mListScrollView;
	private UIListContent mListContent;
    private UILabel mExchangeNum;

    public UIButton closeBtn;
    private HellStoreChangeWindowController mHellStoreChangeController;

    private UIToggle mSelectTab;
    private HellBattleModel mModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Per-unit cost of the last exchange request. It is set only when the cost is positive.
    /// </summary>
    private int mRedeemJuHuaNum;//兑换需要的橘花数量
    /// <summary>
    /// Number of units in the last exchange request: 1 for a direct exchange, or the count chosen
    /// in the quantity window.
    /// </summary>
    private int mExChangeNum = 0;
    #region Override Methods

    protected override void Start()
    {
        UIGrid uiGrid = UnityHelper.Get<UIGrid>(transform, "TabBackground/Grid");
        mTabShop1 = ToggleTabController.Show(uiGrid.transform, "商店",1,156,66);
        mTabShop2 = ToggleTabController.Show(uiGrid.transform, "紫裝商店", 1, 156, 66);
        mTabShop3 = ToggleTabController.Show(uiGrid.transform, "橙裝商店", 1, 156, 66);
        mTabShop4 = ToggleTabController.Show(uiGrid.transform, "獎勵", 1, 156, 66);
        closeBtn = UnityHelper.GetButton(transform, "TabBackground/Close");
        mExchangeNum = UnityHelper.GetLabel(transform, "TabBackground/Background/CurJuHuaLabel/Icon/ExchangeNum");
        // Asks the grid to lay out the four new tabs on its next update.
        uiGrid.repositionNow = true;
		mListContent = this.panel.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("HellStoreExchangeItemRenderer","HellStoreNew");
		// Row renderers report their button clicks through this handler as "Exchange_item".
		mListContent.eventHandler =  new TypeEventHandler(OnTriggerEvent);
		mListScrollView = this.panel.GetComponentInChildren<UIListScrollView>();

        Vector4 crByTopBars = this.panel.baseClipRegion;
        // baseClipRegion holds the centre in x,y and the size in z,w. Setting y to -w/2 puts the
        // top edge at the panel origin. For example, with RealHeight 1280 the height is 880 and
        // the centre is -440, so the region spans 0 down to -880.
        crByTopBars.w =  Config.RealHeight - 400;
        crByTopBars.y = -crByTopBars.w / 2;
        this.panel.baseClipRegion = crByTopBars;

        EventDelegate.Add(closeBtn.onClick, OnClose);
        EventDelegate.Add(mTabShop1.onChange, OnTab);
        EventDelegate.Add(mTabShop2.onChange, OnTab);
        EventDelegate.Add(mTabShop3.onChange, OnTab);
        EventDelegate.Add(mTabShop4.onChange, OnTab);
        mTabShop1.value = true;

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mModel = ModelManager.GetModel<HellBattleModel>();
        // Both observers are removed in OnDestroy, so keep the two lists of names in step.
        mModel.AddObserver("HELL_EXCHANGE_LIST_SUCCESS", OnHellExchangeListSuccess);
        mModel.AddObserver("ExchangeGoodsResult", OnExchangeGoodsResult);
        // The reply arrives through "HELL_EXCHANGE_LIST_SUCCESS", which is handled by
        // OnHellExchangeListSuccess.
        mModel.DoHellExchangeList();

        SubUserInfoController.Show(this.gameObject.transform, 60, -32, SubUserInfoType.Level, 6, 12093);
        base.Start();
    }

    private void OnTab()
    {
        AudioManager.PlayButtonSound();
		// Switching tabs fires onChange on both the toggle being turned off and the one being
		// turned on. Only the toggle that is now on and differs from mSelectTab reloads the list,
		// so a repeated event does not reset it.
		if(mTabShop1.value && mSelectTab != mTabShop1)
        {
            mSelectTab = mTabShop1;
			mListContent.DataProvider = mModel.GetHellExchangeListByType(1);
        }
		else if(mTabShop2.value && mSelectTab != mTabShop2)
        {
            mSelectTab = mTabShop2;
			mListContent.DataProvider = mModel.GetHellExchangeListByType(2);
        }
		else if(mTabShop3.value && mSelectTab != mTabShop3)
        {
            mSelectTab = mTabShop3;
			mListContent.DataProvider = mModel.GetHellExchangeListByType(3);
        }
		else if (mTabShop4.value && mSelectTab != mTabShop4)
        {
            mSelectTab = mTabShop4;
            mListContent.DataProvider = mModel.GetHellExchangeListByType(4);
        }
    }
    private void OnTriggerEvent(string type, object data)
    {
        switch (type)
        {
            case "Exchange_item":
                {
                    // A null entry means none of item 12093 is held, so any exchange is refused
                    // before the row is examined.
                    DirectValue directByID = mGlobalModel.GetDirectByID(12093);
                    if (directByID == null)
                    {
                        LabelAlert.Show("養魂木不足，無法兌換");
                        return;
                    }
                    XmlHellExchange item = (XmlHellExchange)data;
                    // Because && binds tighter than ||, the window opens when a daily or total
                    // limit still leaves more than one use, or when the row has no limit at all.
                    // For example, times_day 3 with vo.times 2 opens the window, while vo.times 1
                    // falls through and exchanges a single unit.
                    if (item.times_day > 0 && item.vo.times > 1 || item.times > 0 && item.vo.times > 1 || (item.times_day <= 0 && item.times <= 0))
                    {
                        // The window is created on first use and then reused. Its events come back
                        // to this same method, so the chosen count arrives as "Exchange_item_num".
                        if (mHellStoreChangeController == null)
                        {
                            GameObject go = AssetManager.LoadAtModule("HellStoreChangeWindow", "HellStoreNew");
                            GameObject obj1 = Instantiate(go) as GameObject;
                            obj1.transform.parent = transform;
                            obj1.transform.localScale = Vector3.one;
                            mHellStoreChangeController = obj1.GetComponent<HellStoreChangeWindowController>();
                            mHellStoreChangeController.eventHandler = new TypeEventHandler(OnTriggerEvent);
                        }

                        mHellStoreChangeController.gameObject.SetActive(true);
                        mHellStoreChangeController.Data = item;
                    }
                    else
                    {
                        // A limited row with no uses left is blocked here and no request is sent.
                        if (item.times_day > 0 && item.vo.times <= 0 || item.times > 0 && item.vo.times <= 0)
                        {
                            LabelAlert.Show("兌換次數已用完");
                            return;
                        }


                        string[] conumable = item.exchange_cost.Split(',');
                        // The cost amount is the third comma-separated field of exchange_cost. A
                        // field that is not numeric makes int.Parse throw, and fewer than three
                        // fields makes the index throw.
                        int needJuHua = int.Parse(conumable[2]);

                        // A cost of zero or less skips the balance check entirely.
                        if (needJuHua > 0)
                        {
                            if (needJuHua > directByID.num)
                            {
                                LabelAlert.Show("養魂木不足，無法兌換");
                                return;
                            }
                            else
                            {
                                mRedeemJuHuaNum = needJuHua;
                            }
                        }
                        mExChangeNum = 1;
                        // The server reply comes back through "ExchangeGoodsResult".
                        mModel.DoHellExchangeGoods(item.vo.exid, 1);
                    } 
                    break;
                }
            case "Exchange_item_num":
                {

                    XmlHellExchange itemNum = data as XmlHellExchange;
                    string[] exChangeItem = itemNum.exchange_cost.Split(',');
                    int needJuHuaNum = int.Parse(exChangeItem[2]);
                    if (needJuHuaNum > 0)
                    {
                        DirectValue directByID = mGlobalModel.GetDirectByID(12093);
                        // The total cost is the per-unit cost times the chosen count. For example,
                        // 20 per unit times 3 units is 60, which must not exceed the held amount.
                        if (needJuHuaNum * itemNum.num > directByID.num)
                        {
                            LabelAlert.Show("養魂木不足，無法兌換");
                            return;
                        }
                        this.mRedeemJuHuaNum = needJuHuaNum;
                    }
                    // Sends the count chosen in the window instead of 1.
                    mModel.DoHellExchangeGoods(itemNum.vo.exid, itemNum.num);
                    this.mExChangeNum = itemNum.num;
                    break;
                }
        }
    }
    /// <summary>
    /// 兑换商品后回调通知
    /// </summary>
    /// <param name="data"></param>
    private void OnExchangeGoodsResult(object data)
    {
        ASObject exchange = (ASObject)data;
        int exid = (int)exchange["exid"];
        int num = (int)exchange["num"];
        // Only rows in the list currently shown are searched, and the loop stops at the first row
        // whose exid matches.
        foreach (XmlHellExchange item in mListContent.DataProvider)
        {
            if (item.vo.exid == exid)
            {
                // Only a positive remaining count is lowered. For example, 3 remaining with num 2
                // leaves 1. A count of 0 or less is left as it is.
                if (item.vo.times > 0) {
                    item.vo.times -= num;
                }
                // Tells the list to redraw that row, which recomputes its button and note text.
                mListContent.DataProvider.UpdateItem(item);
                break;
            }
        }

        DirectValue directByID = mGlobalModel.GetDirectByID(12093);
        if (directByID != null)
        {
            // The [FFFF00]...[-] markup colours the number yellow in NGUI labels.
            mExchangeNum.text = "[FFFF00]" + directByID.num + "[-]";
        }
        else{
            mExchangeNum.text = "[FFFF00]" + 0 + "[-]";
        }
        SetRewardTapRedDot();
    }

    void OnClose()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("HellBattle");
    }
    /// <summary>
    /// 获取命魂兑换列表后回调通知
    /// </summary>
    /// <param name="data"></param>
    private void OnHellExchangeListSuccess(object data)
    {
        // Always resets the list to tab 1's data. Recording tab 1 in mSelectTab stops the next
        // tab-1 toggle event from loading the list again.
        mSelectTab = mTabShop1;
		mListContent.DataProvider = mModel.GetHellExchangeListByType(1);
        DirectValue directByID = mGlobalModel.GetDirectByID(12093);
        if (directByID != null)
        {
            mExchangeNum.text = "[FFFF00]" + directByID.num + "[-]";
        }
        else
        {
            mExchangeNum.text = "[FFFF00]" + 0 + "[-]";
        }
        SetRewardTapRedDot();
    }

    /// <summary>
    /// Stops the model from calling back into this destroyed screen.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("HELL_EXCHANGE_LIST_SUCCESS", OnHellExchangeListSuccess);
            mModel.RemoveObserver("ExchangeGoodsResult", OnExchangeGoodsResult);
            mModel = null;
        }
    }

    private void SetRewardTapRedDot()
    {
        // Shows or hides the "Red" child object on the fourth tab, depending on what the model
        // reports.
        bool isRed = mModel.CheckHellExchangeRedDot();
        UnityHelper.GetObject(mTabShop4, "Red").SetActive(isRed);
    }
    #endregion
}
