// Part of the stand-in for the Unity engine (headless): GameObject, a named node of the scene tree that
// holds components, with active state, component lookup, SendMessage and Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mInScene;
		internal bool mDontDestroyOnLoad;
		readonly Transform mTransform;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object", true) { }

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		/// <summary>A node of the scene (inScene) or of a prefab (no lifecycle, not found by Find).</summary>
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			mInScene = inScene;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (inScene)
			{
				EngineLoop.sObjects.Add(this);
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTransform; } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy { get { return mActiveSelf && (mTransform.mParent is null || mTransform.mParent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value == mActiveSelf)
			{
				return;
			}
			bool was = activeInHierarchy;
			mActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now && mInScene)
			{
				if (now)
				{
					EngineLoop.Activate(this);
				}
				else
				{
					EngineLoop.Deactivate(this);
				}
			}
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) { return AddComponentInternal(type, true); }

		internal Component AddComponentInternal(Type type, bool lifecycle)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
				{
					if (required != null && GetComponent(required) is null)
					{
						AddComponentInternal(required, lifecycle);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			mComponents.Add(c);
			if (mInScene && c is MonoBehaviour mb)
			{
				EngineLoop.sBehaviours.Add(mb);
			}
			if (lifecycle && mInScene && activeInHierarchy && c is Behaviour b)
			{
				EngineLoop.Awaken(b);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents)
			{
				if (c.GetType().Name == type)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() { return Collect<T>(false, true, false).ToArray(); }

		public Component[] GetComponents(Type type) { return Collect(type, false, true, false).ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			List<T> all = Collect<T>(true, includeInactive, true);
			return all.Count > 0 ? all[0] : default(T);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			List<Component> all = Collect(type, true, includeInactive, true);
			return all.Count > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect<T>(true, includeInactive, false).ToArray(); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, true, includeInactive, false).ToArray(); }

		List<T> Collect<T>(bool children, bool includeInactive, bool firstOnly)
		{
			var list = new List<T>();
			foreach (Component c in Collect(typeof(T), children, includeInactive, firstOnly))
			{
				list.Add((T)(object)c);
			}
			return list;
		}

		List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly)
		{
			var list = new List<Component>();
			CollectInto(type, children, includeInactive, firstOnly, list);
			return list;
		}

		void CollectInto(Type type, bool children, bool includeInactive, bool firstOnly, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in mComponents)
			{
				if (type.IsInstanceOfType(c))
				{
					list.Add(c);
					if (firstOnly)
					{
						return;
					}
				}
			}
			if (children)
			{
				foreach (Transform child in mTransform.mChildren)
				{
					child.gameObject.CollectInto(type, true, includeInactive, firstOnly, list);
					if (firstOnly && list.Count > 0)
					{
						return;
					}
				}
			}
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls the method of that name (any access level) on every component of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			// Every component gets the message here, whether or not this object is active. Unity
			// sends messages only to MonoBehaviours, and never to an inactive object.
			foreach (Component c in mComponents.ToArray())
			{
				MethodInfo m = EngineLoop.FindMethod(c.GetType(), methodName, true);
				if (m != null)
				{
					received = true;
					EngineLoop.Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		// ---- find ----

		/// <summary>An active scene object by name, or by path "root/child/..." ("/root/..." from a root).</summary>
		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in EngineLoop.sObjects)
			{
				if (go.mDestroyed || !go.activeInHierarchy || go.name != first || name.StartsWith("/") && go.mTransform.mParent != null)
				{
					continue;
				}
				if (slash < 0)
				{
					return go;
				}
				Transform t = go.mTransform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// Any tag string is accepted, and an unknown one gives an empty array. Unity throws
			// for a tag that is not defined.
			return EngineLoop.sObjects.FindAll(go => !go.mDestroyed && go.activeInHierarchy && go.tag == tag).ToArray();
		}
	}
}
