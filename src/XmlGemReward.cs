/// <summary>
/// Record whose num array is created with four null slots, indexes 0 to 3.
/// </summary>
public class XmlGemReward
{
	public  int id;
	public  string name;
	public  string info;
	public  string icon;
	public  string[] num=new string[4];
	
}
