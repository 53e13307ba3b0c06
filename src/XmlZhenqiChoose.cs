/// <summary>
/// Pairs an integer quality with a zhenqi_cost string under an id.
/// </summary>
public class XmlZhenqiChoose  
{
    public  int  id;
    public  int  quality;
    public  string  zhenqi_cost;
}
