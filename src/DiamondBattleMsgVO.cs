/// <summary>
/// Diamond battle mining info reply (no field of it is read by the screens).
/// </summary>
public class DiamondBattleMsgVO
{
}
