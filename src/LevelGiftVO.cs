/*
 * Holds flag and level with a list of ResourceValue award entries.
 */
using System.Collections.Generic;

public class LevelGiftVO
{
    public int flag;
    public List<ResourceValue> award;
    public int level;
}
