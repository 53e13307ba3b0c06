/// <summary>
/// 小伙伴加属性表
/// </summary>
public class XmlLittleFriendAdd 
{

	/// <summary>
	/// int 小伙伴规则ID
	/// </summary>
	public int id ;

	/// <summary>
	/// string 小伙伴名称
	/// </summary>
	public string info;

    public int qualifications;

	public string advanced;

	public string strengthen;

	public string awaken_lv;

}
