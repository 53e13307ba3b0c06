/// <summary>
/// Record whose reward_ and icon_ arrays each start out with four null slots.
/// </summary>
public class XmlGodWish 
{
    public int id;
    public int quality;
    public int up_weight;
    public int cost;
    public int xuyuanling;
    public string[] reward_=new string[4];
    public string[] icon_=new string[4];

}
