/*
 * Wraps the two socket messages of item exchange: 24/60 fetches an activity's exchange list and
 * 24/61 exchanges one item. Each Do method pushes an ASObject request, and each registered
 * callback notifies observers under an ItemChangeType name only when ActionResult.Check passes.
 * The last parsed list is cached and exposed read-only.
 */
using System;

public class ItemChangeModel : Model
{
    private SocketManager mSocketManager;


    private OpenItemChangeListValue mOpenItemChangeListValue;
    private ListCollection mSundriessShopGoodsListCollection;
    private int buyId;
    
    public ItemChangeModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 60, OpenItemChangeListCallback, true);
        mSocketManager.RegisterCallback(24, 61, GetItemChangeListCallback, true);
    }
    
    /// <summary>
    /// 请求道具兑换列表
    /// </summary>
    public void DoOpenItemChangeList(int activity_id)
    {
        ASObject obj = new ASObject();
        obj["activity_id"] = activity_id;

        mSocketManager.PushMessage(24, 60, obj);
    }

    private void OpenItemChangeListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // Kept so that the OpenItemChangeListValue property returns the last successful list
            // reply.
            mOpenItemChangeListValue = ObjectHelper.Get<OpenItemChangeListValue>(response);
            NotifyAnObserver(ItemChangeType.ON_OPEN_ITEM_CHANGE_LIST_SUCCEED, mOpenItemChangeListValue);
        }
    }

    /// <summary>
    /// 请求兑换道具
    /// </summary>
    public void DoGetItemChangeList(int activity_id, int id, int num)
    {
        ASObject obj = new ASObject();
        obj["activity_id"] = activity_id;
        obj["id"] = id;
        obj["num"] = num;

        mSocketManager.PushMessage(24, 61, obj);
    }

    private void GetItemChangeListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            // Observers receive the original request rather than the response, so they learn the
            // activity, item id and count that were sent.
            NotifyAnObserver(ItemChangeType.ON_GET_ITEM_CHANGE_LIST_SUCCEED, request);
        }
    }
    
    public OpenItemChangeListValue OpenItemChangeListValue
    {
        get
        {
            return mOpenItemChangeListValue;
        }
    }
}

/// <summary>
/// Event names shared by the model's notifications and the controller's observers.
/// </summary>
public class ItemChangeType
{
    public const string ON_OPEN_ITEM_CHANGE_LIST_SUCCEED = "OnOpenItemChangeListSucceed";
    public const string ON_GET_ITEM_CHANGE_LIST_SUCCEED = "OnGetItemChangeListSucceed";
}
