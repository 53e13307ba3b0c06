/// <summary>
/// Record whose info, source_id, spend and random fields are strings, while purple_spend is an int.
/// </summary>
public class XmlTreasureBlank
{
    public  int id;
    public  string info;
    public  string source_id;
    public  string spend;
    public  int purple_spend;
    public  string random;
    public  string base_random;
}
