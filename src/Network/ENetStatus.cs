namespace Network
{
	/// <summary>
	/// State of the SocketClient connection.
	/// </summary>
	public enum ENetStatus
	{
		Uninitialized,
		Initialized,
		Connecting,
		Connected,
		ConnectFailed,
	}
}
