/// <summary>
/// Item record holding display strings, type, quality and sell codes, base and grow stats, forge
/// limits, and smelt, evolve and refine fields.
/// </summary>
public class XmlItemArm 
{
    public int id;
    public string name;
    public string info;
    public string body_img;
    public string head_icon;
    public int major_type;
    public int minor_type;
    public int quality;
    public int qualifications;
    public int sell_able;
    public int sell_type;
    public int sell_num;
    public int max_stack;
    public int decompose_able;
    public int suit;
    /// <summary>
    /// base_hp is an int here, unlike the long base_hp in XmlHero.
    /// </summary>
    public int base_hp;
    public int base_attack;
    public int base_physical_defend;
    public int base_magic_defend;
    public int grow_hp;
    public int grow_attack;
    public int grow_physical_defend;
    public int grow_magic_defend;
    public int forge_able;
    /// <summary>
    /// The forge limits are strings, unlike the int base and grow stats, so this class does not
    /// parse their contents.
    /// </summary>
    public string forge_hp_limit;
    public string forge_atk_limit;
    public string forge_physical_defend_limit;
    public string forge_magic_defend_limit;
    public string forge_atklast_limit;
    public string forge_deflast_limit;
    public int strengthenfee_id;
    public int can_smelt;
    /// <summary>
    /// list_attribute3 and list_attribute4 are strings, while level_attribute below is an int.
    /// </summary>
    public string list_attribute3;
    public string list_attribute4;
    public int level_attribute;
    public string cost_attribute;
    public int evolve_id;
    public string evolve_title;
    public int drop_des;

    /// <summary>
    /// 洗练资源
    /// </summary>
    public string refine_cost;

    /// <summary>
    /// 洗练效果
    /// </summary>
    public string refine_effect;
}
