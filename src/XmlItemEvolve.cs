/// <summary>
/// 物品进化表
/// </summary>
public class XmlItemEvolve 
{
    public int id;
    /// <summary>
    /// Every field after id is a string, so readers must parse any numbers held in them.
    /// </summary>
    public string evolve_spend;
    public string evolve_exp;
    public string add_attribute;
    public string change_id;
    public string deal_dec;
    public string money_evolve;
    public string money;
}
