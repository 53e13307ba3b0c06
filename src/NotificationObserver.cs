/// <summary>
/// Observer of a model event; receives the payload the model sent with it.
/// </summary>
public delegate void NotificationObserver(object data);
