/*
 * Checks the AMF3 coder in two ways: by encoding and decoding a mixed object, and by decoding
 * hand-built bytes. It then drives the SocketManager singleton against a loopback TcpListener that
 * acts as the server. The test reads the client's request frame from the accepted stream and
 * writes reply frames back, either split across reads or joined in one write. Tick pumps
 * manager.Update until a condition holds or time runs out. ReadFrame and Reply parse and build the
 * two frame layouts with ByteBuffer.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Network;
using Xunit;

public class NetworkTests
{
	[Fact]
	public void Amf3RoundTripKeepsKindsAndReferences()
	{
		ASObject shared = new ASObject { { "name", "hero" } };
		ASObject request = new ASObject
		{
			{ "small", 5 }, { "negative", -3 }, { "long", 7L }, { "big", 1 << 28 }, { "half", 2.5 },
			{ "yes", true }, { "none", null }, { "text", "hero" }, { "empty", "" },
			{ "list", new object[] { 1, "hero", new int[] { 2, 3 } } },
			{ "first", shared }, { "second", shared },
			{ "bytes", new byte[] { 1, 2, 255 } },
			{ "date", new DateTime(2015, 3, 4, 5, 6, 7, DateTimeKind.Utc) },
		};

		byte[] data = AMFCoder.Encode(request);
		ASObject result = (ASObject)AMFCoder.Decode(data);

		Assert.Equal(5, result["small"]);
		Assert.Equal(-3, result["negative"]);
		// The long 7L comes back as the int 7, so it was written with the integer kind.
		Assert.Equal(7, result["long"]);
		// AMF3 integers hold 29 signed bits, from -2^28 to 2^28-1, so 1 << 28 is one past the top
		// and comes back as a double.
		Assert.Equal((double)(1 << 28), result["big"]);
		Assert.Equal(2.5, result["half"]);
		Assert.Equal(true, result["yes"]);
		Assert.Null(result["none"]);
		Assert.Equal("hero", result["text"]);
		Assert.Equal("", result["empty"]);
		object[] list = (object[])result["list"];
		Assert.Equal(1, list[0]);
		Assert.Equal("hero", list[1]);
		// The int[] nested in the list comes back as object[].
		Assert.Equal(new object[] { 2, 3 }, (object[])list[2]);
		Assert.Same(result["first"], result["second"]);
		Assert.Equal("hero", ((ASObject)result["first"])["name"]);
		Assert.Equal(new byte[] { 1, 2, 255 }, result["bytes"]);
		Assert.Equal(new DateTime(2015, 3, 4, 5, 6, 7, DateTimeKind.Utc), result["date"]);
		// "hero" is written once, its other uses are references.
		Assert.Equal(1, CountOf(data, System.Text.Encoding.UTF8.GetBytes("hero")));
	}

	[Fact]
	public void Amf3DecodesTypedObjectsTraitReferencesAndMixedArrays()
	{
		byte[] data =
		{
			0x09, 0x05, 0x01,                                   // array of 2, no named part
			0x0A, 0x13, 0x03, 0x41, 0x03, 0x78,                 // typed "A", sealed member "x"
			0x04, 0x81, 0x00,                                   // x = 128
			0x0A, 0x01,                                         // traits reference 0 ("A")
			0x04, 0x7F,                                         // x = 127
		};
		object[] items = (object[])AMFCoder.Decode(data);
		Assert.Equal(128, ((ASObject)items[0])["x"]);
		Assert.Equal(127, ((ASObject)items[1])["x"]);

		// One dense entry and the named entry "k"; the key string "k" is then referenced as a value.
		byte[] mixed = { 0x09, 0x03, 0x03, 0x6B, 0x06, 0x00, 0x01, 0x04, 0x07 };
		// An array with a named part decodes to an ASObject rather than object[], and its dense
		// entries are keyed by their index as strings.
		ASObject obj = (ASObject)AMFCoder.Decode(mixed);
		Assert.Equal("k", obj["k"]);
		Assert.Equal(7, obj["0"]);
	}

	[Fact]
	public void RepliesSplitOrJoinedReachTheirCallbacks()
	{
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		SocketManager manager = SocketManager.GetInstance();
		try
		{
			int replies = 0;
			ASObject lastResponse = null, lastRequest = null;
			manager.RegisterCallback(3, 12, delegate(ASObject response, ASObject request)
			{
				replies++;
				lastResponse = response;
				lastRequest = request;
			}, false);
			manager.Start("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
			NetworkStream stream = server.AcceptTcpClient().GetStream();
			// The request is pushed only after the client has connected.
			Tick(manager, () => manager.IsConnected);

			ASObject args = new ASObject { { "id", 42 } };
			manager.PushMessage(3, 12, args);
			ReadFrame(stream, out int sn, out ASObject sent);
			// The first pushed message carries sn 1, and the reply must echo it to reach this
			// request.
			Assert.Equal(1, sn);
			Assert.Equal(42, sent["id"]);

			// One reply in two reads.
			byte[] reply = Reply(sn, new ASObject { { "n", 1 } });
			// A reply is 32 bytes of header (head, size, sn, dest, cmd, 8-byte time, format) plus
			// the body. The first 30 bytes therefore stop inside the header, and no callback may
			// fire yet.
			stream.Write(reply, 0, 30);
			// Because the condition is never true, this runs the full 200 ms of updates.
			Tick(manager, () => false, 200);
			Assert.Equal(0, replies);
			stream.Write(reply, 30, reply.Length - 30);
			Tick(manager, () => replies == 1);
			Assert.Equal(1, lastResponse["n"]);
			// The callback receives the very object that was pushed under sn 1.
			Assert.Same(args, lastRequest);

			// Two replies in one read.
			byte[] a = Reply(7, new ASObject { { "n", 2 } });
			byte[] b = Reply(8, new ASObject { { "n", 3 } });
			byte[] both = new byte[a.Length + b.Length];
			a.CopyTo(both, 0);
			b.CopyTo(both, a.Length);
			stream.Write(both, 0, both.Length);
			Tick(manager, () => replies == 3);
			Assert.Equal(3, lastResponse["n"]);
			// Sns 7 and 8 were never pushed, so these replies reach the callback with a null
			// request.
			Assert.Null(lastRequest);
		}
		finally
		{
			manager.Stop();
			// Disposing the singleton lets a later test start from a fresh instance.
			SocketManager.DisposeInstance();
			server.Stop();
		}
	}

	private static void Tick(SocketManager manager, Func<bool> done, int milliseconds = 5000)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < milliseconds)
		{
			manager.Update(0.01f);
			System.Threading.Thread.Sleep(5);
		}
	}

	// Reads one request frame: head, size, sn, dest, cmd, time, AMF3 body.
	private static void ReadFrame(NetworkStream stream, out int sn, out ASObject body)
	{
		byte[] head = ReadExactly(stream, 8);
		ByteBuffer buffer = new ByteBuffer(1024);
		buffer.Write(head);
		buffer.Position = 4;
		// The size follows the 4-byte head and counts every byte after itself.
		buffer.Read(out int size);
		buffer.Write(ReadExactly(stream, size));
		buffer.Position = 8;
		buffer.Read(out sn);
		buffer.Read(out int dest);
		buffer.Read(out int cmd);
		buffer.Read(out long time);
		// Of size, 20 bytes are sn, dest, cmd and the 8-byte time; the rest is the AMF3 body. The
		// request frame has no format field.
		buffer.Read(out byte[] data, size - 20);
		Assert.Equal(3, dest);
		Assert.Equal(12, cmd);
		body = (ASObject)AMFCoder.Decode(data);
	}

	// The receive frame: head, size, sn, dest 3, cmd 12, time, format Amf, body.
	private static byte[] Reply(int sn, ASObject response)
	{
		byte[] data = AMFCoder.Encode(response);
		ByteBuffer buffer = new ByteBuffer(64);
		buffer.Write(-2010112988);
		// 24 covers sn, dest, cmd, time and format. For example, a 10-byte body gives a size of
		// 34.
		buffer.Write(24 + data.Length);
		buffer.Write(sn);
		buffer.Write(3);
		buffer.Write(12);
		buffer.Write(0L);
		buffer.Write((int)EEncodeFormat.Amf);
		buffer.Write(data);
		byte[] bytes = new byte[buffer.Length];
		Array.Copy(buffer.Data, bytes, bytes.Length);
		return bytes;
	}

	private static byte[] ReadExactly(NetworkStream stream, int count)
	{
		byte[] bytes = new byte[count];
		stream.ReadExactly(bytes, 0, count);
		return bytes;
	}

	private static int CountOf(byte[] data, byte[] part)
	{
		int count = 0;
		// Matches may overlap, and the loop stops once fewer than part.Length bytes remain.
		for (int i = 0; i + part.Length <= data.Length; i++)
		{
			if (data.AsSpan(i, part.Length).SequenceEqual(part))
				count++;
		}
		return count;
	}
}
