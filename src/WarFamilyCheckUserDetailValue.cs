/// <summary>
/// Response of the battle user score request: a result and one opponent's details.
/// </summary>
public class WarFamilyCheckUserDetailValue {
    public ActionResult actionResult;
    public HeroInfoValue heroInfo;
}
