/// <summary>
/// 物品进化随机表
/// </summary>
public class XmlItemEvolveRandom 
{
    public int id;
    public string info;
    public int info_color;
    /// <summary>
    /// evolve_exp is a string, matching the same field in XmlItemEvolve.
    /// </summary>
    public string evolve_exp;
}
