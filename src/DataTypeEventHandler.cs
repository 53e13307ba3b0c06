/// <summary>
/// Callback with an event type string and two payloads.
/// </summary>
public delegate void DataTypeEventHandler(string type, object data, object extra);
