/// <summary>
/// The player's dress (fashion): the worn dress comes from GlobalModel's dress list (hpos > 0),
/// strengthen 49,1, take off 49,2, put on 49,3, dress collection level-up 36,14.
/// </summary>
public class DressModel : Model
{
    private SocketManager mSocketManager;
    private GlobalModel mGlobalModel;

    public DressModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSocketManager.RegisterCallback(49, 1, OnStrengthen, true);
        mSocketManager.RegisterCallback(49, 2, OnSetdown, true);
        mSocketManager.RegisterCallback(49, 3, OnSetup, true);
        mSocketManager.RegisterCallback(36, 14, OnGetUpItem, true);
    }

    /// <summary>
    /// Reply "itemvo" is the strengthened dress.
    /// </summary>
    private void OnStrengthen(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            EquipDressValue value = ObjectHelper.Get<EquipDressValue>(response["itemvo"]);
            EquipDressValue local = mGlobalModel.UpdateEquipDress(value);
            NotifyAnObserver("StrengthenSucceed", local != null ? local : value);
        }
    }

    private void OnSetdown(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            EquipDressValue value = mGlobalModel.GetEquipDressByTID((int)request["etid"]);
            if (value != null)
            {
                // Taken off: back in the wardrobe (hpos 0); the wearer's attributes are rebuilt.
                EquipDressValue off = new EquipDressValue();
                off.etid = value.etid;
                off.item_id = value.item_id;
                off.major_type = value.major_type;
                off.level = value.level;
                mGlobalModel.UpdateEquipDress(off);
            }
            NotifyAnObserver("SetdownSucceed", value);
        }
    }

    /// <summary>
    /// Reply "itemvo" is the dress put on; the one worn before goes back to the wardrobe (hpos 0).
    /// </summary>
    private void OnSetup(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            EquipDressValue worn = mGlobalModel.GetSetupDress();
            if (worn != null && worn.etid != (int)request["etid"])
            {
                EquipDressValue off = new EquipDressValue();
                off.etid = worn.etid;
                off.item_id = worn.item_id;
                off.major_type = worn.major_type;
                off.level = worn.level;
                mGlobalModel.UpdateEquipDress(off);
            }
            EquipDressValue value = ObjectHelper.Get<EquipDressValue>(response["itemvo"]);
            EquipDressValue local = mGlobalModel.UpdateEquipDress(value);
            NotifyAnObserver(DressEventType.SETUP_SUCCEED, local != null ? local : value);
        }
    }

    private void OnGetUpItem(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            NotifyAnObserver("GetUpItemResult", request["itemid"]);
        }
        else
        {
            NotifyAnObserver("GetUpItemResultFalse");
        }
    }

    /// <summary>
    /// The worn dress, or null.
    /// </summary>
    public EquipDressValue GetSetupDress()
    {
        return mGlobalModel.GetSetupDress();
    }

    public void DoStrengthen(int etid)
    {
        ASObject request = new ASObject();
        request["etid"] = etid;
        mSocketManager.PushMessage(49, 1, request);
    }

    public void DoSetdown(int etid)
    {
        ASObject request = new ASObject();
        request["etid"] = etid;
        mSocketManager.PushMessage(49, 2, request);
    }

    public void DoSetup(int etid)
    {
        ASObject request = new ASObject();
        request["etid"] = etid;
        mSocketManager.PushMessage(49, 3, request);
    }

    /// <summary>
    /// Raises the collection level of a dress; obj holds "itemid".
    /// </summary>
    public void DoGetUpItemRequest(ASObject obj)
    {
        mSocketManager.PushMessage(36, 14, obj);
    }
}
