/*
 * Keeps the client-side state of a store and talks to the server over SocketManager with three
 * message pairs under group 33: open (10), buy (11) and refresh (12). Callers send requests with
 * the Do methods, and the replies come back to the private callbacks. The buy and refresh
 * callbacks stay registered for the model's lifetime. The open callback is only attached between
 * AddHellStoreCallback and RemoveHellStoreCallback. After a successful buy or refresh, the model
 * sends a new open request so that mHellStoreValue is reloaded. Callers get that data through the
 * two properties.
 */
using UnityEngine;
using System.Collections.Generic;

public class HellStoreModel : Model,IModel, IHellStoreModel
{
    private SocketManager mSocketManager;
    private ListCollection mHellStoreItemCollection;
    private HellStoreValue mHellStoreValue;
    private HellStoreItemValue mSelectedItem;

    public HellStoreModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // These two registrations are made once here and are never removed by this class.
        mSocketManager.RegisterCallback(33, 11, this.OnBuyHellStoreItemCallback, true);
        mSocketManager.RegisterCallback(33, 12, this.OnRefreshHellStoreItemCallback, true);       
    }
    /// <summary>
    /// 添加命魂轮回商店开启协议回调
    /// </summary>
    public void AddHellStoreCallback()
    {
        // Without this registration, the open requests that DoOpenHellStore sends (including the
        // ones sent after a buy or refresh) do not update mHellStoreValue or notify observers.
        // Pair each call with RemoveHellStoreCallback.
        mSocketManager.RegisterCallback(33, 10, this.OnOpenHellStoreCallback, true);
    }
    /// <summary>
    /// 移除命魂轮回商店开启协议回调
    /// </summary>
    public void RemoveHellStoreCallback()
    {
        mSocketManager.RemoveCallback(33, 10, this.OnOpenHellStoreCallback);
    }
    /// <summary>
    /// 开启命魂轮回商店协议回调
    /// </summary>
    private void OnOpenHellStoreCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // Replaces the whole store snapshot. Any collection built earlier from the previous
            // snapshot is not updated until HellStoreItemCollection is read again.
            mHellStoreValue = ObjectHelper.Get<HellStoreValue>(response);
            NotifyAnObserver("open_hell_store_succeed");
        }       
    }
    /// <summary> 
    /// 购买命魂轮回商店商品协议回调
    /// </summary>
    private void OnBuyHellStoreItemCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            // mSelectedItem only exists if UpdateSelected was called before DoBuyHellStoreItem.
            // Without it, the bought row is not marked, and the data only changes through the
            // follow-up open request.
            if (mSelectedItem != null)
            {
                // Setting has to 1 is what disables that row's buy button in
                // UIHellStoreItemRenderer.
                mSelectedItem.has = 1;
                mHellStoreItemCollection.UpdateItem(mSelectedItem);      
            }
            DoOpenHellStore();
            LabelAlert.Show("兌換成功");
            NotifyAnObserver("buy_hell_store_item_succeed");
        }       
    }
    /// <summary>
    /// 刷新命魂轮回商店协议回调
    /// </summary>
    private void OnRefreshHellStoreItemCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("重新整理成功");
            DoOpenHellStore();
        }
    }
    /// <summary>
    /// 获取命魂商店列表
    /// </summary>
    private ListCollection GetStoreItemListCollection()
    {

        // Returns null until the first successful open reply has arrived.
        if (mHellStoreValue == null)
        { return null; }
        if (mHellStoreItemCollection != null)
        {
            // Every read of HellStoreItemCollection lands here, so a collection returned by an
            // earlier read is emptied. Callers should not keep an old collection around.
            mHellStoreItemCollection.Clear();
            mHellStoreItemCollection = null;
        }

        List<HellStoreItemValue> items = mHellStoreValue.shopList;
        mHellStoreItemCollection = new ListCollection();
        for (int i = 0; i < items.Count; i++)
        {
            mHellStoreItemCollection.Add(items[i]);
        }
        return mHellStoreItemCollection;

    }
    /// <summary>
    /// 选择购买项
    /// </summary>
    public void UpdateSelected(HellStoreItemValue value) {
        // The value is compared by reference, and passing null clears the selection.
        if (mSelectedItem != value) {
            mSelectedItem = value;
        }
    }

    /// <summary>
    /// 执行开启命魂轮回商店命令
    /// </summary>
    public void DoOpenHellStore()
    {
        mSocketManager.PushMessage(33, 10);
    }
    /// <summary>
    /// 执行购命魂轮回商店物品命令
    /// </summary>
    public void DoBuyHellStoreItem(int sid,int id)
    {
        ASObject data = new ASObject();
        data["sid"] = sid;
        data["id"] = id;
        mSocketManager.PushMessage(33, 11, data);
    } 

    /// <summary>
    /// 执行刷新命魂轮回商店命令
    /// </summary>
    public void DoRefreshHellStore(int from = 0)
    {
        ASObject data = new ASObject();
        data["from"] = from;
        mSocketManager.PushMessage(33, 12, data);
    }
    /// <summary>
    /// 获取命魂轮回商店数据
    /// </summary>
    public HellStoreValue HellStoreValue
    { 
        get { return mHellStoreValue; } 
    }
    /// <summary>
    /// 获取命魂轮回商店的列表数据
    /// </summary>
    public ListCollection HellStoreItemCollection
    {
        // Builds a new collection on every access rather than returning a cached one.
        get { return GetStoreItemListCollection(); }
    }
}
