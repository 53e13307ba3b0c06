/// <summary>
/// Record with info, battle_reward and zuhui strings under an integer id.
/// </summary>
public class XmlGvGBattle 
{
    public int id;
    public string info;
    public string battle_reward;
    public string zuhui;
}
