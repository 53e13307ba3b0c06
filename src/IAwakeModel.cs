/// <summary>
/// What the awakening screens call on AwakeModel.
/// </summary>
public interface IAwakeModel
{
    /// <summary>
    /// Observers are registered by event name; a screen that adds one should remove it with the
    /// same type and observer.
    /// </summary>
    void AddObserver(string type, NotificationObserver observer);
    void RemoveObserver(string type, NotificationObserver observer);
    int HeroTid { get; set; }
    /// <summary>
    /// Each request takes its fields in an ASObject and returns void, so any result must reach the
    /// screen through an observer.
    /// </summary>
    void DoMeltingAwakenItemRequest(ASObject obj);
    void DoAddAwakenHeroRequest(ASObject obj);
    void DoDressAwakenItemRequest(ASObject obj);
    void DoHeroAwakenRequest(ASObject obj);
    void DoWashAwakenSkillRequest(ASObject obj);
    void DoReplaceAwakenSkillRequest(ASObject obj);
    void DoBuyDressAwakenItem(ASObject obj);
}
