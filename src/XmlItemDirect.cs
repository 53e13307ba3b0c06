/// <summary>
/// Item record with display strings, type and sell codes, a required item and its count, use_box
/// and preview strings, a sort order and buy_shop.
/// </summary>
public class XmlItemDirect
{
    public int id;
    public string name;
    public string info;
    public string head_icon;
    public int major_type;
    public int minor_type;
    public int quality;
    public int sell_able;
    public int sell_type;
    public int sell_num;
    public int max_stack;
    public int award_gifts;
    public int need_item;
    public int need_item_num;
    public string use_box;
    public int list_sort;
    public string preview;
    public int buy_shop;
}
