/*
 * Drives the item-exchange screen. On Start it sizes the goods panel to the screen height,
 * subscribes to the exchange model and asks it for the selected activity's list. The list reply
 * fills a ListCollection shown by row renderers and starts a per-second countdown of the remaining
 * time. A row's exchange click arrives in Handler as a request for one unit, and the confirmed
 * reply lowers that row's remaining count and shows its reward. OnDestroy detaches both observers
 * and the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemChangeController : UIAutoCommitBehaviour
{
    private ItemChangeModel mModel;

    private GameObject mGoods;
    private UILabel mTime;
    private UISprite mGoodsBackground;

    private UIListContent mListContent;
    private ListCollection mListCollection;

    private int mActivityTime;
    private int activity_id;

    protected override void Start()
    {
        // InitView must run before InitEvent, because the model's replies write into mTime and
        // mListContent.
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
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ItemChangeGoodItemRenderer", "ItemChange");
        mListContent.eventHandler = Handler;

        UIPanel uiPanel = UnityHelper.Get<UIPanel>(mGoods, "ScrollView");
        Vector4 v4 = uiPanel.baseClipRegion;
        // Clip height follows the screen, and y is half of it negated, so the region's top edge
        // stays at the panel origin; at RealHeight 1280, w is 750 and y is -375.
        v4.w = Config.RealHeight - 530f;
        v4.y = -v4.w / 2f;
        uiPanel.baseClipRegion = v4;

        // The background gives up 514 units of fixed layout, so a RealHeight of 1280 yields 766.
        mGoodsBackground.height = (int)(Config.RealHeight - 334f - 180f);

    }
    
    private void InitEvent()
    {
        MoreActivityModel modelActivity = ModelManager.GetModel<MoreActivityModel>();
        activity_id = modelActivity.selectID;
        mModel = ModelManager.GetModel<ItemChangeModel>();
        mModel.AddObserver(ItemChangeType.ON_OPEN_ITEM_CHANGE_LIST_SUCCEED, OnOpenItemChangeListSucceed);
        mModel.AddObserver(ItemChangeType.ON_GET_ITEM_CHANGE_LIST_SUCCEED, OnGetItemChangeListSucceed);
        mModel.DoOpenItemChangeList(activity_id);
    }

    private void OnOpenItemChangeListSucceed(object data)
    {
        OpenItemChangeListValue obj = data as OpenItemChangeListValue;
        mActivityTime = obj.remainingTime;
        mTime.text = "[00FF00]活動剩餘時間：\n" + TimeHelper.GetStringToChinese(mActivityTime) + "[-]";
        // Removing the handler first keeps a repeated list reply from registering TimeHandler
        // twice; it is re-added only while time remains.
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        if (obj.remainingTime > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
        }
        
        if (mListCollection == null)
        {
            mListCollection = new ListCollection();
        }
        // The collection is reused across replies and cleared, so a second reply replaces the rows
        // instead of appending to them.
        mListCollection.Clear();
        
        for (int i = 0; i < obj.listInfo.Count; i++)
        {
            mListCollection.Add(obj.listInfo[i]);
        }


        mListContent.DataProvider = mListCollection;
    }

    private void TimeHandler()
    {
        // The post-decrement shows the current value and then counts down, and the handler
        // unregisters once the count drops below zero; starting at 2, it shows 2, 1 and 0, then
        // stops on the tick that leaves -1.
        mTime.text = "[00ff00]活動剩餘時間：\n" + RemainTime.SetDayLeftTime(mActivityTime--) + "[-]";
        if (mActivityTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    private void OnGetItemChangeListSucceed(object data)
    {
        // The payload is the request this controller sent, passed back by the model, so id names
        // the row that was exchanged.
        ASObject request = data as ASObject;
        int activity_id = (int)request["activity_id"];
        int id = (int)request["id"];
        int num = (int)request["num"];

        for (int i = 0; i < mListContent.DataProvider.Count; i++)
        {
            ItemChangeListValue temp = mListContent.DataProvider[i] as ItemChangeListValue;
            if (temp.id == id)
            {
                List<ResourceValue> give = new List<ResourceValue>();
                give.Add(temp.give);
                
                // One unit was requested, so one use is removed; UpdateItem redraws the row, whose
                // renderer disables the button at a count of zero or less.
                temp.hnum--;
                mListContent.DataProvider.UpdateItem(temp);
                RewardPopup.Show(give);
                break;                
            }
        }
    }

    protected void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(ItemChangeType.ON_OPEN_ITEM_CHANGE_LIST_SUCCEED, OnOpenItemChangeListSucceed);
            mModel.RemoveObserver(ItemChangeType.ON_GET_ITEM_CHANGE_LIST_SUCCEED, OnGetItemChangeListSucceed);
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            mModel = null;
        }
    }

    private void Handler(string type, object data)
    {
        if (type == "BuyShopGoods")
        {

        } 
        else if (type == "OnClickChange")
        {
            ItemChangeListValue tempData = data as ItemChangeListValue;
            // Always asks for a quantity of 1, which matches the single decrement made when the
            // reply arrives.
            mModel.DoGetItemChangeList(activity_id, tempData.id, 1);
        }
    }
}
