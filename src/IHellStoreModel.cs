/// <summary>
/// What the hell store screen calls on HellStoreModel.
/// </summary>
public interface IHellStoreModel
{
    void AddObserver(string type, NotificationObserver observer);
    void RemoveObserver(string type, NotificationObserver observer);
    HellStoreValue HellStoreValue { get; }
    ListCollection HellStoreItemCollection { get; }
    void AddHellStoreCallback();
    void UpdateSelected(HellStoreItemValue value);
    void DoOpenHellStore();
    void DoBuyHellStoreItem(int sid, int id);
    void DoRefreshHellStore(int from = 0);
}
