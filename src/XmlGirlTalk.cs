/// <summary>
/// Pairs a girl_dialogue string with an integer girl_weight under an id.
/// </summary>
public class XmlGirlTalk 
{
    public int id;
    public string girl_dialogue;
    public int girl_weight;
}
