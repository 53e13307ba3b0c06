/// <summary>
/// What ModelManager keeps: a model that views observe by event name and that is destroyed when
/// the manager is disposed.
/// </summary>
public interface IModel
{
    void RemoveObserver(string type, NotificationObserver observer);

    void Destroy();
}
