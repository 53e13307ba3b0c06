/// <summary>
/// Pairs an ActionResult and a FightingInfoVO with an action integer.
/// </summary>
public class FightingDayVO
{
    public ActionResult actionResult;
    public FightingInfoVO info;
    public int action;
}
