/// <summary>
/// Holds display strings, a fragment id and count, quality, level and open limits, and a
/// next_formation id; formation_type and formation_att stay raw strings.
/// </summary>
public class XmlFormation 
{
    public int id;
    public string name;
    public string head_icon;
    public string swing_type;
    public string body_img;
    public int fragment_id;
    public int fragment_nums;
    public string desc;
    public string re_desc;
    public int original_effect;
    public int quality;
    public int max_level;
    public int levelup_exp;
    public string formation_type;
    public string formation_att;
    public int open_limit;
    public int lv_limit;
    public int next_formation;
}
