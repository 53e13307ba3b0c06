using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The engine and the game keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game in-process, as a player runs it: the server stand-in with the run's replies on free loopback
/// ports, the http_proxy setting pointing at it, and the host booting the scene "Main".
/// </summary>
public sealed class Play : IDisposable
{
	public static readonly string Root = GameHost.Root = FindRoot();

	private readonly GameServer mServer;

	// The exceptions the game logged during this run (from any thread).
	private readonly System.Collections.Concurrent.ConcurrentQueue<string> mExceptions = new System.Collections.Concurrent.ConcurrentQueue<string>();

	private Play(string[] replies)
	{
		Reset();
		Application.logMessageReceived += OnLogMessage;
		JsonNode merged = Read(Path.Combine(Root, "stubs", "GameServer", "replies.json"));
		foreach (string file in replies)
		{
			foreach (var entry in Read(Path.Combine(Root, "tests", "Game.Tests", file)).AsObject())
			{
				merged[entry.Key] = entry.Value == null ? null : entry.Value.DeepClone();
			}
		}
		mServer = new GameServer(merged.ToJsonString(), Path.Combine(Root, "src", "Data"));
		mServer.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + mServer.HttpPort);
		GameHost.Boot();
	}

	/// <summary>Boots on the Login screen with the sample replies, overridden key by key by the given files.</summary>
	public static Play Start(params string[] replies)
	{
		Play play = new Play(replies);
		try
		{
			play.WaitFor(() => GameHost.IsLoginReady, "the server list");
			play.Do("wait 1");
		}
		catch
		{
			play.Dispose();
			throw;
		}
		return play;
	}

	/// <summary>Boots, presses Enter and waits for the city.</summary>
	public static Play ToCity(params string[] replies)
	{
		Play play = Start(replies);
		try
		{
			play.Do("click Login/Bottom/EnterButton");
			play.WaitFor(() => play.Find("City") != null, "the city");
			play.Do("wait 1");
		}
		catch
		{
			play.Dispose();
			throw;
		}
		return play;
	}

	/// <summary>Runs one host command (click, type, wait, show), then lets the network settle; returns what it printed.</summary>
	public string Do(string command)
	{
		string output = GameHost.Execute(command);
		Settle();
		AssertNoException();
		return output;
	}

	private void OnLogMessage(string condition, string stackTrace, LogType type)
	{
		if (type == LogType.Exception)
		{
			mExceptions.Enqueue(condition + "\n" + stackTrace);
		}
	}

	/// <summary>Fails when the game logged an exception, printing each one.</summary>
	private void AssertNoException()
	{
		Assert.True(mExceptions.IsEmpty, "the game threw:\n" + string.Join("\n\n", mExceptions));
	}

	private static readonly BindingFlags PRIVATE = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	// Runs frames that take no game time until every request the game has sent is answered and every reply handed to
	// the game (5 s at most), as if the network were instant: a busy machine gives the same run as an idle one.
	private void Settle()
	{
		Stopwatch watch = Stopwatch.StartNew();
		// Idle (every reply byte received and handled) must last 20 ms and 10 frames, so that what a reply fills (rows,
		// then the rows' own lists) is drawn however slow the machine.
		Stopwatch quiet = Stopwatch.StartNew();
		for (int frames = 0; (quiet.ElapsedMilliseconds < 20 || frames < 10) && watch.Elapsed.TotalSeconds < 5; frames++)
		{
			if (!IsNetworkIdle())
			{
				quiet.Restart();
				frames = 0;
			}
			EngineLoop.Frame(0);
			System.Threading.Thread.Sleep(1);
		}
	}

	private bool IsNetworkIdle()
	{
		object manager = typeof(SocketManager).GetField("mInstance", PRIVATE).GetValue(null);
		object client = manager == null ? null : typeof(SocketManager).GetField("mSocketClient", PRIVATE).GetValue(manager);
		if (client == null)
		{
			return true;
		}
		int sent = (int)typeof(SocketManager).GetField("mSN", PRIVATE).GetValue(manager);
		if (mServer.HandledSn < sent)
		{
			return false;
		}
		// Every reply byte the server wrote has reached the game's queue, and the queue is handled.
		long written = mServer.SentBytes;
		WP.Plugins.SocketAdapter socket = (WP.Plugins.SocketAdapter)client.GetType().GetField("mSocket", PRIVATE).GetValue(client);
		ICollection received = (ICollection)client.GetType().GetField("mRecvQueue", PRIVATE).GetValue(client);
		lock (client.GetType().GetField("mLocker", PRIVATE).GetValue(client))
		{
			return (socket == null || socket.ReceivedBytes >= written) && received.Count == 0;
		}
	}

	public GameObject Find(string path)
	{
		return GameHost.Find(path);
	}

	public string Show(string path = "")
	{
		return GameHost.Show(path);
	}

	/// <summary>The requests the server stand-in received, one line each: "dest-cmd {json}" or "METHOD /path".</summary>
	public string[] Requests
	{
		get { return mServer.Requests; }
	}

	/// <summary>The text of the label at the path.</summary>
	public static string Text(Play play, string path)
	{
		return play.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>Opens a hub (Activity, Training) from the city and taps the row of the module.</summary>
	public static void OpenFromHub(Play play, string hub, string module)
	{
		play.Do("click City/AnchorBottom/Navigations/" + hub);
		play.Do("wait 0.5");
		foreach (UIItemRenderer row in play.Find("City/AnchorModule/" + hub).GetComponentsInChildren<UIItemRenderer>())
		{
			object data = row.Data;
			if (data != null && (string)data.GetType().GetField("module").GetValue(data) == module)
			{
				Assert.True(UICamera.Click(row.transform.Find("Image").gameObject), module);
				play.Do("wait 0.5");
				return;
			}
		}
		Assert.Fail("no row " + module + " in " + hub);
	}

	/// <summary>Opens the dungeons once the city's own activity-dungeon list (CityController.DelayCheckRedDot, 5 s after
	/// entry) is in: a later answer would fill the chapter list with the activity dungeons.</summary>
	public static void OpenDungeons(Play play)
	{
		play.Do("wait 5");
		play.Do("click City/AnchorBottom/Navigations/Dungeon");
	}

	/// <summary>Runs frames until the condition holds; fails after 20 s of real time.</summary>
	public void WaitFor(Func<bool> condition, string what)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition())
		{
			AssertNoException();
			Assert.True(watch.Elapsed.TotalSeconds < 20, "timed out waiting for " + what + "\n" + Show() + string.Join("\n", Requests));
			// Game time stands still while a request is unanswered, as in Settle.
			if (IsNetworkIdle())
			{
				GameHost.Wait(GameHost.FrameTime);
			}
			else
			{
				EngineLoop.Frame(0);
				System.Threading.Thread.Sleep(1);
			}
		}
	}

	public void Dispose()
	{
		mServer.Stop();
		Reset();
		Application.logMessageReceived -= OnLogMessage;
		AssertNoException();
	}

	// Clears the engine and the statics that a boot expects empty, whatever ran before.
	private static void Reset()
	{
		EngineLoop.Reset();
		// What GameManager.RetrunLogin clears, and the statics the next boot expects empty.
		HeroHelper.InvalidateCache();
		ModelManager.DisposeInstance();
		UpdateManager.DisposeInstance();
		SocketManager.DisposeInstance();
		PlatformManager.mInstance = null;
		ModuleManager.Current = null;
		ModuleManager.City = null;
		ModuleManager.Parent = null;
		Config.IsLogined = false;
	}

	// The checkout's root, from where this file was compiled.
	private static string FindRoot([System.Runtime.CompilerServices.CallerFilePath] string source = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", ".."));
	}

	private static JsonNode Read(string path)
	{
		JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		return JsonNode.Parse(File.ReadAllText(path), null, options);
	}
}
