/// <summary>
/// Plain fields only, with no behavior; payValue is text, not a number.
/// </summary>
public class RechargePromptValue
{
	public string type;
	public string msg;
	public int userId;
	public int ret;
	public string payValue;
}
