/// <summary>
/// Record pairing a name with an integer login_red value.
/// </summary>
public class XmlRedpoint 
{
    public int id;
    public string name;
    public int login_red;
}
