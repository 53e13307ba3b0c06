/// <summary>
/// An id, a name, an integer hp and a gift string.
/// </summary>
public class XmlDragon
{
    public int id;
    public string name;
    public int hp;
    public string gift;
}
