/// <summary>
/// What the cup play screen calls on CupPlayModel.
/// </summary>
public interface ICupPlayModel
{
    void AddObserver(string type, NotificationObserver observer);
    void RemoveObserver(string type, NotificationObserver observer);
    void DoOpenCupInfoRequest();
    void DoGetCupRewardRequest();
}
