namespace Network
{
	/// <summary>
	/// Receives the network events of a SocketClient, always from SocketClient.Update (main thread).
	/// </summary>
	public interface ISocketListener
	{
		void OnConnected();

		void OnDisconnected();

		void OnConnectFailed(int error);

		void OnReceiveFailed(int error);

		void OnSend(SocketProtocol message);

		void OnReceive(SocketProtocol message);

		void OnLog(string msg);
	}
}
