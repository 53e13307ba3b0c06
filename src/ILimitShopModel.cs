/// <summary>
/// What LimitShopPopup calls on LimitShopModel; type is the popup's openType (LimitShopActiveType).
/// </summary>
public interface ILimitShopModel
{
    void AddObserver(string type, NotificationObserver observer);
    void RemoveObserver(string type, NotificationObserver observer);
    LimitShopValue Data { get; }
    void DoGetLimitShop(int type);
    void DoBuyShopGoods(int type);
}
