/// <summary>
/// Record with reach and level integers, plus level_id and level_point strings.
/// </summary>
public class XmlMaster 
{
    public int id;
    public int reach_target;
    public int reach_level;
    public int level_level;
    public string level_id;
    public string level_point;

}
