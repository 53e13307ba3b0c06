// Part of the stand-in for the Unity engine (headless): Debug (to standard output and to
// Application.logMessageReceived), PlayerPrefs (in memory), Application, Screen, Input, the enums and
// attributes, and the blank art and media types (Texture, Texture2D, Shader, Material, AudioClip, AudioSource,
// Animation*, AnimationCurve, Keyframe, Collider, BoxCollider) that keep the state callers set
// without drawing or playing anything.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write(message, "", LogType.Log, Environment.StackTrace); }
		public static void LogWarning(object message) { Write(message, "Warning: ", LogType.Warning, Environment.StackTrace); }
		public static void LogError(object message) { Write(message, "Error: ", LogType.Error, Environment.StackTrace); }
		public static void LogException(Exception e) { Write(e, "Exception: ", LogType.Exception, e.StackTrace); }

		/// <summary>Prints the message, then raises Application.logMessageReceived, as Unity does.</summary>
		static void Write(object message, string prefix, LogType type, string stackTrace)
		{
			Console.WriteLine(prefix + message);
			Application.RaiseLog(message is Exception e ? e.GetType().Name + ": " + e.Message : Convert.ToString(message), stackTrace ?? "", type);
		}
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary for the life of the process, and Save does nothing.
		/// Unity writes PlayerPrefs to persistent storage.
		/// </summary>
		static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return sValues.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return sValues.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return sValues.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { sValues[key] = value; }
		public static void SetFloat(string key, float value) { sValues[key] = value; }
		public static void SetString(string key, string value) { sValues[key] = value; }
		public static void DeleteAll() { sValues.Clear(); }
		public static void Save() { }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}

	public static class Application
	{
		static string sPersistentDataPath;

		/// <summary>
		/// This is always Android, whatever the host runs on. Unity reports the platform it is
		/// actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string streamingAssetsPath { get { return EngineLoop.StreamingAssetsPath; } }
		public static string loadedLevelName { get; internal set; }

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Raised for every message Debug prints (from any thread).</summary>
		public static event LogCallback logMessageReceived;

		/// <summary>
		/// Handlers run on whichever thread called Debug. In Unity, this event is raised only on
		/// the main thread, and logMessageReceivedThreaded covers other threads.
		/// </summary>
		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback received = logMessageReceived;
			if (received != null)
			{
				received(condition, stackTrace, type);
			}
		}

		/// <summary>A temporary folder, made once per process.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (sPersistentDataPath == null)
				{
					sPersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent-" + Environment.ProcessId);
					Directory.CreateDirectory(sPersistentDataPath);
				}
				return sPersistentDataPath;
			}
		}

		/// <summary>At the end of the frame: destroys every object not kept on load, then runs the scene's set-up.</summary>
		public static void LoadLevel(string name) { EngineLoop.LoadLevel(name); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineLoop.QuitRequested = true;
		}

		/// <summary>
		/// This only logs the address. Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	public static class Screen
	{
		/// <summary>The game is portrait, designed for 640 x 1136.</summary>
		internal const int DefaultWidth = 640, DefaultHeight = 1136;

		public static int width { get; private set; } = DefaultWidth;
		public static int height { get; private set; } = DefaultHeight;

		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();

		/// <summary>True during the frame after the host pressed the key with SetKeyDown.</summary>
		public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }

		/// <summary>For the host: the key counts as pressed during the next frame.</summary>
		public static void SetKeyDown(KeyCode key) { sDown.Add(key); }

		internal static void EndFrame() { sDown.Clear(); }
		internal static void Reset() { sDown.Clear(); }
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public enum TextureFormat
	{
		ARGB32 = 5,
		RGB24 = 3,
	}

	// ---- attributes ----

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public readonly string menuItem;
		public ContextMenu(string itemName) { menuItem = itemName; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	// ---- art and media: blank ----

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] mPixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			mPixels = new Color[width * height];
		}

		public Color[] GetPixels() { return (Color[])mPixels.Clone(); }
		public void SetPixel(int x, int y, Color color) { mPixels[y * width + x] = color; }

		/// <summary>Nothing is drawn, so a read of the screen gives blank pixels.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply(bool updateMipmaps = true) { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader here. In Unity, a shader that is not found gives null.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; }
		public void SetTexture(string propertyName, Texture texture)
		{
			// Only _MainTex is kept, and a texture set under any other property name is dropped.
			// Unity's Material keeps textures under other property names too.
			if (propertyName == "_MainTex")
			{
				mainTexture = texture;
			}
		}
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Length is fixed at zero, unlike Unity, which gives the clip's real duration. So with
		/// loop off, AudioSource.isPlaying is false right after Play: time starts at 0, and 0 &lt;
		/// 0 fails.
		/// </summary>
		public float length { get { return 0f; } }
	}

	/// <summary>Plays nothing: a clip is "playing" from Play (after its delay) until its length has passed.</summary>
	public class AudioSource : Behaviour
	{
		float mStartTime = -1f;
		float mOffset;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay) { mStartTime = Time.time + delay; }
		public void Stop() { mStartTime = -1f; mOffset = 0f; }

		/// <summary>Seconds played of the clip.</summary>
		public float time
		{
			get { return mStartTime < 0f ? mOffset : Math.Max(0f, Time.time - mStartTime) * pitch + mOffset; }
			set { mOffset = value; if (mStartTime >= 0f) mStartTime = Time.time; }
		}

		public bool isPlaying { get { return mStartTime >= 0f && clip != null && (loop || time < clip.length); } }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		internal float mStartTime = -1f;

		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float length { get { return clip == null ? 0f : clip.length; } }
		internal bool playing { get { return mStartTime >= 0f && (Time.time - mStartTime) * speed < length; } }
	}

	/// <summary>
	/// Plays nothing: a state is "playing" from Play until its clip's length has passed. The clips are
	/// clip and clips (view files: clips=[res:Animations/A, ...]), each known by its name.
	/// </summary>
	public class Animation : Behaviour
	{
		readonly List<AnimationState> mStates = new List<AnimationState>();

		public AnimationClip clip;
		public AnimationClip[] clips;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = mStates.Find(s => s.name == name);
				if (state == null)
				{
					AnimationClip found = clip != null && clip.name == name ? clip : clips == null ? null : Array.Find(clips, c => c != null && c.name == name);
					state = found == null ? null : AddClip(found, name);
				}
				return state;
			}
		}

		public AnimationState AddClip(AnimationClip clip, string newName)
		{
			mStates.RemoveAll(s => s.name == newName);
			var state = new AnimationState { name = newName, clip = clip };
			mStates.Add(state);
			return state;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			Stop();
			state.mStartTime = Time.time;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in mStates)
			{
				s.mStartTime = -1f;
			}
		}

		public bool isPlaying { get { return mStates.Exists(s => s.playing); } }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public int length { get { return keys.Length; } }

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		/// <summary>Cubic Hermite between the keys around time, clamped at the ends.</summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time <= b.time)
				{
					float dt = b.time - a.time;
					if (dt <= 0f)
					{
						return b.value;
					}
					float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
					return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
						+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size;
	}
}
