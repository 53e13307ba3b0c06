/// <summary>
/// Pairs a heroid with a num count.
/// </summary>
public class LimitRewardValue
{
    public int heroid;
    public int num;
}
