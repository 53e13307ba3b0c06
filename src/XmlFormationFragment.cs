/// <summary>
/// Fragment record in which formation_id is a string, not an int, and is never parsed here.
/// </summary>
public class XmlFormationFragment 
{
    public int id;
    public string name;
    public int major_type;
    public int quality;
    public int formation_exp;
    public string formation_id;
    public string fargment_dec;
    public string fargment_pic;
}
