/// <summary>
/// Callback with one payload. Declared in the global namespace so that it wins over System.EventHandler in the files
/// that import System.
/// </summary>
public delegate void EventHandler(object data);
