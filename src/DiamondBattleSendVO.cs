/// <summary>
/// Diamond battle send reply (no field of it is read by the screens).
/// </summary>
public class DiamondBattleSendVO
{
}
