/// <summary>
/// Holds moduleName, icon strings, activityName, select, status, id and remainingTime for one
/// button.
/// </summary>
public class MoreActivityBtnValue
{
    public string moduleName;
    public string activityIcon;
    public string activityDisableIcon;
    public string activityName;
    public int select;
    public int status;
    public int id;
    public int remainingTime;
}
