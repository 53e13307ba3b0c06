/// <summary>
/// Four parallel arrays of twelve slots each; string slots stay null and int slots stay zero until
/// they are filled.
/// </summary>
public class XmlAwakeLevelUp
{
    public int id;
    public string name;//名字
    public int[] level_limit_lv = new int[12];
    public string[] spend_resouce_lv = new string[12];
    public string[] spend_oneself_lv = new string[12];
    public int[] change_charter_lv = new int[12];
}
