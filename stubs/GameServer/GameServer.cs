// Stands in for the game's servers: the game server behind Network/SocketClient.cs, the web API and server list
// (HTTP, reached as the game's http_proxy) and the data bundle download. It computes nothing of the game: every
// answer comes from the replies file, a JSON object (// comments allowed) keyed as follows.
//   "dest-cmd"  (e.g. "99-1"): the reply to that socket request, an object, or a list of them given in turn, the last
//               repeating. Objects become ASObject, arrays object[], whole numbers Int32, other numbers double.
//               A reply may hold "_pushes": [{"dest": d, "cmd": c, "body": {...}}], sent (sn 0) right after it.
//               A reply with "_protobuf": "<game type>" (e.g. "BattleFightValue") is sent protobuf-encoded, as the
//               server sends the commands the game registers a type for: its "data" mapped onto that type by field name.
//               A request with no key is logged and not answered.
//   "/path"     (e.g. "/channel.xml", "/getGameVersion.php"): the text served for a URL path ending with it (the
//               longest such key wins), or a list of texts in turn. "{socketPort}" and "{httpPort}" in the text
//               become the ports. Any path ending in "zip.ab" gets the data folder packed as a zip archive.
// Everything listens on loopback only. Each request is logged as one line, "dest-cmd <body as JSON>" or
// "METHOD /path <body>", to standard output and to Requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using Network;

public class GameServer
{
	private const int PACKAGE_HEAD = -2010112988;

	private static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	private readonly JsonElement mReplies;
	private readonly Dictionary<string, int> mNext = new Dictionary<string, int>();
	private readonly string mDataFolder;
	private readonly TcpListener mSocketListener;
	private readonly TcpListener mHttpListener;
	private readonly List<TcpClient> mClients = new List<TcpClient>();
	private readonly List<string> mRequests = new List<string>();
	private volatile int mHandledSn;
	private long mSentBytes;

	public GameServer(string replies, string dataFolder, int socketPort = 0, int httpPort = 0)
	{
		JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		mReplies = JsonDocument.Parse(replies, options).RootElement;
		mDataFolder = dataFolder;
		mSocketListener = new TcpListener(IPAddress.Loopback, socketPort);
		mHttpListener = new TcpListener(IPAddress.Loopback, httpPort);
	}

	public int SocketPort
	{
		get { return ((IPEndPoint)mSocketListener.LocalEndpoint).Port; }
	}

	public int HttpPort
	{
		get { return ((IPEndPoint)mHttpListener.LocalEndpoint).Port; }
	}

	// The sn of the last socket request of the current connection that is answered (or has no reply listed).
	public int HandledSn
	{
		get { return mHandledSn; }
	}

	// The bytes of the reply frames written on the current connection.
	public long SentBytes
	{
		get { return Interlocked.Read(ref mSentBytes); }
	}

	// The requests received so far, one line each, in order.
	public string[] Requests
	{
		get { lock (mRequests) { return mRequests.ToArray(); } }
	}

	public void Start()
	{
		mSocketListener.Start();
		mHttpListener.Start();
		Accept(mSocketListener, ServeSocket);
		Accept(mHttpListener, ServeHttp);
	}

	public void Stop()
	{
		mSocketListener.Stop();
		mHttpListener.Stop();
		lock (mClients)
		{
			foreach (TcpClient client in mClients)
			{
				client.Close();
			}
			mClients.Clear();
		}
	}

	private void Accept(TcpListener listener, Action<NetworkStream> serve)
	{
		Thread thread = new Thread(() =>
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					lock (mClients) { mClients.Add(client); }
					new Thread(() =>
					{
						try { serve(client.GetStream()); }
						catch (IOException) { }
						catch (ObjectDisposedException) { }
						finally
						{
							lock (mClients) { mClients.Remove(client); }
							client.Close();
						}
					}) { IsBackground = true }.Start();
				}
			}
			catch (SocketException) { } // stopped
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }
		});
		thread.IsBackground = true;
		thread.Start();
	}

	// One connection of the game's socket: request frames in, reply frames out.
	private void ServeSocket(NetworkStream stream)
	{
		mHandledSn = 0;
		Interlocked.Exchange(ref mSentBytes, 0);
		while (true)
		{
			ByteBuffer head = Read(stream, 8);
			int mark, size, sn, dest, cmd;
			long time;
			byte[] data;
			head.Read(out mark);
			head.Read(out size);
			ByteBuffer frame = Read(stream, size);
			frame.Read(out sn);
			frame.Read(out dest);
			frame.Read(out cmd);
			frame.Read(out time);
			frame.Read(out data, size - 20);

			string key = dest + "-" + cmd;
			Log(key + " " + JsonSerializer.Serialize(data.Length > 0 ? AMFCoder.Decode(data) : null, JSON_OPTIONS));
			JsonElement reply;
			if (!NextReply(key, out reply))
			{
				mHandledSn = sn;
				continue;
			}
			ASObject body = (ASObject)ToValue(reply);
			object pushes, protobuf;
			body.Remove("_pushes", out pushes);
			if (body.Remove("_protobuf", out protobuf))
			{
				WriteFrame(stream, sn, dest, cmd, time, ToProtobuf((string)protobuf, reply.GetProperty("data")), EEncodeFormat.Protobuf);
			}
			else
			{
				WriteFrame(stream, sn, dest, cmd, time, AMFCoder.Encode(body), EEncodeFormat.Amf);
			}
			foreach (ASObject push in (object[])pushes ?? new object[0])
			{
				WriteFrame(stream, 0, (int)push["dest"], (int)push["cmd"], 0, AMFCoder.Encode(push["body"]), EEncodeFormat.Amf);
			}
			mHandledSn = sn;
		}
	}

	// One HTTP/1.1 request (absolute URI, as sent to a proxy, or a plain path), answered and closed.
	private void ServeHttp(NetworkStream stream)
	{
		StringBuilder header = new StringBuilder();
		while (!header.ToString().EndsWith("\r\n\r\n"))
		{
			int b = stream.ReadByte();
			if (b < 0)
			{
				return;
			}
			header.Append((char)b);
		}
		string[] lines = header.ToString().Split("\r\n");
		string[] request = lines[0].Split(' ');
		int length = 0;
		foreach (string line in lines)
		{
			if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
			{
				length = int.Parse(line.Substring(15).Trim());
			}
		}
		byte[] content = new byte[length];
		stream.ReadExactly(content);
		Uri uri;
		string path = Uri.TryCreate(request[1], UriKind.Absolute, out uri) ? uri.AbsolutePath : request[1].Split('?')[0];
		Log((request[0] + " " + path + " " + Encoding.UTF8.GetString(content)).TrimEnd());

		int status = 200;
		byte[] body;
		JsonElement reply;
		if (path.EndsWith("zip.ab"))
		{
			MemoryStream zip = new MemoryStream();
			ZipFile.CreateFromDirectory(mDataFolder, zip);
			body = zip.ToArray();
		}
		else if (NextReply(HttpKey(path), out reply))
		{
			string text = reply.GetString().Replace("{socketPort}", SocketPort.ToString()).Replace("{httpPort}", HttpPort.ToString());
			body = Encoding.UTF8.GetBytes(text);
		}
		else
		{
			status = 404;
			body = new byte[0];
		}
		string response = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Length: " + body.Length
			+ "\r\nContent-Type: " + (path.EndsWith("zip.ab") ? "application/octet-stream" : "text/plain; charset=utf-8")
			+ "\r\nConnection: close\r\n\r\n";
		stream.Write(Encoding.ASCII.GetBytes(response));
		stream.Write(body);
	}

	// The longest "/..." key the path ends with.
	private string HttpKey(string path)
	{
		string found = null;
		foreach (JsonProperty property in mReplies.EnumerateObject())
		{
			if (property.Name.StartsWith("/") && path.EndsWith(property.Name) && (found == null || property.Name.Length > found.Length))
			{
				found = property.Name;
			}
		}
		return found;
	}

	// The next reply listed for the key: a list gives its entries in turn, the last one repeating.
	private bool NextReply(string key, out JsonElement reply)
	{
		reply = default(JsonElement);
		if (key == null || !mReplies.TryGetProperty(key, out reply))
		{
			return false;
		}
		if (reply.ValueKind == JsonValueKind.Array)
		{
			lock (mNext)
			{
				int index;
				mNext.TryGetValue(key, out index);
				if (reply.GetArrayLength() == 0)
				{
					return false;
				}
				mNext[key] = Math.Min(index + 1, reply.GetArrayLength() - 1);
				reply = reply[index];
			}
		}
		return true;
	}

	private void Log(string line)
	{
		lock (mRequests)
		{
			mRequests.Add(line);
		}
		Console.WriteLine(line);
	}

	private static ByteBuffer Read(NetworkStream stream, int count)
	{
		byte[] bytes = new byte[count];
		stream.ReadExactly(bytes);
		ByteBuffer buffer = new ByteBuffer(count);
		buffer.Write(bytes);
		buffer.Position = 0;
		return buffer;
	}

	// A reply the game registered a protobuf type for (e.g. every fight, BattleFightValue): its "data" mapped onto the
	// game type named by "_protobuf", field by field, and protobuf-encoded as the game server sends it.
	private static byte[] ToProtobuf(string typeName, JsonElement data)
	{
		Type type = typeof(ASObject).Assembly.GetType(typeName, true);
		MemoryStream stream = new MemoryStream();
		ProtoBuf.Serializer.NonGeneric.Serialize(stream, data.Deserialize(type, new JsonSerializerOptions { IncludeFields = true }));
		return stream.ToArray();
	}

	// The frame SocketClient parses: head, size, sn, dest, cmd, time, format, data (AMF3 or protobuf).
	private void WriteFrame(NetworkStream stream, int sn, int dest, int cmd, long time, byte[] data, EEncodeFormat format)
	{
		ByteBuffer buffer = new ByteBuffer(32 + data.Length);
		buffer.Write(PACKAGE_HEAD);
		buffer.Write(24 + data.Length);
		buffer.Write(sn);
		buffer.Write(dest);
		buffer.Write(cmd);
		buffer.Write(time);
		buffer.Write((int)format);
		buffer.Write(data);
		stream.Write(buffer.Data, 0, buffer.Length);
		Interlocked.Add(ref mSentBytes, buffer.Length);
	}

	// JSON to the values AMFCoder writes: ASObject, object[], int, double, string, bool, null.
	private static object ToValue(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				ASObject obj = new ASObject();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					obj[property.Name] = ToValue(property.Value);
				}
				return obj;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(ToValue(item));
				}
				return list.ToArray();
			case JsonValueKind.Number:
				int number;
				return element.TryGetInt32(out number) ? (object)number : element.GetDouble();
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
