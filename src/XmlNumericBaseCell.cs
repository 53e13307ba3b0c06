/// <summary>
/// Display strings with a float num_type and an integer xishu.
/// </summary>
public class XmlNumericBaseCell 
{
    public int id;
    public string display;
    public float num_type;
    public string display_st;
    public int xishu;
}
