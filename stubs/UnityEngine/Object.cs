// Part of the stand-in for the Unity engine (headless): UnityEngine.Object, the base of every engine
// object: name, Unity's "destroyed objects compare equal to null", Instantiate (deep copy of an object
// tree), Destroy (at the end of the frame), DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string mName = string.Empty;
		internal bool mDestroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return mName; }
		internal virtual void SetName(string value) { mName = value; }

		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return GetInstanceID(); }

		internal static bool IsNull(Object o) { return o is null || o.mDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source is null)
			{
				Object asset = (Object)original.MemberwiseClone();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component c && !(c is Transform))
				{
					CopyFields(c, (Component)pair.Value, map);
				}
			}
			if (copy.activeInHierarchy)
			{
				EngineLoop.Activate(copy);
			}
			return original is Component ? (Object)map[original] : copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.mActiveSelf = source.mActiveSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.mComponents)
			{
				if (!(c is Transform))
				{
					Component cc = copy.AddComponentInternal(c.GetType(), false);
					if (c is Behaviour b)
					{
						((Behaviour)cc).mEnabled = b.mEnabled;
					}
					map[c] = cc;
				}
			}
			foreach (Transform child in source.transform.mChildren)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.mLocalPosition = child.mLocalPosition;
				childCopy.transform.mLocalRotation = child.mLocalRotation;
				childCopy.transform.mParent = copy.transform;
				copy.transform.mChildren.Add(childCopy.transform);
			}
			return copy;
		}

		/// <summary>
		/// Copies what Unity serializes: public or [SerializeField] fields of serializable types, plus
		/// the fields and properties a view file set. Delegates and other runtime state keep their initial values.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			HashSet<MemberInfo> fromView = from.mViewMembers;
			if (fromView != null)
			{
				to.mViewMembers = new HashSet<MemberInfo>(fromView);
				foreach (MemberInfo m in fromView)
				{
					if (m is PropertyInfo p)
					{
						p.SetValue(to, CopyValue(p.GetValue(from), map));
					}
				}
			}
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f) || (fromView != null && fromView.Contains(f)))
					{
						f.SetValue(to, CopyValue(f.GetValue(from), map));
					}
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
			{
				return false;
			}
			Type t = f.FieldType;
			if (t.IsArray)
			{
				t = t.GetElementType();
			}
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				t = t.GetGenericArguments()[0];
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType)
			{
				return false;
			}
			return t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			if (value is Object)
			{
				return map.TryGetValue(value, out object mapped) ? mapped : value;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (IsSerialized(f))
						{
							f.SetValue(copy, CopyValue(f.GetValue(value), map));
						}
					}
				}
				return copy;
			}
			return value;
		}

		// ---- Destroy ----

		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj))
			{
				EngineLoop.DestroyLater(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				EngineLoop.DestroyNow(obj);
			}
		}

		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsNull(go))
			{
				go.transform.root.gameObject.mDontDestroyOnLoad = true;
			}
		}
	}
}
