/// <summary>
/// The discounted offer shown after clearing a stage (type 2) or a tower challenge (type 1):
/// 53,1 asks for the current offer, 53,2 buys it. Looked up by name.
/// </summary>
public class LimitShopModel : Model, IModel, ILimitShopModel
{
    private SocketManager mSocketManager;
    private LimitShopValue mData;

    public LimitShopModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(53, 1, OnGetLimitShop, true);
        mSocketManager.RegisterCallback(53, 2, OnBuyShopGoods, true);
    }

    private void OnGetLimitShop(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // buyid (XmlBoughtLimit) 0 or coldtime 0 means there is no offer to show.
            mData = ObjectHelper.Get<LimitShopValue>(response);
            NotifyAnObserver("GetLimitShopSucceed", mData);
        }
    }

    private void OnBuyShopGoods(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            NotifyAnObserver("BuyShopGoodsSucceed", mData);
        }
    }

    public void DoGetLimitShop(int type)
    {
        ASObject request = new ASObject();
        request["type"] = type;
        mSocketManager.PushMessage(53, 1, request);
    }

    public void DoBuyShopGoods(int type)
    {
        ASObject request = new ASObject();
        request["type"] = type;
        mSocketManager.PushMessage(53, 2, request);
    }

    /// <summary>
    /// The last offer received; null before the first reply.
    /// </summary>
    public LimitShopValue Data
    {
        get { return mData; }
    }
}
