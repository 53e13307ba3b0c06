/// <summary>
///     宝箱展示表
/// </summary>
public class XmlShowBaoxiang 
{

    /// <summary>
	/// 宝箱id
	/// </summary>
	public int id;
	
    /// <summary>
	/// 宝箱名字
	/// </summary>
	public string name;
	
	/// <summary>
	/// 奖励展示
	/// </summary>
	public string show;
}
