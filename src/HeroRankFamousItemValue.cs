/// <summary>
/// Wraps a HallOfFameValue with a list index and a server name.
/// </summary>
public class HeroRankFamousItemValue
{
    public int index;

    public HallOfFameValue info;

    public string serverName;
}
