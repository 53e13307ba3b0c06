/// <summary>
/// Mining state of the diamond battle: seconds left and the offline flag.
/// </summary>
public class DiamondBattleMineVal
{
    public int time;
    public int outLine;
}
