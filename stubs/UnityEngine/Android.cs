// Part of the stand-in for the Unity engine (headless): Unity's Android bridge. AndroidJavaClass finds
// the Java-side object the host registered under the class name; calls go to its public members by
// reflection. A class nobody registered is logged and does nothing.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal object mTarget;
		internal string mClassName;

		internal AndroidJavaObject(object target, string className)
		{
			mTarget = target;
			mClassName = className;
		}

		/// <summary>Calls the public method of that name on the Java-side object.</summary>
		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

		public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args)); }

		public T GetStatic<T>(string fieldName)
		{
			if (mTarget == null)
			{
				Debug.Log("AndroidJavaClass " + mClassName + " is not registered: GetStatic " + fieldName);
				return default(T);
			}
			Type t = mTarget.GetType();
			PropertyInfo p = t.GetProperty(fieldName);
			FieldInfo f = p == null ? t.GetField(fieldName) : null;
			if (p == null && f == null)
			{
				Debug.LogError(mClassName + " has no field " + fieldName);
				return default(T);
			}
			return Wrap<T>(p != null ? p.GetValue(mTarget) : f.GetValue(mTarget));
		}

		object Invoke(string methodName, object[] args)
		{
			if (mTarget == null)
			{
				Debug.Log("AndroidJavaClass " + mClassName + " is not registered: " + methodName);
				return null;
			}
			args = args ?? new object[0];
			object[] plain = Array.ConvertAll(args, a => a is AndroidJavaObject j ? j.mTarget : a);
			foreach (MethodInfo m in mTarget.GetType().GetMethods())
			{
				if (m.Name == methodName && m.GetParameters().Length == plain.Length)
				{
					try
					{
						return m.Invoke(mTarget, plain);
					}
					catch (TargetInvocationException e) when (e.InnerException != null)
					{
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
			Debug.LogError(mClassName + " has no method " + methodName + " taking " + plain.Length + " arguments");
			return null;
		}

		static T Wrap<T>(object value)
		{
			if (value == null)
			{
				return default(T);
			}
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) && !(value is AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(value, value.GetType().Name);
			}
			return value is T t ? t : (T)Convert.ChangeType(value, typeof(T));
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		static readonly Dictionary<string, object> sRegistered = new Dictionary<string, object>();

		/// <summary>For the host: the object that plays the Java class of that name.</summary>
		public static void Register(string className, object javaSide) { sRegistered[className] = javaSide; }

		internal static void Reset() { sRegistered.Clear(); }

		public AndroidJavaClass(string className) : base(sRegistered.TryGetValue(className, out object target) ? target : null, className)
		{
			if (mTarget == null)
			{
				Debug.Log("AndroidJavaClass " + className + " is not registered");
			}
		}
	}
}
