/// <summary>
/// Record with name, show and gift strings, plus huodongid and realid integers.
/// </summary>
public class XmlHuodongHeroShow 
{
    public int id;
    public string name;
    public int huodongid;
    public string show;
    public string gift;
    public int realid;
}
