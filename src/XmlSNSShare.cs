/// <summary>
/// Share record with gameid, type and screen integers, plus text, URL and reward strings.
/// </summary>
public class XmlSNSShare 
{
    public int id;
    public int gameid;
    public int type;
    public string title;
    public int screen;
    public string image_url;
    public string click_url;
    public string push_desc;
    public string share_reward;
}
