/// <summary>
/// Socket cmds under ModuleType.Activity (dest 24); chosen so that no dest,cmd pair written as numbers elsewhere is reused.
/// </summary>
public enum ActivityAction
{
    AccPayList = 43,
    AccPayReward = 44,
    AccPayGiftList = 45,
    AccPayGiftReward = 46,
    ActiveNum = 50,
}
