/// <summary>
/// Record with an integer id, a reward string and an integer chenghao.
/// </summary>
public class XmlFightPaiweireward 
{
    public int id;
    public string reward;
    public int chenghao;
}
