/// <summary>
/// n_target_a.xml目标达成表
/// </summary>

public class XmlTarget
{
    /// <summary>
    /// Ac_id_a
    /// </summary>
    public int ac_id_a;

    /// <summary>
    /// ac_id
    /// </summary>
    public int ac_id;

    /// <summary>
    /// reach_target
    /// </summary>
    public int reach_target;

    /// <summary>
    /// reach_times
    /// </summary>
    public int reach_times;

    public string reach_ac_rewards;
    
    public string desc;

    public int reach_true;
}
/// <summary>
/// Same columns as XmlTarget, kept as a separate type for its own table.
/// </summary>
public class XmlTarget_a : XmlTarget
{
}
