/// <summary>
/// Fragment item record: display strings, type, quality and sell codes, a stack limit, and
/// need_part and compose integers.
/// </summary>
public class XmlItemFragment 
{

    public  int  id;
    public  string  name;
    public  string  info;
    public  string  head_icon;
    public  string  body_img;
    public  int  major_type;
    public  int  quality;
    public  int  sell_able;
    public  int  sell_type;
    public  int  sell_num;
    public  int  max_stack;
    public  int  need_part;
    public  int  compose;
}
