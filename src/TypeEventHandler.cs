/// <summary>
/// Callback with an event type string and a payload, e.g. an item renderer's eventHandler or the platform SDK handler.
/// </summary>
public delegate void TypeEventHandler(string type, object data);
