/// <summary>
/// Holds id, level, activate, need_num, buff, type, sliver and redDot fields.
/// </summary>
public class CollectInfoVO
{
    public int id;
    public int level;
    public int activate;
    public int need_num;
    public string buff;
    public string type;
    public int sliver;
    public int redDot;
}
