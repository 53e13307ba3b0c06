/// <summary>
/// 新手教学 teach.xml
/// </summary>
public class XmlTeach 
{

	/// <summary>
	/// Int 步骤ID
	/// </summary>
	public int id;

	public int teach_type;

	/// <summary>
	/// int 性别
	/// </summary>
	public int maleorfe;

	/// <summary>
	/// string 上阵
	/// </summary>
	public string card_join;

	/// <summary>
	/// string 上阵
	/// </summary>
	public string card_join_m;

	/// <summary>
	/// string 上阵
	/// </summary>
	public string card_join_fe;

	/// <summary>
	/// string 对话1_男声
	/// </summary>
	public string dialogue_m_mp3;

	/// <summary>
	/// string 对话1_女声
	/// </summary>
	public string dialogue_fe_mp3;

	/// <summary>
	/// string 对话1_男
	/// </summary>
	public string dialogue_m;

	/// <summary>
	/// string 对话1女
	/// </summary>
	public string dialogue_fe;

	/// <summary>
	/// string 对话1
	/// </summary>
	public string dialogue;

	/// <summary>
	/// string 战斗1_男
	/// </summary>
	public string fight_m;

	/// <summary>
	/// string 战斗2_女
	/// </summary>
	public string fight_fe;

	/// <summary>
	/// string 场景
	/// </summary>
	public string sence_set;

	/// <summary>
	/// int 震动
	/// </summary>
	public int shake;

	/// <summary>
	/// int 昏暗
	/// </summary>
	public int dark;
}
