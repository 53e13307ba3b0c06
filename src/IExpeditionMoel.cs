/// <summary>
/// What the expedition screen calls on ExpeditionModel.
/// </summary>
public interface IExpeditionMoel
{
    void AddObserver(string type, NotificationObserver observer);
    void RemoveObserver(string type, NotificationObserver observer);
    ExpeditionValue Data { get; }
    void DoInitialize();
    void DoFight(int floor);
    void DoGetReward(int floor);
    void DoBuyTimes();
    void DoResetFight();
}
