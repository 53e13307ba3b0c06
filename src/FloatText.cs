/*
 * Spawns a floating text label from a prefab and animates it away. show parents the label to the
 * given transform or the first UIRoot, stores its settings, then calls InvalidNow at once or after
 * a stagger. CommitData applies the settings and starts the normal or scale animation, and each of
 * these ends in Close. A static count of live texts raises the panel depth and spaces out start
 * times.
 */
using UnityEngine;

public class FloatText : UIAutoCommitBehaviour 
{
	private UILabel mLblText;

	public static string NORMAL = "normal";
	public static string SCALE = "scale";

	protected override void Start()
	{
		mLblText = UnityHelper.GetLabel(transform, "Label");
		mLblText.text = string.Empty;

		base.Start();
	}

	protected override void CommitData()
	{
		base.CommitData();

		mLblText.fontSize = mFontSize;
		// The color string is prefixed as markup, so "[ffffff]" and "Gold +5" give "[ffffff]Gold
		// +5".
		mLblText.text = mColor + mText;
		mLblText.MakePixelPerfect();
		mLblText.transform.localPosition = mBegin;

		// Any other type only places the label; no tween runs and Close is never called.
		if(mType == NORMAL)
		{
			StartTween();
		}

		if(mType == SCALE)
		{
			StartScaleTween();
		}
	}

	public void StartTween()
	{
		TweenAlpha tween = gameObject.AddComponent<TweenAlpha>();
		tween.from = 0f;
		tween.to = 1f;
		tween.duration = mDuration;
		
		// The handler is one-shot, so it runs once when the fade-in ends. It then plays the tween
		// backwards after a 1 s delay, and the handler added inside closes the text once the
		// fade-out ends.
		EventDelegate.Add(tween.onFinished, ()=>
		   {
				tween.delay = 1f;
				tween.PlayReverse();

				EventDelegate.Add(tween.onFinished, ()=>
				   {
						Close();
				   });
		   }, true);

		// The move takes half the fade time: with 0.6 s, the label reaches mAfter in 0.3 s.
		TweenPosition effect = TweenPosition.Begin(mLblText.transform.gameObject, tween.duration / 2f, mAfter);
		effect.method = UITweener.Method.EaseIn;
	}

	public void StartScaleTween()
	{
		// The label pops from 0.9 to 1.2 in 0.1 s and back to 1 in another 0.1 s. After 1 s the
		// object fades out over 0.3 s and closes.
		gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

		TweenScale scale = TweenScale.Begin(gameObject, 0.1f, new Vector3(1.2f, 1.2f, 1.2f));

		EventDelegate.Add(scale.onFinished, ()=>
		{
			TweenScale.Begin(gameObject, 0.1f, Vector3.one);
		});

		UIDelayCall.Begin(gameObject, 1.0f, OnCreatTweenAlpa);
	}

	private void OnCreatTweenAlpa()
	{
		TweenAlpha alpha = TweenAlpha.Begin(gameObject, 0.3f, 0f);
		EventDelegate.Add(alpha.onFinished, ()=>
		{
			Close();
		});
	}

	// ------------------------------------------------------------
	// static
	// ------------------------------------------------------------
	static private int mCount = 0;
	static private FloatText mInstance;
	static private float mDuration;

	static public void show(string str, 
	                        int fontSize = 40, 
	                        string color = "[ffffff]",
	                        int beginX=0, int beginY=0, 
	                        int afterX = 0, int afterY = 100, 
	                        float duration = 0.6f, 
	                        int depth = 888,
                            bool IsCorss = false, 
							string type = "normal",
							Transform parent = null
							)
	{
		// This field is static, so each call overwrites the fade time for every text whose commit
		// has not yet run.
		mDuration = duration;
		++mCount;

		GameObject prefab = AssetManager.LoadAtControls("FloatText");
		GameObject obj = Instantiate(prefab) as GameObject;

		if (parent == null)
		{
			obj.transform.parent = UIRoot.list[0].transform;
		}
		else
		{
			obj.transform.parent = parent;
		}

		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;

		UIPanel panel = obj.GetComponent<UIPanel>();
		// Newer texts draw on top: with the default 888, the first live text gets 889 and a second
		// gets 890.
		panel.depth = depth + mCount;

		mInstance = obj.GetComponent<FloatText>();
		mInstance.Text = str;
		mInstance.FontSize = fontSize;
		mInstance.Color = color;
		mInstance.Begin = new Vector3(beginX, beginY);
		mInstance.After = new Vector3(afterX, afterY);
		mInstance.mType = type;
		if(!IsCorss)
		{
			// Start times are staggered by the live count: the first text starts at once, the
			// second after 0.5 s and the third after 1 s. Close decrements the count again.
			UpdateManager.GetInstance().DelayCall(mInstance.InvalidNow, (mCount - 1) * 0.5f);
		}
		else
		{
			mInstance.InvalidNow();
		}
	}

	private string mText;
	public string Text
	{
		set
		{
			mText = value;
		}
		get
		{
			return mText;
		}
	}
	private int mFontSize;
	public int FontSize
	{
		set
		{
			mFontSize = value;
		}
		get
		{
			return mFontSize;
		}
	}

	private string mColor;
	public string Color
	{
		set
		{
			mColor = value;
		}
	}

	private Vector3 mBegin;
	public Vector3 Begin
	{
		get
		{
			return mBegin;
		}
		set
		{
			mBegin = value;
		}
	}

	private Vector3 mAfter;
	public Vector3 After
	{
		get
		{
			return mAfter;
		}
		set
		{
			mAfter = value;
		}
	}

	public void Close()
	{
		Destroy(this.gameObject);
		--mCount;
	}

    private string mType;
}
