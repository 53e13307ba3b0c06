/// <summary>
/// Record holding an id, a name and a ghost_head_icon string.
/// </summary>
public class XmlGhost 
{
    public int id;
    public string name;
    public string ghost_head_icon;
}
