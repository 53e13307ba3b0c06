/// <summary>
/// Record with info text, an integer reward_type and a rank_reward string.
/// </summary>
public class XmlGvGPerson 
{
    public int id;
    public string info;
    public int reward_type;
    public string rank_reward;
}
