/// <summary>
/// Keyed by level rather than id, with three integer gift amounts.
/// </summary>
public class XmlLevelupGifts 
{
    public int level;
    public  int  energy_gift;
    public  int  endurance_gift;
    public  int  gold_gift;
}
