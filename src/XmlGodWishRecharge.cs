/// <summary>
/// Record with name, recharge_id and reward, all strings, under an integer id.
/// </summary>
public class XmlGodWishRecharge 
{
    public int id;
    public string name;
    public string recharge_id;
    public string reward;
}
