/// <summary>
/// Plain record; get_gift is text, while the gold amounts and point are integers.
/// </summary>
public class VipInfoValue
{
    public string get_gift;
    public int need_gold_max;
    public int vip_lv;
    public int need_gold;
    public int point;
}
