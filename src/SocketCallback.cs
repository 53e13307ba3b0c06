/// <summary>
/// Handler of a socket reply, registered per (dest, cmd) with SocketManager.RegisterCallback.
/// request is the ASObject that was sent with the same sn, or null when none is known.
/// </summary>
public delegate void SocketCallback(ASObject response, ASObject request);
