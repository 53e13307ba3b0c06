/// <summary>
/// TowerSpecialRewardData.status: 1 reached and not claimed, -1 claimed (the value LockDemonTowerModel gives the floors
/// the server lists as claimed, and the one SpecialRewardItemRenderer shows as claimed).
/// </summary>
public enum TowerStatus
{
    UNGOT = 1,
    GOT = -1,
}
