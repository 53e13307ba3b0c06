/// <summary>
/// Record with Info, spend, random and fail_gain strings under an id.
/// </summary>
public class XmlTreasureEvolved 
{
    public  int id;
    public  string Info;
    public  string spend;
    public  string random;
    public  string fail_gain;
}
