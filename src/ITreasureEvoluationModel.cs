/// <summary>
/// What the treasure evolution screens call on TreasureEvoluationModel.
/// </summary>
public interface ITreasureEvoluationModel
{
    void AddObserver(string type, NotificationObserver observer);
    void RemoveObserver(string type, NotificationObserver observer);
    int PeiTaiLevel { get; }
    TreasureEvoluationListValue EvolutionRewardValue { get; }
    ListCollection TreasureEvoluationListCollection { get; }
    TreasureEvoluationStoreValue StoreValue { get; }
    ListCollection StoreItemCollection { get; }
    /// <summary>
    /// Unlike the collection properties around it, this one is built for a level passed in by the
    /// caller.
    /// </summary>
    ListCollection EvoluationMaterialList(int level);
    void UpdateMaterial(int pos, TreasureValue treasure);
    void UpdateSelected(TreasureEvoluationStoreItemValue value);
    void DoTreasureEvoluation(ASObject data);
    void DoOpenTreasureEvoluation();
    void DoChangeTechnologyBox();
    void DoOpenStore();
    /// <summary>
    /// A store item is named by both sid and id, as in DoBuyHellStoreItem and
    /// DoBuyDiamondStoreRequest.
    /// </summary>
    void DoBuyStoreItem(int sid, int id);
    /// <summary>
    /// from is 0 when a caller leaves it out, as in IHellStoreModel.DoRefreshHellStore.
    /// </summary>
    void DoRefreshStore(int from = 0);
}
