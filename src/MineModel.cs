/*
 * Sends farm requests to the server through the SocketManager singleton on module 10 and registers
 * handlers for the replies. The constructor registers ActionResult as the reply type for commands
 * 2 to 4 and a callback for commands 1 to 4. Each Request method builds an ASObject with place_id
 * and area_id, plus pos for commands 2 to 4 and type for command 4, then pushes it on its command
 * number. RequestFarmlandList also records the requested area in curArea.
 */
using UnityEngine;

public class MineModel : Model
{
    public const int MAX_FARM = 5;
    /// <summary>
    /// Area id of the latest farmland list request; it is set before the message is pushed, so it
    /// changes even if no reply arrives.
    /// </summary>
    public int curArea;

    private SocketManager mSocketManager;

    public MineModel()
    {
        mSocketManager = SocketManager.GetInstance();

        // Only commands 2, 3 and 4 get an ActionResult reply type here; command 1 gets a callback
        // but no registered type.
        mSocketManager.RegisterProtocol(10, 2, typeof(ActionResult));
        mSocketManager.RegisterProtocol(10, 3, typeof(ActionResult));
        mSocketManager.RegisterProtocol(10, 4, typeof(ActionResult));

        mSocketManager.RegisterCallback(10, 1, FarmlandListCallback, true);
        mSocketManager.RegisterCallback(10, 2, AttackFarmCallback, true);
        mSocketManager.RegisterCallback(10, 3, GiveupFarmCallback, true);
        mSocketManager.RegisterCallback(10, 4, ProtectFarmCallback, true);
    }

    public void RequestFarmlandList(int place_id,int area_id)
    {
        curArea = area_id;
        ASObject request = new ASObject();
        request["place_id"] = place_id;
        request["area_id"] = area_id;
        mSocketManager.PushMessage(10, 1, request);
    }

    private void FarmlandListCallback(ASObject response, ASObject request)
    {
    }

    public void RequestAttackFarm(int place_id, int area_id,int pos)
    {
        ASObject request = new ASObject();
        request["place_id"] = place_id;
        request["area_id"] = area_id;
        request["pos"] = pos;
        mSocketManager.PushMessage(10, 2, request);
    }

    private void AttackFarmCallback(ASObject response, ASObject request)
    {
    }

    public void RequestGiveupFarm(int place_id, int area_id, int pos)
    {

        ASObject request = new ASObject();
        request["place_id"] = place_id;
        request["area_id"] = area_id;
        request["pos"] = pos;
        mSocketManager.PushMessage(10, 3, request);
    }

    private void GiveupFarmCallback(ASObject response, ASObject request)
    {

    }

    /// <summary>
    /// When the caller omits type it is sent as 1.
    /// </summary>
    public void RequestProtectFarm(int place_id,int area_id,int pos,int type = 1)
    {
        ASObject request = new ASObject();
        request["place_id"] = place_id;
        request["area_id"] = area_id;
        request["pos"] = pos;
        request["type"] = type;
        mSocketManager.PushMessage(10, 4, request);
    }

    private void ProtectFarmCallback(ASObject response, ASObject request)
    {

    }

    
}
