using System.Collections.Generic;

/// <summary>
/// Computed attributes and active unions of one hero of another player.
/// </summary>
public class CheckFormationHeroValue
{
    public int hero_id;
    public int hp;
    public int attack;
    public int physical_defend;
    public int magic_defend;
    public List<int> union_info;
}
