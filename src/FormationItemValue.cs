/// <summary>
/// Holds a HeroValue and hpos together with boolean flags: selected, empty and partner state, lock
/// flags paired with tactics, stone and collection flags, and four red-dot flags for level up,
/// equip, relive and friendship.
/// </summary>
public class FormationItemValue
{
    public HeroValue hero;
    public bool isSelected;
    public bool isEmpty;
    public bool isPartner;
    public bool isLock;
    public int lockLevel;
    public int hpos;
    public bool isTactics;
    public bool isLockTactics;
    public bool isStone;
    public bool isLockStone;
    public bool isCollection;
    public bool isLockCollection;
    public bool isLevelUpRedDot;
    public bool isEquipRedDot;
    public bool isReliveRedDot;
    public bool isFriendShipRedDot;
}
