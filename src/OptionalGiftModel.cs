/*
 * Socket wrapper for optional gifts: command 24, subcommand 56 opens the activity and 57 claims a
 * gift. The open reply is parsed whole and cached in OpenOptionalGiftValue. The controller reads
 * and changes that shared value. Each success is announced through an OptionalGiftEventType
 * notification.
 */
using UnityEngine;

public class OptionalGiftModel : Model
{
    private SocketManager mSocketManager;
    private OpenOptionalGiftValue mOpenOptionalGiftValue;

    public OptionalGiftModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 56, OpenOptionalGiftCallback);
        mSocketManager.RegisterCallback(24, 57, GetOptionalGiftCallback);
    }

    public void DoOpenOptionalGift(int activity_id)
    {
        ASObject obj = new ASObject();
        obj["activity_id"] = activity_id;
        mSocketManager.PushMessage(24, 56, obj);
    }

    private void OpenOptionalGiftCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            // The whole response is parsed, so the list, counts and timer come from top-level
            // fields.
            mOpenOptionalGiftValue = ObjectHelper.Get<OpenOptionalGiftValue>(response);
            NotifyAnObserver(OptionalGiftEventType.ON_OPEN_OPTIONAL_GIFT_SUCCEED, mOpenOptionalGiftValue);
        }
    }

    public void DoGetOptionalGift(int activity_id, int sid)
    {
        ASObject obj = new ASObject();
        obj["activity_id"] = activity_id;
        obj["sid"] = sid;
        mSocketManager.PushMessage(24, 57, obj);
    }

    private void GetOptionalGiftCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            // Observers receive the request, not the response, so they learn which activity and
            // sid were claimed.
            NotifyAnObserver(OptionalGiftEventType.ON_GET_OPTIONAL_GIFT_SUCCEED, request);
        }
    }

    public OpenOptionalGiftValue OpenOptionalGiftValue
    {
        get { return mOpenOptionalGiftValue; }
        set { mOpenOptionalGiftValue = value; }
    }
}
