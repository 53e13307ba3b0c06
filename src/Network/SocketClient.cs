/*
 * Runs a framed socket protocol over WP.Plugins.SocketAdapter and turns its callbacks into
 * SocketProtocol records, which Update delivers to an ISocketListener. Start initializes the
 * adapter if needed and connects. Outgoing messages wait in mSendQueue and go out one at a time
 * through mSendBuffer, with OnSent releasing the next. Received bytes gather in mRecvBuffer and
 * are cut into packets by head marker and size. Each packet is decoded as AMF or as protobuf,
 * keyed by "Dest-Cmd" from RegisterProtocol, into mRecvQueue; the queues and buffers are touched
 * under mLocker.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class SocketClient
	{
		// 发送包头  (cb7b d055)
		private const int PACKAGE_HEAD = -2010112988;
	
		// 头的长度
		private const int HEAD_LENGTH = 8;

		// 发送缓冲区大小
		private const int MAX_SEND_BUFFER_SIZE = 50 * 1024;
	
		// 请求产生的结果缓冲区大小
		private const int MAX_RECV_BUFFER_SIZE = 400 * 1024;
		
		// 最大连接等待时间
		private const float MAX_CONNECT_WAIT_TIME = 30.0f;
	
		private WP.Plugins.SocketAdapter mSocket;
		private string mHost;
		private int mPort;
		private ENetStatus mStatus;
	
		private object mLocker;
		private float mConnectWaitTime;
	
		// 正在发送？
		private bool mIsSending;

		// 发送缓冲区.
		private ByteBuffer mSendBuffer;
	
		// 接收缓冲区.
		private ByteBuffer mRecvBuffer;
	
		// 发送队列
		private Queue<SocketProtocol> mSendQueue;
	
		// 接收队列
		private Queue<SocketProtocol> mRecvQueue;
	
		// Protobuf协议类型表.
		private Dictionary<string, System.Type> mProtocols;
	
		// 网络事件监听接口.
		private ISocketListener mListener;

		public SocketClient(ISocketListener listener)
		{
			mStatus = ENetStatus.Uninitialized;
			mLocker = new object();
			mListener = listener;
			mSendBuffer = new ByteBuffer(MAX_SEND_BUFFER_SIZE);
			mRecvBuffer = new ByteBuffer(MAX_RECV_BUFFER_SIZE);
			mSendQueue = new Queue<SocketProtocol>();
			mRecvQueue = new Queue<SocketProtocol>();
			mProtocols = new Dictionary<string, System.Type>();
		}
	
		// 初始化.
		private void Initialize()
		{
			mSocket = new WP.Plugins.SocketAdapter();
			mSocket.OnInitialized = OnInitialized;
			mSocket.OnInitializeFailed = OnInitializeFailed;
			mSocket.OnConnected = OnConnected;
			mSocket.OnConnectFailed = OnConnectFailed;
			mSocket.OnSent = OnSent;
			mSocket.OnSendFailed = OnSendFailed;
			mSocket.OnReceived = OnReceived;
			mSocket.OnReceiveFailed = OnReceiveFailed;
			mSocket.Initialize();
		}
	
		// 连线.
		private void Connect()
		{
			mConnectWaitTime = 0f;
			mStatus = ENetStatus.Connecting;
			mSocket.Connect(mHost, mPort);
		}
	
		// 传送讯息
		private void Send(SocketProtocol message)
		{
			// Marks the single send buffer busy until OnSent or OnSendFailed clears the flag, and
			// PushMessage will not start another send meanwhile.
			mIsSending = true;

			// 组包.
			// 包头.
			mSendBuffer.Write(PACKAGE_HEAD);
			// 包大小.
			mSendBuffer.Write(20 + message.Request.Length);
			// 协议顺序.
			mSendBuffer.Write(message.Sn);
			// 目标服务.
			mSendBuffer.Write(message.Dest);
			// 协议命令.
			mSendBuffer.Write(message.Cmd);
			// 发送时间.
			mSendBuffer.Write(message.Time);
			// 讯息内容.
			mSendBuffer.Write(message.Request);
	
			// The packet is head, size, Sn, Dest, Cmd, Time and body, sent from offset 0. The size
			// is 20 plus the body length, so the 8 bytes of head and size are not counted,
			// matching the receive side.
			mSocket.Send(mSendBuffer.Data, 0, mSendBuffer.Length);
		}
	
		// 处理讯息.
		private void PushReply(EReplyStatus reply, int status)
		{
			// Status replies reuse Sn to carry their error or status code, which Update passes on
			// to the listener.
			lock (mLocker)
			{
				SocketProtocol message = new SocketProtocol();
				message.Status = (int)reply;
				message.Sn = status;
				mRecvQueue.Enqueue(message);
			}
		}
	
		// 初始化成功.
		private void OnInitialized(object data)
		{
			mStatus = ENetStatus.Initialized;
		}
	
		// 初始化失败.
		private void OnInitializeFailed(object data)
		{
			mStatus = ENetStatus.Uninitialized;
			PushReply(EReplyStatus.InitializeFailed, (int)data);
		}
	
		// 连接成功.
		private void OnConnected(object data)
		{
			mStatus = ENetStatus.Connected;
			PushReply(EReplyStatus.Connected, 1);
			// Receiving starts only once connected, and PushMessage(null) flushes anything queued
			// before the connection came up.
			mSocket.Receive();
			PushMessage(null);
		}
	
		// 连接失败.
		private void OnConnectFailed(object data)
		{
			mStatus = ENetStatus.ConnectFailed;
			PushReply(EReplyStatus.ConnectFailed, (int)data);
		}
	
		// 发送成功.
		private void OnSent(object data)
		{
			lock (mLocker)
			{
				mIsSending = false;
				mSendBuffer.Clear();
		
				// 继续发送下一条讯息.
				if (mSendQueue.Count > 0)
				{
					// Chaining the next send from the completion callback keeps at most one packet
					// in mSendBuffer at a time.
					Send(mSendQueue.Dequeue());
				}
			}
		}
	
		// 发送失败
		private void OnSendFailed(object data)
		{
			lock (mLocker)
			{
				mIsSending = false;

				SocketProtocol message = new SocketProtocol();
				message.Status = (int)EReplyStatus.SendFailed;
				message.Sn = (int)data;
				mRecvQueue.Enqueue(message);
			}
		}

		// 接收成功
		private void OnReceived(object data)
		{
			WP.Plugins.SocketData header = data as WP.Plugins.SocketData;

			lock (mLocker)
			{
				// 写入缓冲区.
				if (mRecvBuffer.BytesRemaining < header.length)
				{
					mRecvBuffer.Compact();
				}
				// Position is saved and restored around the write, so parsing resumes at the first
				// unread byte, not after the data just appended.
				int position = mRecvBuffer.Position;
				mRecvBuffer.Write(header.buffer, header.length, mRecvBuffer.BytesAvailable);
				mRecvBuffer.Position = position;
	
				// 解析包.
				if (header.isHeader)
				{
					while (mRecvBuffer.BytesAvailable >= HEAD_LENGTH)
					{
						int head;
						// A value that is not PACKAGE_HEAD is passed over one int at a time until
						// the marker is found.
						mRecvBuffer.Read(out head);
						if (head != PACKAGE_HEAD)
							continue;
		
						int size;
						mRecvBuffer.Read(out size);
						// 包大小至少包含协议头(24字节), 且不超过接收缓冲区.
						if (size < 24 || size > MAX_RECV_BUFFER_SIZE - HEAD_LENGTH)
						{
							OnReceiveFailed(-2);
							continue;
						}
						// If the body has not fully arrived, the position backs up over head and
						// size so the next OnReceived re-reads them. For example, size 30 with
						// only 20 bytes available waits for more data.
						if (mRecvBuffer.BytesAvailable < size)
						{
							mRecvBuffer.Position = mRecvBuffer.Position - HEAD_LENGTH;
							break;
						}
		
						ParseData(mRecvBuffer, size);
					}
				}
				else
				{
					// Data not flagged as a header is parsed as one packet body of header.length
					// bytes, with no head check.
					ParseData(mRecvBuffer, header.length);
				}
			}
		}
	
		// 解析数据.
		private void ParseData(ByteBuffer buffer, int len)
		{
			try
			{
				SocketProtocol message = new SocketProtocol();
				message.Status = (int)EReplyStatus.Received;
	
				// 读取协议头.
				mRecvBuffer.Read(out message.Sn);   // 协议顺序.
				mRecvBuffer.Read(out message.Dest); // 目标服务.
				mRecvBuffer.Read(out message.Cmd);  // 协议命令.
				mRecvBuffer.Read(out message.Time); //发送时间.
				int format;                         // 编码格式.
				byte[] data;
				mRecvBuffer.Read(out format);
				// The payload is the size minus the 24 bytes of Sn, Dest, Cmd, Time and format
				// read above, so size 30 leaves 6 payload bytes.
				mRecvBuffer.Read(out data, len - 24);
	
				// 解压.
				if (format == (int)EEncodeFormat.AMFZip || format == (int)EEncodeFormat.ProtobufZip)
				{
					data = mSocket.Decompress(data);
				}
	
				// 解析.
				if (format == (int)EEncodeFormat.Amf || format == (int)EEncodeFormat.AMFZip)
				{
					message.Response = AMFCoder.Decode(data);
				}
				else
				{
					// Protobuf types are looked up by Dest and Cmd joined with '-', so Dest 5 and
					// Cmd 12 give "5-12". An unregistered pair yields a ReceiveFailed reply with
					// -3.
					string key = message.Dest + "-" + message.Cmd;
					if (!mProtocols.ContainsKey(key))
					{
						OnReceiveFailed(-3);
						return;
					}
					object result = ProtobufCoder.Decode(data, mProtocols[key]);
					ASObject obj = new ASObject();
					obj["data"] = result;
					message.Response = obj;
				}
				mRecvQueue.Enqueue(message);
			}
			catch
			{
				OnReceiveFailed(-2);
			}
		}
	
		// 接收失败
		private void OnReceiveFailed(object data)
		{
			lock (mLocker)
			{
				SocketProtocol message = new SocketProtocol();
				message.Status = (int)EReplyStatus.ReceiveFailed;
				message.Sn = (int)data;
				mRecvQueue.Enqueue(message);
			}
		}
	
		// 注册Protobuf协议类型.
		public void RegisterProtocol(string key, System.Type type)
		{
			// The first type registered for a key wins, and later duplicates and null types are
			// ignored.
			if (!mProtocols.ContainsKey(key) && type != null)
			{
				mProtocols.Add(key, type);
			}
		}
	
		// 启动.
		public void Start(string host, int port)
		{
			lock (mLocker)
			{
				// Calling Start again with the same host and port while connecting or connected
				// does nothing, while a different endpoint stops the current socket first.
				if (mStatus == ENetStatus.Connecting || mStatus == ENetStatus.Connected)
				{
					if (mHost == host && mPort == port)
					{
						return;
					}
					Stop();
				}
				mHost = host;
				mPort = port;
		
				if (mStatus == ENetStatus.Uninitialized)
				{
					Initialize();
				}
		
				if (mStatus == ENetStatus.Initialized)
				{
					Connect();
				}
			}
		}
	
		// 关闭.
		public void Stop()
		{
			if (mSocket != null)
			{
				mSocket.Disconnect(false);
				mSocket = null;
			}
			Clear();
			mStatus = ENetStatus.Uninitialized;
		}
	
		// 清除缓冲区.
		public void Clear()
		{
			lock (mLocker)
			{
				mSendBuffer.Clear();
				mSendQueue.Clear();
				mRecvBuffer.Clear();
				mRecvQueue.Clear();
			}
		}
		
		// 发送消息
		public void PushMessage(SocketProtocol message)
		{
			lock (mLocker)
			{
				if (message != null)
				{
					mSendQueue.Enqueue(message);
				}
		
				// A send starts only when none is in flight and the socket is connected; otherwise
				// the message waits for OnSent or OnConnected.
				if (!mIsSending && mSendQueue.Count > 0
		            && mStatus == ENetStatus.Connected)
				{
					Send(mSendQueue.Dequeue());
				}
			}
		}
	
		// Update.
		public void Update(float deltaTime)
		{
			lock (mLocker)
			{
				if (mStatus == ENetStatus.Connecting)
				{
					// Once waiting passes 30 seconds, the listener is told the connection failed
					// with -2.
					mConnectWaitTime += deltaTime;
		
					// 连线超时.
					if (mConnectWaitTime > MAX_CONNECT_WAIT_TIME)
					{
						mListener.OnLog("連線超時!!");
						mListener.OnConnectFailed(-2);
					}
				}

				// 处理结果.
				if (mRecvQueue.Count > 0)
				{
					// One queued reply is handled per call, so a burst of replies is spread over
					// several Update calls.
					SocketProtocol message = mRecvQueue.Dequeue();
					switch ((EReplyStatus)message.Status)
					{
					case EReplyStatus.InitializeFailed:
						mListener.OnLog("初始化失敗!!");
						mListener.OnConnectFailed(message.Sn);
						break;
			
					case EReplyStatus.Sent:
						mListener.OnSend(message);
						break;
			
					case EReplyStatus.SendFailed:
						mListener.OnLog("傳送失敗 error:" + message.Sn );
						mListener.OnDisconnected();
						break;
			
					case EReplyStatus.Received:
						mListener.OnReceive(message);
						break;
			
					case EReplyStatus.ReceiveFailed:
						mListener.OnLog("資料讀取失敗!! error:" + message.Sn );
						mListener.OnReceiveFailed(message.Sn);
						break;
			
					case EReplyStatus.Connected:
						mListener.OnLog("連線成功...");
						mListener.OnConnected();
						break;
			
					case EReplyStatus.ConnectFailed:
						mListener.OnLog("連線失敗!! error:" + message.Sn);
						mListener.OnConnectFailed(message.Sn);
						break;
			
					case EReplyStatus.Disconnected:
						mListener.OnLog("連線斷開!! error:" + message.Sn);
						mListener.OnDisconnected();
						break;
					}
				}
			}
		}
	}
}
