/// <summary>
/// Plain record for one dress item: image paths as strings, integer flags such as sell_able,
/// can_smelt, can_recast, if_canup and if_show, and integer base_ stats. The grow_ entries are
/// strings, so they need parsing before use. Only six stats have a grow_ field; base_physical,
/// base_strength and base_magic have none. The _changem and _changeg groups each hold a head icon
/// and a half-length image path.
/// </summary>
public class XmlDress
{
    public int id;
    public string name;
    public string info;
    public string body_img;//妆容形象
    public string head_icon;//头像路径
    public string head_icon_changem;//转换头像路径
    public string halflen_img_changem;//半身
    public string body_img_changem;//全身形象
    public string head_icon_changeg;//转换头像路径
    public string halflen_img_changeg;//半身
    public string body_img_change;//半身
    public int major_type;//RaceMinorDress17
    public int quality;//品质
    public int qualifications;
    public int sell_able;
    public int max_stack;//最大堆叠数
    public int decompose_able;
    public int base_hp;
    public int base_attack;
    public int base_physical_defend;
    public int base_magic_defend;
    public int base_physical;
    public int base_strength;
    public int base_magic;
    public int base_final_damage;
    public int base_final_immune;
    public string grow_hp;
    public string grow_attack;
    public string grow_physical_defend;
    public string grow_magic_defend;
    public string grow_final_damage;
    public string grow_final_immune;
    public int levelup_id;
    public int can_smelt;
    public int can_recast;
    public int gender;
    public string hero_idchangem;
    public string collect_give;//藏品
    public string gain;//获得途径
    public int time;
    public int if_canup;
    public string list_attribute3;
    public int level_attribute;
    public string cost_attribute;
    public int if_show;
}
