/// <summary>
/// Two sides, ak and df, each with server, account, nickname, hero id, order and power, plus
/// battleKey and winSide.
/// </summary>
public class ArenaTopReportItemValue
{
    public string akServerid;
    public string akAccountid;
    public string akNickname;
    public int akHeroid;
    public int akOrder;
    public int akPower;

    public string dfServerid;
    public string dfAccountid;
    public string dfNickname;
    public int dfHeroid;
    public int dfOrder;
    public int dfPower;

    public string battleKey;
    public int winSide;
}
