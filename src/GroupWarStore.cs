using UnityEngine;

/// <summary>
/// The guild-war store, opened from the war screen (GroupWarController) and from the awakening screen
/// (AwakeController): opening it asks for the goods (40,17, "GetStoreSucceed"), each a
/// UIGroupWarStoreItemRender whose "click_buy" buys it (40,18); a bought good ("BuyStoreSucceed") is
/// shown as bought. Refresh draws new goods (40,19), the countdown asks again at zero; Close destroys it.
/// </summary>
public class GroupWarStore : UIScriptBehaviour
{
    private GroupWarModel mModel;
    private UIListContent mList;
    private UILabel mRefreshCount;
    private UILabel mTime;
    private int mCountDownTime;

    protected override void Start()
    {
        mList = UnityHelper.Get<UIListContent>(transform, "Popup/ScrollView/ListContent");
        mList.ItemRenderer = AssetManager.LoadAtModule("GroupWarStoreItemRender", "GroupWar");
        mList.eventHandler = OnItemEvent;
        mRefreshCount = UnityHelper.GetLabel(transform, "Popup/RefreshCount");
        mTime = UnityHelper.GetLabel(transform, "Popup/Time");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Refresh").onClick, OnClickRefresh);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Close").onClick, OnClickClose);
        mModel = ModelManager.GetModel<GroupWarModel>();
        mModel.AddObserver(GroupWarEventType.GET_STORE_SUCCEED, OnGetStore);
        mModel.AddObserver(GroupWarEventType.BUY_STORE_SUCCEED, OnBuyStore);
        mModel.DoStoreInit();
        base.Start();
    }

    void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
        if (mModel != null)
        {
            mModel.RemoveObserver(GroupWarEventType.GET_STORE_SUCCEED, OnGetStore);
            mModel.RemoveObserver(GroupWarEventType.BUY_STORE_SUCCEED, OnBuyStore);
        }
    }

    private void OnGetStore(object data)
    {
        Data = data;
    }

    protected override void CommitData()
    {
        GroupWarStoreValue value = mData as GroupWarStoreValue;
        if (value == null)
        {
            return;
        }
        mList.DataProvider = new ListCollection(value.shopList);
        mRefreshCount.text = "剩餘重新整理次數：" + value.fcount + "/" + value.max;
        mCountDownTime = value.ctime;
        UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
        UpdateManager.GetInstance().AddTimerHandler(OnTimer, 1f, -1);
        OnTimer();
    }

    private void OnItemEvent(string type, object data)
    {
        if (type == "click_buy")
        {
            SecretStoreItemValue value = data as SecretStoreItemValue;
            mModel.DoStoreBuy(value.sid, value.id);
        }
    }

    private void OnBuyStore(object data)
    {
        int sid = (int)data;
        for (int i = 0; i < mList.DataProvider.Count; i++)
        {
            SecretStoreItemValue value = mList.DataProvider[i] as SecretStoreItemValue;
            if (value.sid == sid)
            {
                value.has = 1;
                mList.DataProvider.UpdateItem(value);
            }
        }
    }

    /// <summary>
    /// Counts down to the next refresh of the goods; at zero the store is asked for again.
    /// </summary>
    private void OnTimer()
    {
        mTime.text = "下次重新整理時間：" + TimeHelper.GetString(mCountDownTime);
        if (mCountDownTime-- <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
            mModel.DoStoreInit();
        }
    }

    private void OnClickRefresh()
    {
        AudioManager.PlayButtonSound();
        mModel.DoStoreRefresh();
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        Destroy(gameObject);
    }
}
