/// <summary>
/// Plain record; the reward fields and reward_qua are strings, and the upgrade fields are integers.
/// </summary>
public class XmlCollectStar
{
    public int id;
    public string casename;
    public int star_need;
    public int upgrad_can;
    public string reward1;
    public string reward2;
    public int upgrad_type;
    public int upgrad_price;
    public string reward_qua;
}
