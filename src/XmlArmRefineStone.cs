/// <summary>
/// Plain record: id, name, an exp amount and a photo path string.
/// </summary>
public class XmlArmRefineStone
{
    public int id;
    public string stone_name;
    public int exp;
    public string photo;
}
