using System.Collections.Generic;

/// <summary>
/// Result of an attribute game fight: the report key to replay and the rewards of a win.
/// </summary>
public class AttributeGameBattleVO
{
    public int win_flag;
    public string battle_key;
    public List<ResourceValue> reward_info;
}
