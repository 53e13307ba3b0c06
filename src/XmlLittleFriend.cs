/// <summary>
/// 小伙伴表 one：小伙伴解锁配置
/// </summary>
public class XmlLittleFriend 
{

	/// <summary>
	/// int ID
	/// </summary>
	public int id;

	/// <summary>
	/// int 类型 0：VIP；1：金币
	/// </summary>
	public int type;

	/// <summary>
	/// int vip等级要求
	/// </summary>
	public int vip;

	/// <summary>
	/// int 自己是否可购买 1可以购买 0不可以购买
	/// </summary>
	public int buyOrnot;

	/// <summary>
	/// string 对应类型的价格
	/// </summary>
	public string spend;

}
