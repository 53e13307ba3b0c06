// Part of the stand-in for the Unity engine (headless): EngineLoop, what Unity's player loop does, driven
// by the host and the tests one frame at a time: lifecycle messages (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy) found by reflection on any access level, coroutines, posted actions,
// destroys at the end of the frame, scene loading; plus Time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly ConcurrentQueue<Action> sPosted = new ConcurrentQueue<Action>();
		static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
		static readonly ConcurrentDictionary<(Type, string, bool), MethodInfo> sMethods = new ConcurrentDictionary<(Type, string, bool), MethodInfo>();
		static string sPendingLevel;
		static string sResourcesPath;
		static string sStreamingAssetsPath;

		/// <summary>Folder of the view files and text assets (default &lt;repo&gt;/src/Resources).</summary>
		public static string ResourcesPath
		{
			get { return sResourcesPath ?? (sResourcesPath = Path.Combine(RepoRoot(), "src", "Resources")); }
			set { sResourcesPath = value; }
		}

		/// <summary>Application.streamingAssetsPath (default &lt;repo&gt;/src/StreamingAssets).</summary>
		public static string StreamingAssetsPath
		{
			get { return sStreamingAssetsPath ?? (sStreamingAssetsPath = Path.Combine(RepoRoot(), "src", "StreamingAssets")); }
			set { sStreamingAssetsPath = value; }
		}

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		static string RepoRoot()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
					{
						return d.FullName;
					}
				}
			}
			return Directory.GetCurrentDirectory();
		}

		/// <summary>What Application.LoadLevel(name) runs after destroying every object not kept on load.</summary>
		public static void RegisterScene(string name, Action setUp) { sScenes[name] = setUp; }

		/// <summary>Runs the action at the start of the next frame (callable from any thread).</summary>
		public static void Post(Action a) { sPosted.Enqueue(a); }

		/// <summary>One frame: time, posted actions, Start, Update, coroutines, LateUpdate, end of frame.</summary>
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			while (sPosted.TryDequeue(out Action a))
			{
				Run(a);
			}
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (!mb.mStarted && mb.isActiveAndEnabled && mb.mAwoken)
				{
					mb.mStarted = true;
					Call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (mb.mStarted && mb.isActiveAndEnabled)
				{
					Call(mb, "Update");
				}
			}
			RunCoroutines(false);
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (mb.mStarted && mb.isActiveAndEnabled)
				{
					Call(mb, "LateUpdate");
				}
			}
			RunCoroutines(true);
			KeyValuePair<Object, float>[] due = sDestroyQueue.FindAll(p => p.Value <= Time.time).ToArray();
			sDestroyQueue.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> p in due)
			{
				DestroyNow(p.Key);
			}
			if (sPendingLevel != null)
			{
				string level = sPendingLevel;
				sPendingLevel = null;
				LoadLevelNow(level);
			}
			Input.EndFrame();
		}

		/// <summary>Destroys every object and clears all engine state, so that a test can boot again.</summary>
		public static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.transform.mParent is null)
				{
					DestroyNow(go);
				}
			}
			sObjects.Clear();
			sBehaviours.Clear();
			sCoroutines.Clear();
			sDestroyQueue.Clear();
			sPosted.Clear();
			sScenes.Clear();
			sPendingLevel = null;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			Resources.Reset();
			AndroidJavaClass.Reset();
			Screen.SetResolution(Screen.DefaultWidth, Screen.DefaultHeight, true);
		}

		internal static void LoadLevel(string name) { sPendingLevel = name; }

		static void LoadLevelNow(string name)
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.transform.mParent is null && !go.mDontDestroyOnLoad)
				{
					DestroyNow(go);
				}
			}
			Application.loadedLevelName = name;
			if (sScenes.TryGetValue(name, out Action setUp))
			{
				Run(setUp);
			}
			else
			{
				Debug.LogError("Level '" + name + "' is not registered");
			}
		}

		// ---- lifecycle ----

		/// <summary>The object became active in the hierarchy: Awake (once) and OnEnable down its tree.</summary>
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is Behaviour b && !b.mDestroyed)
				{
					Awaken(b);
				}
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
			{
				if (child.gameObject.mActiveSelf && go.activeInHierarchy)
				{
					Activate(child.gameObject);
				}
			}
		}

		internal static void Awaken(Behaviour b)
		{
			if (!b.mAwoken)
			{
				b.mAwoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b.mEnableCalled && !b.mDestroyed && b.gameObject.activeInHierarchy)
			{
				Enable(b);
			}
		}

		internal static void Enable(Behaviour b)
		{
			b.mEnableCalled = true;
			Call(b, "OnEnable");
		}

		internal static void Disable(Behaviour b)
		{
			if (b.mEnableCalled)
			{
				b.mEnableCalled = false;
				Call(b, "OnDisable");
			}
		}

		/// <summary>The object became inactive: OnDisable down its tree; its coroutines stop (as Unity).</summary>
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is Behaviour b)
				{
					Disable(b);
					if (b is MonoBehaviour mb)
					{
						StopCoroutines(mb, co => true);
					}
				}
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
			{
				if (child.gameObject.mActiveSelf)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		internal static void DestroyLater(Object obj, float t)
		{
			sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.mDestroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				if (go.mInScene && go.activeInHierarchy)
				{
					Deactivate(go);
				}
				DestroyTree(go);
				Transform parent = go.transform.mParent;
				if (parent != null)
				{
					RemoveRef(parent.mChildren, go.transform);
				}
			}
			else if (obj is Component c && !(c is Transform))
			{
				DestroyComponent(c);
				RemoveRef(c.gameObject.mComponents, c);
			}
			else
			{
				obj.mDestroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				DestroyComponent(c);
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			go.mDestroyed = true;
			RemoveRef(sObjects, go);
		}

		/// <summary>Removes by reference: destroyed objects all compare equal to null (and to each other).</summary>
		internal static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0)
			{
				list.RemoveAt(i);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				Disable(b);
				if (b.mAwoken)
				{
					Call(b, "OnDestroy");
				}
			}
			c.mDestroyed = true;
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, co => true);
				RemoveRef(sBehaviours, mb);
			}
		}

		// ---- reflection ----

		/// <summary>The named instance method (any access level, inherited too) taking no argument, or one if allowed.</summary>
		internal static MethodInfo FindMethod(Type type, string name, bool allowArgument)
		{
			return sMethods.GetOrAdd((type, name, allowArgument), key =>
			{
				for (Type t = key.Item1; t != null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						int count = m.GetParameters().Length;
						if (m.Name == key.Item2 && !m.IsGenericMethodDefinition && (count == 0 || count == 1 && key.Item3))
						{
							return m;
						}
					}
				}
				return null;
			});
		}

		/// <summary>Calls the named message if the object has it; an IEnumerator result runs as a coroutine.</summary>
		static void Call(Behaviour target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, false);
			if (m != null && Invoke(target, m, null) is IEnumerator routine && target is MonoBehaviour mb)
			{
				StartCoroutine(mb, routine, null);
			}
		}

		/// <summary>Invokes a script method; an exception is logged and the frame goes on, as in Unity.</summary>
		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		static void Run(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (!owner.gameObject.activeInHierarchy || owner.mDestroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { mOwner = owner, mRoutine = routine, mMethodName = methodName };
			co.mStack.Push(routine);
			sCoroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in sCoroutines)
			{
				if (co.mOwner == owner && !co.mDone && match(co))
				{
					co.mDone = true;
				}
			}
		}

		/// <summary>Runs the coroutine up to its next yield; nested enumerators run on top of it.</summary>
		static void Step(Coroutine co)
		{
			co.mSteppedFrame = Time.frameCount;
			co.mWaitFor = null;
			while (!co.mDone)
			{
				if (co.mStack.Count == 0)
				{
					co.mDone = true;
					return;
				}
				IEnumerator top = co.mStack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.mDone = true;
					return;
				}
				if (!moved)
				{
					co.mStack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					co.mStack.Push(nested);
					continue;
				}
				co.mWaitFor = current;
				if (current is WaitForSeconds w)
				{
					co.mResumeTime = Time.time + w.mSeconds;
				}
				return;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (!co.mDone && Ready(co, endOfFrame))
				{
					Step(co);
				}
			}
			sCoroutines.RemoveAll(co => co.mDone);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.mWaitFor is WaitForEndOfFrame || endOfFrame)
			{
				return co.mWaitFor is WaitForEndOfFrame && endOfFrame;
			}
			if (co.mSteppedFrame == Time.frameCount)
			{
				return false;
			}
			switch (co.mWaitFor)
			{
				case WaitForSeconds _: return Time.time >= co.mResumeTime;
				case Coroutine other: return other.mDone;
				case WWW www: return www.isDone;
				default: return true;
			}
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>Simulated: the sum of the frames' times, so that tests step time without sleeping.</summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt;
			time += deltaTime;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
