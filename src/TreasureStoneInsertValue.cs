/// <summary>
/// Slot state for an insert socket: lock flag, position, gem, stone and unlock level.
/// </summary>
public class TreasureStoneInsertValue
{
    public bool isLock;
    public bool isShow;
    public int pos;
    public int gem_id;
    public TreasureStoneValue treasureStone;
    //开放等级
    public int openLevel;
}
