/// <summary>
/// Data for one achievement milestone row, parsed by the achievement renderers.
/// </summary>
public class CollectAchievementItemValue
{
    public int activityNum;
    public string couple_group;
    public bool isLast;
    public string nextCouple_group;
}
