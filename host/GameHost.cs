// The start: does what Unity and the phone do for the game, and no more. It registers the SDK stand-in, sets up the
// scene "Main" (a UIRoot with a UICamera and the game's boot component GameMain), runs frames and carries out typed
// commands: click <path>, type <path> <text>, wait <seconds>, show [path], quit. Paths start at the UIRoot; a
// segment #N is the N-th child.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class GameHost
{
	public const float FrameTime = 1f / 30f;

	/// <summary>The checkout's root; found from the working folder or the program's when not set.</summary>
	public static string Root;

	/// <summary>The SDK stand-in's activity of this boot.</summary>
	public static SdkActivity Sdk;

	/// <summary>Sets the engine up and loads the scene "Main"; the next frames open Login.</summary>
	public static void Boot()
	{
		EngineLoop.Reset();
		string root = Root ?? FindRoot();
		EngineLoop.ResourcesPath = Path.Combine(root, "src", "Resources");
		EngineLoop.StreamingAssetsPath = Path.Combine(root, "src", "StreamingAssets");
		Sdk = UnityPlayer.Register((int)Sdk_CallBack.CallBack_Success);
		EngineLoop.RegisterScene("Main", SetUpMain);
		Application.LoadLevel("Main");
	}

	// The scene "Main": the UI root, its camera and the boot component.
	private static void SetUpMain()
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		camera.AddComponent<UICamera>();
		root.AddComponent<GameMain>();
	}

	/// <summary>
	/// Runs frames for the given game time; realTime paces them as a phone would, else each frame leaves the
	/// network a millisecond.
	/// </summary>
	public static void Wait(float seconds, bool realTime = false)
	{
		for (float t = 0; t < seconds && !EngineLoop.QuitRequested; t += FrameTime)
		{
			EngineLoop.Frame(FrameTime);
			System.Threading.Thread.Sleep(realTime ? (int)(FrameTime * 1000) : 1);
		}
	}

	/// <summary>The Login screen is ready for a tap once the server list has named the channel.</summary>
	public static bool IsLoginReady
	{
		get
		{
			GameObject label = Find("Login/Bottom/ChannelButton/Label");
			return label != null && label.GetComponent<UILabel>().text != string.Empty;
		}
	}

	public static GameObject Find(string path)
	{
		if (UIRoot.list.Count == 0)
		{
			return null;
		}
		// A segment "#N" is the N-th child, for rows that share a name.
		Transform node = UIRoot.list[0].transform;
		foreach (string name in string.IsNullOrEmpty(path) ? new string[0] : path.Split('/'))
		{
			int index;
			if (name.StartsWith("#") && int.TryParse(name.Substring(1), out index))
			{
				node = index < node.childCount ? node.GetChild(index) : null;
			}
			else
			{
				node = node.Find(name);
			}
			if (node == null)
			{
				return null;
			}
		}
		return node.gameObject;
	}

	/// <summary>Carries out one typed command and returns what it prints.</summary>
	public static string Execute(string line, bool realTime = false)
	{
		string[] parts = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
		{
			return string.Empty;
		}
		string arg = parts.Length > 1 ? parts[1] : string.Empty;
		switch (parts[0])
		{
			case "click":
			{
				GameObject go = Find(arg);
				if (go == null)
				{
					return "no such node: " + arg;
				}
				string result = UICamera.Click(go) ? string.Empty : "not clickable: " + arg;
				EngineLoop.Frame(FrameTime);
				return result;
			}
			case "type":
			{
				GameObject go = Find(arg);
				UIInput input = go != null ? go.GetComponent<UIInput>() : null;
				if (input == null)
				{
					return "no input at: " + arg;
				}
				input.value = parts.Length > 2 ? parts[2] : string.Empty;
				input.Submit();
				EngineLoop.Frame(FrameTime);
				return string.Empty;
			}
			case "wait":
				Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), realTime);
				return string.Empty;
			case "show":
				return Show(arg);
			case "quit":
				Application.Quit();
				return string.Empty;
		}
		return "unknown command: " + parts[0];
	}

	/// <summary>Every active node under the path, with its label text, sprite name, toggle or slider value.</summary>
	public static string Show(string path)
	{
		GameObject go = Find(path);
		if (go == null)
		{
			return "no such node: " + path;
		}
		StringBuilder text = new StringBuilder();
		Show(go.transform, path, text);
		return text.ToString();
	}

	private static void Show(Transform node, string path, StringBuilder text)
	{
		if (!node.gameObject.activeInHierarchy)
		{
			return;
		}
		text.Append(string.IsNullOrEmpty(path) ? "." : path);
		UILabel label = node.GetComponent<UILabel>();
		if (label != null)
		{
			text.Append(" label=\"").Append(label.text).Append('"');
		}
		UISprite sprite = node.GetComponent<UISprite>();
		if (sprite != null)
		{
			text.Append(" sprite=").Append(sprite.spriteName);
		}
		UIToggle toggle = node.GetComponent<UIToggle>();
		if (toggle != null)
		{
			text.Append(" toggle=").Append(toggle.value);
		}
		UIProgressBar bar = node.GetComponent<UIProgressBar>();
		if (bar != null)
		{
			text.Append(" value=").Append(bar.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		}
		text.Append('\n');
		for (int i = 0; i < node.childCount; i++)
		{
			Transform child = node.GetChild(i);
			Show(child, string.IsNullOrEmpty(path) ? child.name : path + "/" + child.name, text);
		}
	}

	// The checkout's root: the folder that holds Game.sln, above the program or the working folder.
	public static string FindRoot()
	{
		foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, "Game.sln")))
				{
					return dir.FullName;
				}
			}
		}
		return Directory.GetCurrentDirectory();
	}
}
