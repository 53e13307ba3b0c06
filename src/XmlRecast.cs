/// <summary>
/// Recast row with recast_standard and output strings, plus three integer settings.
/// </summary>
public class XmlRecast 
{
    public int id;
    public string recast_standard;
    public string output;
    public int returnself;
    public int costgold;
    public int loaddata;
}
