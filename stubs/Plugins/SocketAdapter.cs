// Replaces the native socket plug-in WP.Plugins.SocketAdapter with a TCP client over System.Net.Sockets.

using System;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Threading;

namespace WP.Plugins
{
	/// <summary>
	/// TCP connection that reports through callbacks taking one object. Connect, Send and the receive
	/// loop report from pool threads (the receiver must lock and queue); Initialize reports at once.
	/// Failure callbacks get an int error code.
	/// </summary>
	public class SocketAdapter
	{
		private const int RECEIVE_CHUNK_SIZE = 8 * 1024;

		public Action<object> OnInitialized;
		public Action<object> OnInitializeFailed;
		public Action<object> OnConnected;
		public Action<object> OnConnectFailed;
		public Action<object> OnSent;
		public Action<object> OnSendFailed;
		public Action<object> OnReceived;
		public Action<object> OnReceiveFailed;

		private Socket mSocket;
		private NetworkStream mStream;
		// Set by Disconnect: nothing is reported after it.
		private volatile bool mClosed;
		private long mReceivedBytes;

		/// <summary>The bytes handed to OnReceived so far (counted once it returns).</summary>
		public long ReceivedBytes
		{
			get { return Interlocked.Read(ref mReceivedBytes); }
		}

		public void Initialize()
		{
			OnInitialized(0);
		}

		public void Connect(string host, int port)
		{
			mSocket = new Socket(SocketType.Stream, ProtocolType.Tcp);
			mSocket.NoDelay = true;
			mSocket.ConnectAsync(host, port).ContinueWith(task =>
			{
				if (mClosed)
				{
					return;
				}
				if (task.IsFaulted)
				{
					OnConnectFailed(ErrorCode(task.Exception));
					return;
				}
				mStream = new NetworkStream(mSocket, true);
				OnConnected(0);
			});
		}

		public void Send(byte[] buffer, int offset, int count)
		{
			if (mStream == null)
			{
				OnSendFailed(-1);
				return;
			}
			mStream.WriteAsync(buffer, offset, count).ContinueWith(task =>
			{
				if (mClosed)
				{
					return;
				}
				if (task.IsFaulted)
				{
					OnSendFailed(ErrorCode(task.Exception));
				}
				else
				{
					OnSent(count);
				}
			});
		}

		// Starts receiving: every chunk that arrives is reported until the connection ends.
		public void Receive()
		{
			Thread thread = new Thread(ReceiveLoop);
			thread.IsBackground = true;
			thread.Start();
		}

		private void ReceiveLoop()
		{
			byte[] buffer = new byte[RECEIVE_CHUNK_SIZE];
			try
			{
				while (true)
				{
					int length = mStream.Read(buffer, 0, buffer.Length);
					if (mClosed)
					{
						return;
					}
					if (length <= 0)
					{
						// The server closed the connection.
						OnReceiveFailed(0);
						return;
					}
					SocketData data = new SocketData();
					data.buffer = buffer;
					data.length = length;
					data.isHeader = true;
					OnReceived(data);
					Interlocked.Add(ref mReceivedBytes, length);
				}
			}
			catch (Exception ex)
			{
				if (!mClosed)
				{
					OnReceiveFailed(ErrorCode(ex));
				}
			}
		}

		// zlib (RFC 1950) inflate.
		public byte[] Decompress(byte[] data)
		{
			using (MemoryStream output = new MemoryStream())
			{
				using (ZLibStream zip = new ZLibStream(new MemoryStream(data), CompressionMode.Decompress))
				{
					zip.CopyTo(output);
				}
				return output.ToArray();
			}
		}

		// Closes the connection; the socket is not reused, a new adapter is made for the next one.
		public void Disconnect(bool reuseSocket)
		{
			mClosed = true;
			if (mSocket != null)
			{
				mSocket.Close();
			}
		}

		private static int ErrorCode(Exception ex)
		{
			SocketException socketError = ex.GetBaseException() as SocketException;
			return socketError != null ? socketError.ErrorCode : -1;
		}
	}
}
