/// <summary>
/// Record with reach_target and reach_guys integers, plus reward and desc strings.
/// </summary>
public class XmlShare 
{
	public int id;
	public int reach_target ;
	public int reach_guys;
	public string reach_rewards;
	public string reach_desc;
}
