/// <summary>
/// An id with its reward string, the same shape as the win-gift record.
/// </summary>
public class XmlAllTeamFightReward
{
    public int id;
    public string reward;
}
