/// <summary>
/// LV holds 201 string slots, indexed 0 through 200, that are null until filled.
/// </summary>
public class XmlDressLevel
{
    public int id;
    public string[] LV = new string[201];
}
