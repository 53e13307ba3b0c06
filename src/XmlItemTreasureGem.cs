/// <summary>
/// Gem record with type and quality, an add_attribute string, and up_id and maxup_id ids.
/// </summary>
public class XmlItemTreasureGem 
{
    public int id;
    public string name;
    public int major_type;
    public int type;
    public int quality;
    public string add_attribute;
    public int up_id;
    public string icon;
    public int maxup_id;
}
