/// <summary>
/// Plain record holding an integer id and a reward string, nothing more.
/// </summary>
public class XmlFightJifenreward 
{
    public int id;
    public string reward;
}
