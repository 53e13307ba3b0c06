/// <summary>
/// One blessing of the altar list: aid is the XmlAttributegameAltar id, finish 1 once taken.
/// </summary>
public class AttributeNatureInfoVO
{
    public int id;
    public int aid;
    public int money;
    public int finish;
}
