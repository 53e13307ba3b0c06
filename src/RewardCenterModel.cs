/// <summary>
/// Reward centre state: invalidate is set by the server's "award_center" notice so the list is
/// fetched again when the centre opens.
/// </summary>
public class RewardCenterModel : Model
{
    public bool invalidate;
}
