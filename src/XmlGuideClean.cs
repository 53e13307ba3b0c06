/// <summary>
/// Record keyed by a string id, with an integer type.
/// </summary>
public class XmlGuideClean 
{
    public string id;
    public int type;
}
