namespace PureMVC.Interfaces
{
    /// <summary>
    /// What the sundries shop screen calls on SundriesShopModel.
    /// </summary>
    public interface ISundriesShopModel
    {
        void AddObserver(string type, NotificationObserver observer);
        SundriesShopValue Data { get; }
        ListCollection SundriessShopGoodsListCollection { get; }
        void DoInitialize(ASObject obj);
        void DoBuyShopGoods(ASObject obj);
    }
}
