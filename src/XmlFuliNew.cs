/// <summary>
/// Holds an id with the mission_title, mission_des and mission_target strings.
/// </summary>
public class XmlFuliNew 
{
    public int id;
    public string mission_title;
    public string mission_des;
    public string mission_target;
}
