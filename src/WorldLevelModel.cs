/*
 * Requests world-level data with message 24/65, which carries the activity id. A reply that passes
 * the check is parsed into GetWorldBuffRetVO and sent to ON_OPEN_WORLD_LEVEL_SUCCEED observers. A
 * reply that fails the check produces no notification.
 */
using UnityEngine;
using Network;

public class WorldLevelEventType
{
    public const string ON_OPEN_WORLD_LEVEL_SUCCEED = "OnOpenWorldLevelSucceed";
}

public class WorldLevelModel : Model
{
    private SocketManager mSocketManager;
    private GetWorldBuffRetVO mGetWorldBuffRetVO;

    public WorldLevelModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 65, OpenWorldLevelCallback, true);
    }

    public void DoOpenWorldLevel(int activity_id)
    {
        ASObject obj = new ASObject();
        obj["activity_id"] = activity_id;
        mSocketManager.PushMessage(24, 65, obj);
    }

    private void OpenWorldLevelCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            // The parsed reply is kept in the field as well as passed to observers.
            mGetWorldBuffRetVO = ObjectHelper.Get<GetWorldBuffRetVO>(response);
            NotifyAnObserver(WorldLevelEventType.ON_OPEN_WORLD_LEVEL_SUCCEED, mGetWorldBuffRetVO);
        }
    }
}
