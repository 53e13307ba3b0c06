/// <summary>
/// What the forge screens call on ForgeEquipModel.
/// </summary>
public interface IForgeEquipModel
{
    void AddObserver(string type, NotificationObserver observer);
    void RemoveObserver(string type, NotificationObserver observer);
    /// <summary>
    /// Lets a screen raise an event to the model's observers itself; data is null when left out.
    /// </summary>
    void NotifyAnObserver(string type, object data = null);
    ListCollection EquipsListCollection { get; }
    EquipValue SelectedEquip { get; }
    /// <summary>
    /// Both flags have setters, so screens can change them through the interface as well as read
    /// them.
    /// </summary>
    bool IsSelectedEquip { get; set; }
    bool IsCanLoop { get; set; }
    ForgeEquipBaseValue Data { get; }
    bool RedDiamondOpen { get; }
    /// <summary>
    /// Takes the equipment id etid as a plain int, as DoForgeEquip does.
    /// </summary>
    void DoInitialize(int etid);
    void DoForgeEquip(int etid, int type);
    void DoGetDiamondBattleInfoRequest();
}
