/// <summary>
/// Red-diamond shop of the diamond battle (module "DiamondBattleStore", looked up by this name):
/// 39,33 open, 39,34 buy, 39,35 refresh. Goods are paid with item 12113.
/// </summary>
public class DiamondBattleStroeModel : Model, IModel, IDiamondBattleStoreModel
{
    /// <summary>
    /// Fetched once here and used both to register the reply callbacks and to push every request.
    /// </summary>
    private SocketManager mSocketManager;
    /// <summary>
    /// The last successful open reply; it is replaced on each open and handed to observers.
    /// </summary>
    private HellStoreValue mData;

    public DiamondBattleStroeModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(39, 33, OnOpenDiamondShop, true);
        mSocketManager.RegisterCallback(39, 34, OnBuyDiamondStore, true);
        mSocketManager.RegisterCallback(39, 35, OnFlashDiamondStore, true);
    }

    private void OnOpenDiamondShop(ASObject response, ASObject request)
    {
        // A reply that fails this check notifies no observer, so screens hear nothing of a failed
        // open, buy or refresh.
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mData = ObjectHelper.Get<HellStoreValue>(response);
            NotifyAnObserver("open_diamondshop_result", mData);
        }
    }

    private void OnBuyDiamondStore(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("兌換成功");
            // The id comes from the request that was sent, not from the reply, so observers learn
            // which goods row was bought.
            NotifyAnObserver("buy_hell_store_item_succeed", request["id"]);
        }
    }

    private void OnFlashDiamondStore(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("重新整理成功");
            // The refresh reply carries no goods to read here: the shop is reopened with 39,33,
            // and the new goods reach screens through OnOpenDiamondShop and
            // "open_diamondshop_result".
            DoOpenDiamondShopRequest();
        }
    }

    public void DoOpenDiamondShopRequest()
    {
        mSocketManager.PushMessage(39, 33);
    }

    /// <summary>
    /// sid and id are sent as given; id is echoed back in the buy notification.
    /// </summary>
    public void DoBuyDiamondStoreRequest(int sid, int id)
    {
        ASObject request = new ASObject();
        request["sid"] = sid;
        request["id"] = id;
        mSocketManager.PushMessage(39, 34, request);
    }

    /// <summary>
    /// from 0: refresh from the shop screen (free refreshes first, then gold).
    /// </summary>
    public void DoFlashDiamondStoreRequest(int from)
    {
        ASObject request = new ASObject();
        request["from"] = from;
        mSocketManager.PushMessage(39, 35, request);
    }
}
