/// <summary>
/// One row per lv with two parallel field groups, yingxiong_ and guairen_, each holding a cost,
/// buff, effect, reset and two detail fields.
/// </summary>
public class XmlAssociation
{
    public int lv;


    public string yingxiong_cost;
    public string guairen_cost;


    public string yingxiong_buff;
    public int yingxiong_effect;
    public string guairen_buff;
    public  int guairen_effect;


    public string yingxiong_reset;

    public string guairen_reset;
    public string yingxiong_detail_1;
    public string yingxiong_detail_2;
    public string guairen_detail_1;
    public string guairen_detail_2;
}
