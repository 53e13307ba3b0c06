/// <summary>
/// reward_ starts as five null slots, so any slot that is never filled stays null.
/// </summary>
public class XmlAllTeamFight
{
    public int id;
    public string name;
    public string gift;
    public int quality;
    public string[] reward_ = new string[5];
}
