/// <summary>
/// Push settings: rule and timing integers, plus push_time and push_desc strings.
/// </summary>
public class XmlNotification 
{
    public int id;
    public int push_rule;
    public int push_until_time;
    public int push_everyday;
    public string push_time;
    public string push_desc;
}
