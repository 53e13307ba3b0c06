// Replaces NGUI's interactive controls (UIButton, UIToggle, UIToggledObjects, UIInput, UIProgressBar, UISlider,
// UIDragDropItem): they react to the OnPress/OnClick/OnDrag messages that UICamera sends, keep their values
// and run their event lists as NGUI does.
using System.Collections.Generic;
using UnityEngine;

/// A clickable button: runs onClick on OnClick while enabled, and swaps the sprite and colour of its target
/// widget for its normal, pressed and disabled states.
public class UIButton : MonoBehaviour
{
	enum State { Normal, Hover, Pressed, Disabled }

	/// The button whose onClick is running.
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public GameObject tweenTarget;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	[SerializeField] string mNormalSprite;
	Color mDefaultColor;
	State mState = State.Normal;
	bool mInitDone;
	UIWidget mWidget;

	void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
		UISprite sprite = mWidget as UISprite;
		if (sprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = sprite.spriteName;
	}

	public string normalSprite
	{
		get { if (!mInitDone) OnInit(); return mNormalSprite; }
		set
		{
			if (!mInitDone) OnInit();
			mNormalSprite = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	public Color defaultColor
	{
		get { if (!mInitDone) OnInit(); return mDefaultColor; }
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
			SetState(mState);
		}
	}

	/// A button is enabled while the component and its collider are; switching it turns the collider
	/// on or off, so a disabled button cannot be clicked.
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col != null && col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
				SetState(value ? State.Normal : State.Disabled);
			}
			else enabled = value;
		}
	}

	void Start()
	{
		if (!mInitDone) OnInit();
		if (!isEnabled) SetState(State.Disabled);
	}

	void OnEnable()
	{
		if (mInitDone) SetState(isEnabled ? State.Normal : State.Disabled);
	}

	void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal);
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}

	void SetState(State state)
	{
		if (!mInitDone) OnInit();
		mState = state;
		if (state == State.Normal) SetSprite(mNormalSprite);
		else if (state == State.Hover) SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite);
		else SetSprite(state == State.Pressed ? pressedSprite : disabledSprite);
		if (mWidget != null) mWidget.color = state == State.Disabled ? disabledColor : mDefaultColor;
	}

	void SetSprite(string name)
	{
		UISprite sprite = mWidget as UISprite;
		if (sprite != null && !string.IsNullOrEmpty(name)) sprite.spriteName = name;
	}
}

/// A check box or tab: OnClick flips value; toggles with the same non-zero group are exclusive.
public class UIToggle : MonoBehaviour
{
	/// Enabled toggles, searched for the members of a group.
	static List<UIToggle> list = new List<UIToggle>();

	/// The toggle whose onChange is running.
	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted;

	/// Before Start this is startsActive; in a group, a checked toggle is unchecked only by another one.
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	/// Takes startsActive, which runs onChange once as NGUI does.
	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	public void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			for (int i = 0, imax = list.Count; i < imax;)
			{
				UIToggle cb = list[i];
				if (cb != this && cb.group == group) cb.Set(false);
				if (list.Count != imax)
				{
					imax = list.Count;
					i = 0;
				}
				else ++i;
			}
		}
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		// As in NGUI, a toggle changed from inside another toggle's onChange does not run its own list.
		if (current == null)
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

/// Shows the activate objects and hides the deactivate ones while the toggle beside it is checked.
public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	void Toggle()
	{
		if (enabled) Set(UIToggle.current.value);
	}

	public void Set(bool state)
	{
		foreach (GameObject go in activate) if (go != null) go.SetActive(state);
		foreach (GameObject go in deactivate) if (go != null) go.SetActive(!state);
	}
}

/// A text field. The text is value; label shows it (or defaultText while it is empty); Submit runs onSubmit.
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";
	[SerializeField] protected string mDefaultText;

	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set { mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			Init();
			mValue = value;
			UpdateLabel();
			Run(onChange);
		}
	}

	/// The label's own text is the default text unless one was given.
	void Init()
	{
		if (mDefaultText == null) mDefaultText = label != null ? label.text : "";
	}

	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}

	void UpdateLabel()
	{
		Init();
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}

/// A value from 0 to 1; onChange runs when it changes. Draws nothing, so there is nothing to update.
public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}

	/// NGUI redraws the foreground and thumb here; nothing is drawn.
	public void ForceUpdate() { }
}

/// A progress bar the player can drag.
public class UISlider : UIProgressBar { }

/// An item that can be dragged and dropped (UICamera's OnDragStart, OnDrag and OnDragEnd messages).
/// Subclasses react in OnDragDropStart and OnDragDropRelease.
public class UIDragDropItem : MonoBehaviour
{
	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	bool mDragging;

	void OnDragStart()
	{
		if (!enabled) return;
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mDragging = true;
		OnDragDropStart();
	}

	void OnDrag(Vector2 delta)
	{
		if (mDragging) mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	void OnDragEnd()
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	/// The item leaves its parent's layout: its collider is off while it moves.
	protected virtual void OnDragDropStart()
	{
		mParent = mTrans.parent;
		if (mCollider != null) mCollider.enabled = false;
	}

	/// Dropped on surface: back under the parent it came from.
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (mCollider != null) mCollider.enabled = true;
		mTrans.parent = mParent;
	}
}
