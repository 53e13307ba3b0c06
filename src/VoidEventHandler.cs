/// <summary>
/// Callback without arguments: timer handlers and delayed calls of UpdateManager, among others.
/// </summary>
public delegate void VoidEventHandler();
