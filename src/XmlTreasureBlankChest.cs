/// <summary>
/// Record with Info, spend and gain strings; Info is capitalised here.
/// </summary>
public class XmlTreasureBlankChest 
{
    public  int id;
    public  string Info;
    public  string spend;
    public  string gain;
}
