/// <summary>
/// lv is a fixed array of 150 integers, all zero until assigned.
/// </summary>
public class XmlBpBexp
{
    public int id;
    public string name;
    public int[] lv = new int[150];
}
