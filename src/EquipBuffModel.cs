/// <summary>
/// Collection level-up of an equipment (36,2) or a treasure (36,3). The screen raises the local
/// collection level itself once its effect has played.
/// </summary>
public class EquipBuffModel : Model
{
    private SocketManager mSocketManager;

    public EquipBuffModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(36, 2, OnGetUpItem, true);
        mSocketManager.RegisterCallback(36, 3, OnGetUpItem, true);
    }

    private void OnGetUpItem(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            NotifyAnObserver("GetUpItemResule", request["itemid"]);
        }
        else
        {
            NotifyAnObserver("GetUpItemResuleFalse");
        }
    }

    /// <summary>
    /// obj holds "itemid", the equipment's item id.
    /// </summary>
    public void DoGetUpItemRequest(ASObject obj)
    {
        mSocketManager.PushMessage(36, 2, obj);
    }

    /// <summary>
    /// obj holds "itemid", the treasure's item id.
    /// </summary>
    public void DoGetUpItemTreasrueRequest(ASObject obj)
    {
        mSocketManager.PushMessage(36, 3, obj);
    }
}
