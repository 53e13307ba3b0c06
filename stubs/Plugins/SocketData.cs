// Replaces the native plug-in WP.Plugins (class SocketData): one chunk of received bytes.

namespace WP.Plugins
{
	/// <summary>
	/// What SocketAdapter.OnReceived hands over: buffer[0 .. length). isHeader true means the bytes
	/// are the raw stream, packet headers included, so the receiver splits the frames itself
	/// (this adapter always delivers that way).
	/// </summary>
	public class SocketData
	{
		public byte[] buffer;
		public int length;
		public bool isHeader;
	}
}
