/// <summary>
/// What the attribute game screen calls on its model (AttributeGameModel).
/// </summary>
public interface IAttributeGameModel
{
    void AddObserver(string type, NotificationObserver observer);
    void RemoveObserver(string type, NotificationObserver observer);
    void DoOpenAttributeViewRequest();
    void DoOpenBattleViewRequest(ASObject obj);
    void DoBattleActionRequest(ASObject obj);
    void DoGetTreasureAwardRequest(ASObject obj);
    void DoOpenAttributeNatureRequest(ASObject obj);
    void DoAddAttributeRequest(ASObject obj);
    void DoGetScoreAwardRequest(ASObject obj);
    void DoResetAttributeRequest();
}
