namespace Network
{
	/// <summary>
	/// Kind of an entry of the SocketClient receive queue (SocketProtocol.Status).
	/// </summary>
	public enum EReplyStatus
	{
		InitializeFailed,
		Connected,
		ConnectFailed,
		Sent,
		SendFailed,
		Received,
		ReceiveFailed,
		Disconnected,
	}
}
