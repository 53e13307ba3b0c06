/*
 * Holds a ResourceValue reward list with silver, hero_soul and floor.
 */
using System.Collections.Generic;

public class TowerMopupRewardData
{
    public List<ResourceValue> reward;
    public int silver;
    public int hero_soul;
    public int floor;
}
