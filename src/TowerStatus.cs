/// <summary>
/// TowerSpecialRewardData.status: 1 reached and not claimed, 2 claimed.
/// </summary>
public enum TowerStatus
{
    UNGOT = 1,
    GOT = 2,
}
