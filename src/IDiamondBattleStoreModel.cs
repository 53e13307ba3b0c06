/// <summary>
/// What the diamond battle shop calls on its store model ("DiamondBattleStroeModel").
/// </summary>
public interface IDiamondBattleStoreModel
{
    void AddObserver(string type, NotificationObserver observer);
    void RemoveObserver(string type, NotificationObserver observer);
    void DoOpenDiamondShopRequest();
    void DoFlashDiamondStoreRequest(int from);
    void DoBuyDiamondStoreRequest(int sid, int id);
}
