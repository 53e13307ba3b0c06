/// <summary>
/// Item record with type and quality codes, a base_attrl string, upgrade, exchange and quality-up
/// settings, and an integer suit; quality_cost stays a raw string.
/// </summary>
public class XmlZhenqi 
{
    public  int  id;
    public  string  name;
    public  string  head_icon;
    public  int  major_type;
    public  int  quality;
    public  int  qualifications;
    public  int  minor_type;
    public  string  minor_display;
    public  string  base_attrl;
    public  int  upgrade_able;
    public  int  level_limit;
    public  int  value_exp;
    public  int  levelup_id;
    public  int  exchange_able;
    public  int  exchange_cost;
    public  int  quality_up;
    public  int  quality_lv;
    public  string  quality_cost;
    public  int  suit;
}
