/// <summary>
/// one:单冲商品
/// </summary>
public class XmlOneCharge
{
	/// <summary>
	/// string 包名
	/// </summary>
	public string id;
	
	/// <summary>
	/// string  显示文字
	/// </summary>
	public string text;
}
