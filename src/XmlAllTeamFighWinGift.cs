/// <summary>
/// An id with its reward string, with no behavior.
/// </summary>
public class XmlAllTeamFighWinGift
{
    public int id;
    public string reward;
}
