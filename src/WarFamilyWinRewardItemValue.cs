/// <summary>
/// One win-reward row: the table entry, a status of 0 locked, 1 claimable or 2 claimed, and the
/// current win count.
/// </summary>
public class WarFamilyWinRewardItemValue {
    public XmlAllTeamFighWinGift info;
    public int status;
    public int winNum;
}
