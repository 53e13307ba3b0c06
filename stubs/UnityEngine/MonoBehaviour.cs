// Part of the stand-in for the Unity engine (headless): Behaviour (enabled state) and MonoBehaviour
// (scripts: lifecycle messages called by EngineLoop, coroutines, Invoke), and the coroutine yield types.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		internal bool mAwoken;
		internal bool mEnableCalled;

		/// <summary>Enabling or disabling an awake behaviour on an active object calls OnEnable/OnDisable.</summary>
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
				{
					return;
				}
				mEnabled = value;
				if (mAwoken && !mDestroyed && gameObject.activeInHierarchy)
				{
					if (value)
					{
						EngineLoop.Enable(this);
					}
					else
					{
						EngineLoop.Disable(this);
					}
				}
			}
		}

		public bool isActiveAndEnabled { get { return mEnabled && !mDestroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mStarted;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, true);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return null;
			}
			object routine = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return EngineLoop.StartCoroutine(this, routine as IEnumerator, methodName);
		}

		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.mRoutine == routine); }
		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.mMethodName == methodName); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

	}

	public class YieldInstruction
	{
	}

	/// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mMethodName;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWaitFor;
		internal float mResumeTime;
		internal int mSteppedFrame = -1;
		internal bool mDone;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
