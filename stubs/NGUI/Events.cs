// Replaces NGUI's event plumbing (EventDelegate, UIEventListener, UICamera). There is no touch screen: the host
// clicks an object with UICamera.Click, which sends the messages NGUI's touch processing sends.
using System.Collections.Generic;
using UnityEngine;

/// One callback in an event list (UIButton.onClick, UIToggle.onChange, UITweener.onFinished, ...).
public class EventDelegate
{
	public delegate void Callback();

	/// Removed from its list after it has run once.
	public bool oneShot;

	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute()
	{
		if (mCallback != null) mCallback();
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback callback) return callback.Equals(mCallback);
		if (obj is EventDelegate del) return ReferenceEquals(del, this) || (mCallback != null && mCallback.Equals(del.mCallback));
		return false;
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : 0; }

	/// Runs every delegate of the list in order, dropping the one-shot ones after they ran.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count;)
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	/// Replaces the list's contents with the callback.
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	/// Appends the callback unless the list already holds it.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list)
			if (del != null && del.Equals(callback)) return del;
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}

/// Plain delegates for the touch messages an object receives.
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);
	}

	/// The listener of go, added when it has none.
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// Sends touch events to the objects they hit.
public class UICamera : MonoBehaviour
{
	/// The touch being processed.
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject current;
		public GameObject pressed;
	}

	public static MouseOrTouch currentTouch;

	/// The object under the touch (where a dragged item is dropped).
	public static GameObject hoveredObject;

	/// Sends funcName(obj) to the components of go, if go is active.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// A tap on go: OnPress(true), OnPress(false), then OnClick, as NGUI sends them for a touch that
	/// goes down and up on the same object. Only an active object with an enabled collider can be hit.
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.GetComponent<Collider>();
		if (col == null || !col.enabled) return false;
		Vector3 p = go.transform.position;
		currentTouch = new MouseOrTouch { pos = new Vector2(p.x, p.y), current = go, pressed = go };
		hoveredObject = go;
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		return true;
	}
}
