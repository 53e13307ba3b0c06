/// <summary>
/// hero.xml侠客配置表xml格式
/// </summary>
public class XmlHero 
{

	
	/// <summary>
	/// int型 侠客ID
	/// </summary>
	public int id;
	
	/// <summary>
	/// string型 名称
	/// </summary>
	public string name;


    /// <summary>
    /// string 侠客简介
    /// </summary>
    public string info;
	
	/// <summary>
	/// string 侠客头像
	/// </summary>
	public string head_icon;
	
	/// <summary>
	/// string 侠客大立绘
	/// </summary>
	public string body_img;
	
	/// <summary>
	/// int型 职业类型
	/// </summary>
	public int major_type;
	
	/// <summary>
	/// int型 性别
	/// </summary>
	public int gender;
	
	/// <summary>
	/// int型 种族
	/// </summary>
	public int race;
	
	/// <summary>
	/// int型 品质
	/// </summary>
	public int quality;
	
	/// <summary>
	/// int型 资质
	/// </summary>
	public int qualifications;
	
	/// <summary>
	/// int型 体质
	/// </summary>
	public int physical;
	
	/// <summary>
	/// int型 力量
	/// </summary>
	public int strength;
	
	/// <summary>
	/// int型 魔法
	/// </summary>
	public int magic;
	
	/// <summary>
	/// int型 基础攻击力
	/// </summary>
	public int base_attack;
	
	/// <summary>
	/// long型 基础生命
	/// </summary>
	public long base_hp;
	
	/// <summary>
	/// int型 基础物防
	/// </summary>
	public int base_physical_defend;
	
	/// <summary>
	/// int型 基础法防
	/// </summary>
	public int base_magic_defend;
	
	/// <summary>
	/// int型 每级成长攻击
	/// </summary>
	public int grow_attack;
	
	/// <summary>
	/// int型 每级成长生命
	/// </summary>
	public int grow_hp;
	
	/// <summary>
	/// int型 每级成长物防
	/// </summary>
	public int grow_physical_defend;
	
	/// <summary>
	/// int型 每级成长法防
	/// </summary>
	public int grow_magic_defend;
	
	/// <summary>
	/// int型 普通技能ID
	/// </summary>
	public int normalskill_id;
	
	/// <summary>
	/// int型 怒技Id
	/// </summary>
	public int rageskill_id;
	
	/// <summary>
	/// string型 携带羁绊ID组
	/// </summary>
	public string union_id_group;
	
	/// <summary>
	/// string型 觉醒ID
	/// </summary>
	public string awakeskill_id_group;
	
	/// <summary>
	/// int型 是否可出售
	/// </summary>
	public int sell_able;
	
	/// <summary>
	/// int型 出售类型
	/// </summary>
	public int sell_type;
	
	/// <summary>
	/// string 出售价格
	/// </summary>
	public string sell_num;
	
	/// <summary>
	/// int型 是否可以分解
	/// </summary>
	public int decompose_able;
	
	/// <summary>
	/// int型 分解经验
	/// </summary>
	public int value_exp;
	
	/// <summary>
	/// int型 升级经验
	/// </summary>
	public int level_exp;
	
	/// <summary>
	/// int型 觉醒消耗
	/// </summary>
	public int awake_consume;
	
	/// <summary>
	/// int型 可血统进化为Id
	/// </summary>
	public int change_hero_id;
	
	/// <summary>
	/// int 进化可获得属性
	/// </summary>
	public int improvement;
	
	/// <summary>
	/// int型 收服后是否可显示卡牌
	/// </summary>
	public int show_cardbox;
	
	/// <summary>
	/// int型 是否在酒馆可以出现
	/// </summary>
	public int go_out;
	
	/// <summary>
	/// string型 列表属性ID
	/// </summary>
	public string list_attribute;
	
	/// <summary>
	/// int型 是否是神兽
	/// </summary>
	public int if_god;
	
	/// <summary>
	/// string型 携带羁绊Id
	/// </summary>
	public string new_union;
	
	/// <summary>
	/// int型 觉醒线需要多少个
	/// </summary>
	public int awaken_line;

	/// <summary>
	/// string 觉醒时的光效线
	/// </summary>
	public string awaken_eff;
	
	/// <summary>
	/// int型 掉落来源描述ID
	/// </summary>
	public int drop_des;
	
	/// <summary>
	/// string型 语音
	/// </summary>
	public string classic_voice;
    
    /// <summary>
    /// 技能语音
    /// </summary>
    public string skill_voice;
	
	/// <summary>
	/// 碎片ID 对应碎片配置表
	/// </summary>
	public int piece_id;
	
	/// <summary>
	/// 碎片合成数 需要该数量的碎片可合成
	/// </summary>
	public int compose_num;

    /// <summary>
    /// 半身图
    /// </summary>
    public string halflen_img;
}
