/*
 * Handles server traffic for the wishing activity. DoGetWishingData and DoGetWishingAward push
 * messages 24/15 and 24/16. The callbacks registered in the constructor parse successful replies
 * into wishingValue and then notify observers. A failed award raises its own notification; a
 * failed data request raises none.
 */
using Network;

public class WishingModel : Model
{
    SocketManager mSocketManager;

    public WishingValue wishingValue;
    public ListCollection wishingItemRendererValue;
    public ListCollection wishingBoardcardValue;

    public WishingModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterCallback(24, 15, new SocketCallback(GetWishingDataCallback), true);
        mSocketManager.RegisterCallback(24, 16, new SocketCallback(GetWishingAwardCallback), true);

        InitGoldCellValue();
    }

    private void GetWishingDataCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"],true))
        {
            wishingValue = ObjectHelper.Get<WishingValue>(response);
            NotifyAnObserver("get_wishing_data_success", null);
        }
    }

    private void GetWishingAwardCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"], false))
        {
            wishingValue = ObjectHelper.Get<WishingValue>(response);
            NotifyAnObserver("get_wishing_award_success", null);
        }else
        {
            NotifyAnObserver("get_wishing_award_failure", null);
        }
    }

    /// <summary>
    /// Appends six placeholder values shown as a dash, so the controller's cells can read indexes
    /// 0-5. The constructor calls it; any later call appends six more values.
    /// </summary>
    public void InitGoldCellValue()
    {
        if (wishingItemRendererValue == null)
        {
            wishingItemRendererValue = new ListCollection();
        }

        for( int i = 0; i < 6; i++)
        {
            WishingItemRendererValue model = new WishingItemRendererValue();
            model.gold = "-";
            wishingItemRendererValue.Add(model);
        }
    }

    /// <summary>
    /// Wraps each notice in a renderer value and appends it. The collection is not cleared, so
    /// calling again appends the notices again. wishingValue must already be set.
    /// </summary>
    public ListCollection GetBoardcardText()
    {
        if (wishingBoardcardValue == null)
        {
            wishingBoardcardValue = new ListCollection();
        }

        for (int i = 0; i < wishingValue.notice.Length;i++ )
        {
            WishingBoardcastItemRendererValue value = new WishingBoardcastItemRendererValue();
            value.boardcast = wishingValue.notice[i];
            wishingBoardcardValue.Add(value);
        }

        return wishingBoardcardValue;
    }

    public void DoGetWishingData(ASObject obj)
    {
        mSocketManager.PushMessage(24,15,obj);
    }

    public void DoGetWishingAward(ASObject obj)
    {
        mSocketManager.PushMessage(24,16, obj);
    }
}
