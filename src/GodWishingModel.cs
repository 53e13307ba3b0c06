/*
 * Client side of the wishing messages on socket module 44. Each Do method packs one field into an
 * ASObject and pushes it with its own sub-command, from 1 to 7. The callback registered for that
 * sub-command in the constructor handles the reply. A reply that passes ActionResult.Check is
 * parsed, stored and announced under the matching GodWishingEventType name. Only the list reply
 * and the wish reply replace the stored OpenGodWisherValue that the views read; the other replies
 * replace only the stored ProcGodWisherListValue.
 */
using UnityEngine;

public class GodWishingModel : Model
{
    /// <summary>
    /// Shared SocketManager instance; the constructor fixes the callback for each sub-command once.
    /// </summary>
    private SocketManager mSocketManager;

    private OpenGodWisherValue mOpenGodWisherValue;
    private ProcGodWisherListValue mProcGodWisherListValue;

    public GodWishingModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // The sub-command pairs each request with its reply handler: DoGetGodList sends 1,
        // DoBuyDiscountWish 2, DoProcWish 3, DoDayWishProc 4, DoReplaceWishShop 5,
        // DoDayWishPayShop 6 and DoDayWishConsumeShop 7.
        mSocketManager.RegisterCallback(44, 1, GetGodListCallback, true);
        mSocketManager.RegisterCallback(44, 2, BuyDiscountWishCallback, true);
        mSocketManager.RegisterCallback(44, 3, ProcWishCallback, true);
        mSocketManager.RegisterCallback(44, 4, DayWishProcCallback, true);
        mSocketManager.RegisterCallback(44, 5, ReplaceWishShopCallback, true);
        mSocketManager.RegisterCallback(44, 6, DayWishPayCallback, true);
        mSocketManager.RegisterCallback(44, 7, DayWishConsumeCallback, true);
    }

    /// <summary>
    /// 请求某类型数据
    /// </summary>
    /// <param name="type">许愿类型 1神社许愿2充值多倍3消费多倍4商店兑换</param>
    public void DoGetGodList(int type)
    {
        ASObject request = new ASObject();
        request["type"] = type;
        // Whatever type is requested, the reply fills the single stored list in
        // GetGodListCallback.
        mSocketManager.PushMessage(44, 1, request);
    }

    /// <summary>
    /// 获取数据回调
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void GetGodListCallback(ASObject response, ASObject request)
    {
        object result = response["actionResult"];
        if (ActionResult.Check(result, true))
        {
            // The list is read from "listvo" and overwrites the list stored for any earlier type.
            // Observers receive the parsed value.
            mOpenGodWisherValue = ObjectHelper.Get<OpenGodWisherValue>(response["listvo"]);
            NotifyAnObserver(GodWishingEventType.GET_GOD_LIST_SUCCEED, mOpenGodWisherValue);
        }
    }

    /// <summary>
    /// 请求购买折扣簿
    /// </summary>
    /// <param name="type">折扣簿类型 1八折2九折</param>
    public void DoBuyDiscountWish(int type)
    {
        ASObject request = new ASObject();
        request["type"] = type;
        mSocketManager.PushMessage(44, 2, request);
    }

    /// <summary>
    /// 购买折扣簿回调
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void BuyDiscountWishCallback(ASObject response, ASObject request)
    {
        // Here the whole response goes to ActionResult.Check. Observers receive the request, so
        // they read the bought discount type from its "type" field.
        if (ActionResult.Check(response, true))
        {
            NotifyAnObserver(GodWishingEventType.BUY_DISCOUNT_WISH_SUCCEED, request);
        }
    }

    /// <summary>
    /// 请求一次许愿
    /// </summary>
    /// <param name="ticket">是否使用神之愿望签0不1使用</param>
    public void DoProcWish(int ticket)
    {
        ASObject request = new ASObject();
        request["ticket"] = ticket;
        mSocketManager.PushMessage(44, 3, request);
    }

    /// <summary>
    /// 一次许愿回调
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void ProcWishCallback(ASObject response, ASObject request)
    {
        object result = response["actionResult"];
        if (ActionResult.Check(result, true))
        {
            // The whole response is parsed as the wish result, and its listvo becomes the stored
            // list. Views reading OpenGodWisherListValue afterwards see the state after the wish.
            mProcGodWisherListValue = ObjectHelper.Get<ProcGodWisherListValue>(response);
            mOpenGodWisherValue = mProcGodWisherListValue.listvo;
            // Observers receive the parsed result, which carries rewardinfo.
            NotifyAnObserver(GodWishingEventType.PROC_WISH_SUCCEED, mProcGodWisherListValue);
        }
    }

    /// <summary>
    /// 请求每日活动一次许愿
    /// </summary>
    /// <param name="id">许愿id</param>
    public void DoDayWishProc(int id)
    {
        ASObject request = new ASObject();
        request["id"] = id;
        mSocketManager.PushMessage(44, 4, request);
    }

    /// <summary>
    /// 每日活动一次许愿回调
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void DayWishProcCallback(ASObject response, ASObject request)
    {
        object result = response["actionResult"];
        if (ActionResult.Check(result, true))
        {
            // Stores the parsed response but leaves the stored list unchanged, and hands observers
            // the request, whose "id" identifies the wish.
            mProcGodWisherListValue = ObjectHelper.Get<ProcGodWisherListValue>(response);
            NotifyAnObserver(GodWishingEventType.DAY_WISH_PROC_SUCCEED, request);
        }
    }

    /// <summary>
    /// 请求刷新
    /// </summary>
    /// <param name="id">id为0时刷新本次许愿时 id=别的时刷新商店 </param>
    public void DoReplaceWishShop(int id)
    {
        ASObject request = new ASObject();
        request["id"] = id;
        mSocketManager.PushMessage(44, 5, request);
    }

    /// <summary>
    /// 刷新回调
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void ReplaceWishShopCallback(ASObject response, ASObject request)
    {
        object result = response["actionResult"];
        if (ActionResult.Check(result, true))
        {
            // Same pattern: the parsed result is stored and the request with its "id" is
            // forwarded. Id 0 and any other id arrive through the same event.
            mProcGodWisherListValue = ObjectHelper.Get<ProcGodWisherListValue>(response);
            NotifyAnObserver(GodWishingEventType.REPLACE_WISH_SHOP_SUCCEED, request);
        }
    }

    /// <summary>
    /// 请求一次充值多倍兑换
    /// </summary>
    /// <param name="id">许愿id</param>
    public void DoDayWishPayShop(int id)
    {
        ASObject request = new ASObject();
        request["id"] = id;
        mSocketManager.PushMessage(44, 6, request);
    }

    /// <summary>
    /// 一次充值多倍兑换回调
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void DayWishPayCallback(ASObject response, ASObject request)
    {
        object result = response["actionResult"];
        if (ActionResult.Check(result, true))
        {
            // Stored and forwarded in the same way as the other per-id replies.
            mProcGodWisherListValue = ObjectHelper.Get<ProcGodWisherListValue>(response);
            NotifyAnObserver(GodWishingEventType.DAY_WISH_PAY_SUCCEED, request);
        }
    }

    /// <summary>
    /// 请求一次消耗多倍兑换
    /// </summary>
    /// <param name="id">许愿id</param>
    public void DoDayWishConsumeShop(int id)
    {
        ASObject request = new ASObject();
        request["id"] = id;
        mSocketManager.PushMessage(44, 7, request);
    }

    /// <summary>
    /// 一次消耗多倍兑换回调
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void DayWishConsumeCallback(ASObject response, ASObject request)
    {
        object result = response["actionResult"];
        if (ActionResult.Check(result, true))
        {
            mProcGodWisherListValue = ObjectHelper.Get<ProcGodWisherListValue>(response);
            NotifyAnObserver(GodWishingEventType.DAY_WISH_CONSUME_SUCCEED, request);
        }
    }

    // getter or setter
    public OpenGodWisherValue OpenGodWisherListValue
    {
        // Null until the first list or wish reply; GodWishingController checks for that before it
        // commits.
        get { return mOpenGodWisherValue; }
        set { mOpenGodWisherValue = value; }
    }

    public ProcGodWisherListValue ProcGodWisherListValue
    {
        get { return mProcGodWisherListValue; }
        set { mProcGodWisherListValue = value; }
    }
}
