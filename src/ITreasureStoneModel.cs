/// <summary>
/// What the treasure crystal screens call on TreasureStoneModel; CuilianZhi is the crystal shard count.
/// </summary>
public interface ITreasureStoneModel
{
    void AddObserver(string type, NotificationObserver observer);
    void RemoveObserver(string type, NotificationObserver observer);
    TreasureValue SelectedTreasure { get; }
    bool IsSelectedTreasure { get; set; }
    bool IsGambling { get; set; }
    int CuilianZhi { get; set; }
    ListCollection TreasureListCollection { get; }
    ListCollection GambleStoneList { get; }
    ListCollection TreasureStoneListCollection(int etid);
    void UpdateSelectedTreasure(TreasureValue treasure);
    void DoGambleInit();
    void DoTreasureInsert(ASObject obj);
    void DoStoneExchange(ASObject obj);
    void DoGambleStone(ASObject obj);
}
