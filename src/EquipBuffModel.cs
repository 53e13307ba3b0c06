/// <summary>
/// Collection level-up of an equipment (36,2) or a treasure (36,3), and activation of an equipment's
/// collection (36,7, as the treasure's 36,5 in TreasureBuffModel). The screen raises the local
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
        mSocketManager.RegisterCallback(36, 7, OnGetActivationEquip, true);
    }

    private void OnGetActivationEquip(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(result, false))
        {
            NotifyAnObserver("GetActivationEquipResule", request["item_id"]);
            LabelAlert.Show("啟用成功");
        }
        else if (result.status == 0)
        {
            LabelAlert.Show(result.msg);
        }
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

    /// <summary>
    /// obj holds "item_id", the equipment's item id.
    /// </summary>
    public void DoGetActivationEquipRequest(ASObject obj)
    {
        mSocketManager.PushMessage(36, 7, obj);
    }
}
