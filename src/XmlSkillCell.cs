/// <summary>
/// SkillCell.xml技能基础表 xml格式
/// </summary>
public class XmlSkillCell {

	/// <summary>
	/// ID
	/// </summary>
	public int id;

    /// <summary>
    /// 动作ID
    /// </summary>
    public string action_id;

    /// <summary>
    ///  技能激活光效ID
    /// </summary>
    public string use_effect_id;

    /// <summary>
    ///  弹道光效ID
    /// </summary>
    public string trajectory_effect_id;

    /// <summary>
    ///  击中光效ID
    /// </summary>
    public string hit_effect_id;

    /// <summary>
    ///  受击光效ID 
    /// </summary>
    public string injur_id;

    /// <summary>
    /// 伤害类型
    /// </summary>
    public string damage_type;

	
	/// <summary>
	/// string型 数值变化类型|数值变化时间
	/// </summary>
	public string damage_time;
	
	/// <summary>
	/// string型 切换场景|场景ID|动作ID|相机绑定资源ID
	/// </summary>
	public string scene_change;
	
	/// <summary>
	/// string型 Buff光效ID|Buff光效时间|Buff光效挂点|Buff图标ID|Buff事件效果ID
	/// </summary>
	public string buf_effect;
}
