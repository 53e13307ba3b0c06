/// <summary>
/// Record with name and location strings, an integer mine_num and a red_rewars string.
/// </summary>
public class XmlRedBattle 
{
    public int id;
    public string name;
    public string location;
    public int mine_num;
    public string red_rewars;
}
