/*
 * Drives one hero card in the team battle view: Start looks up its child widgets, and CommitData
 * fills the name, body texture, full HP bar and flag from a BattleCardValue. Nickname and Cname
 * must be set before CommitData runs, because it reads both. Free walking goes through MoveTo,
 * which sets a target, a duration and a velocity; Update then steps the card each frame until the
 * time runs out and fires onMoveFinish. The tween moves (channel, center, original) share
 * mSavePosition as their return point. MoveToDead spins the card off screen and destroys it.
 */
using System;
using UnityEngine;

public class UIBattleTeamHeroRender : UIScriptBehaviour
{
	private UITexture mBody;

	private UILabel mNickName;

	private UISprite mProgressSprite;

	private UIProgressBar mHPProgressBar;

	private Animation mAnimation;

	private GameObject mExitTips;

	private UILabel mStreak;

	private UISprite mSprCname;

	private int mChannel;

	private bool mIdle;

	private float mMoveTime;

	private Vector3 mMoveSpeed;

	private Vector3 mMoveTarget;

	private bool mIsDead;

	private long mMaxHP;

	private long mCurrentHP;

	private string mName;

	private string mCname;

	private Vector3 mSavePosition;

	private int mWinStreak;

	private BattleDirection mDirection;

	private const float MoveSpeed = 200f;

	public EventDelegate.Callback onMoveFinish;

	protected override void Start()
	{
		mBody = UnityHelper.Get<UITexture>(base.transform, "Body");
		mNickName = UnityHelper.GetLabel(base.transform, "Name");
		mSprCname = UnityHelper.GetSprite(base.transform, "Cname");
		mHPProgressBar = UnityHelper.Get<UIProgressBar>(base.transform, "TopLevel/HPProgressBar");
		mProgressSprite = UnityHelper.GetSprite(mHPProgressBar, "Foreground");
		mExitTips = UnityHelper.GetObject(base.transform, "ExitTips");
		mStreak = UnityHelper.GetLabel(base.transform, "Label");
		base.Start();
		mWinStreak = 0;
		// Update only runs if a MoveTo came before Start; otherwise it would hit its finish branch
		// at once and snap the card to a zero mMoveTarget.
		base.enabled = (mMoveTime > 0f);
	}

	protected override void CommitData()
	{
		BattleCardValue battleCardValue = this.mData as BattleCardValue;
		if (battleCardValue != null)
		{
			XmlHero xmlHero = XmlModel.Get<XmlHero>(battleCardValue.hero_id);
			if (xmlHero == null)
			{
				return;
			}
			string text = this.mName;
			// Puts a newline between every character so the name reads vertically, so "Ann"
			// becomes "A\nn\nn". Going from the end keeps earlier indices valid, and i > 0 avoids
			// a leading break. A one-character or empty name is left unchanged, but a null name
			// throws on Length.
			for (int i = text.Length - 1; i > 0; i--)
			{
				text = text.Insert(i, "\n");
			}
			this.mNickName.text = text;
			this.mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
			this.mMaxHP = battleCardValue.hp;
			this.mCurrentHP = battleCardValue.hp;
			this.mHPProgressBar.value = 1f;
			// A Cname of "1", "2" or "3" picks the flag_s, flag_a or flag_b sprite; any other
			// value clears the sprite.
			this.mSprCname.spriteName = ((this.mCname == "1") ? "flag_s" : ((this.mCname == "2") ? "flag_a" : ((!(this.mCname == "3")) ? string.Empty : "flag_b")));
		}
	}

	private void Update()
	{
		// Each frame takes the elapsed time off the budget that MoveTo set, and moves by velocity
		// times delta while time remains.
		this.mMoveTime -= Time.deltaTime;
		if (this.mMoveTime > 0f)
		{
			Vector3 b = this.mMoveSpeed * Time.deltaTime;
			base.transform.localPosition += b;
		}
		else
		{
			this.WalkFinish();
			base.enabled = false;
			this.mSavePosition = base.transform.localPosition;
			// Snaps to the exact target so that rounding in the per-frame steps leaves no gap.
			base.transform.localPosition = this.mMoveTarget;
			if (this.onMoveFinish != null)
			{
				this.onMoveFinish();
				// The callback is cleared after it runs, so it fires once per move.
				this.onMoveFinish = null;
			}
		}
	}

	private void WalkStart()
	{
		if (this.mAnimation == null)
		{
			this.mAnimation = base.GetComponent<Animation>();
		}
		this.mAnimation.enabled = true;
		this.mAnimation.Play("CardMove");
	}

	private void WalkFinish()
	{
		if (this.mAnimation == null)
		{
			this.mAnimation = base.GetComponent<Animation>();
		}
		base.transform.localScale = Vector3.one;
		this.mAnimation.enabled = false;
		this.mAnimation.Stop();
	}

	public Vector3 GetPosition(Transform parent)
	{
		return parent.InverseTransformPoint(base.transform.position);
	}

	public void MoveToChannel(int channel)
	{
		// channel % 3 gives a column of 0, 1 or 2, so x is -180, 0 or 180. For example, channel 4
		// gives 1, so x is 0. The LeftRight side sits at y = -200 and the other side at 200.
		float y = (this.mDirection != BattleDirection.LeftRight) ? 200f : -200f;
		Vector3 vector = new Vector3(-180f + (float)(channel % 3 * 180), y, 0f);
		TweenPosition tweenPosition = TweenPosition.Begin(base.gameObject, 0.3f, vector);
		tweenPosition.method = UITweener.Method.EaseOut;
		this.mSavePosition = vector;
	}

	public void MoveToCenter(EventDelegate.Callback onFinish)
	{
		Vector3 vector = default(Vector3);
		vector.x = this.mSavePosition.x;
		// Keeps the column x from the saved position and moves to y = 80, or -80 for LeftRight.
		vector.y = ((this.mDirection != BattleDirection.LeftRight) ? 80f : -80f);
		TweenPosition tweenPosition = TweenPosition.Begin(base.gameObject, 0.3f, vector);
		tweenPosition.method = UITweener.Method.EaseIn;
		if (onFinish != null)
		{
			// The true flag makes NGUI drop the callback after its first call.
			EventDelegate.Add(tweenPosition.onFinished, onFinish, true);
		}
	}

	public void MoveToOriginal()
	{
		TweenPosition tweenPosition = TweenPosition.Begin(base.gameObject, 0.3f, this.mSavePosition);
		tweenPosition.method = UITweener.Method.EaseOut;
	}

	public void MoveToDead()
	{
		this.mIsDead = true;
		// The sign sets the direction: LeftRight spins +360 and drops to y = -700, and the other
		// side spins -360 and rises to 700. The spin loops every 0.3 s while the 1.5 s fall runs,
		// and then the object is destroyed.
		float num = (this.mDirection != BattleDirection.LeftRight) ? -1f : 1f;
		TweenRotation tweenRotation = UITweener.Begin<TweenRotation>(base.gameObject, 0.3f);
		tweenRotation.from = new Vector3(0f, 0f, 0f);
		tweenRotation.to = new Vector3(0f, 0f, 360f * num);
		tweenRotation.style = UITweener.Style.Loop;
		Vector3 localPosition = base.transform.localPosition;
		localPosition.y = -700f * num;
		TweenPosition tweenPosition = TweenPosition.Begin(base.gameObject, 1.5f, localPosition);
		tweenPosition.method = UITweener.Method.EaseOut;
		EventDelegate.Add(tweenPosition.onFinished, delegate
		{
			UnityEngine.Object.Destroy(base.gameObject);
		});
	}

	public void MoveTo(Vector3 position)
	{
		Vector3 vector = position - base.transform.localPosition;
		this.mMoveTarget = position;
		// The duration is the distance / 200, and the velocity is 200 along the direction of
		// travel. For example, 400 units takes 2 s. A zero distance gives zero time, so the next
		// Update finishes at once.
		this.mMoveTime = vector.magnitude / 200f;
		this.mMoveSpeed = vector.normalized * 200f;
		base.enabled = true;
		this.WalkStart();
	}

	public void SetMaxHP(int value)
	{
		this.mMaxHP = (long)value;
		// This is float division, so a zero max gives an infinite or NaN value rather than an
		// exception.
		this.mHPProgressBar.value = (float)this.mCurrentHP / (float)this.mMaxHP;
	}

	public void SetHP(long value)
	{
		this.mCurrentHP = value;
		float value2 = (float)this.mCurrentHP / (float)this.mMaxHP;
		this.mHPProgressBar.value = value2;
		// Below 20% the bar switches to the hpline sprite; nothing here switches it back.
		if (value2 < 0.2f)
		{
			this.mProgressSprite.spriteName = "hpline";
		}
	}

	public void SavePosition()
	{
		this.mSavePosition = base.transform.localPosition;
	}

	public void ShowExit()
	{
		this.mExitTips.SetActive(true);
	}

	public void SetWinStreak(bool value)
	{
		// This is the same "Label" object that mStreak shows.
		GameObject @object = UnityHelper.GetObject(base.transform, "Label");
		@object.SetActive(value);
	}

	public void Streak()
	{
		// Only the LeftRight card counts wins; after three calls the label shows 3/4 in green.
		if (this.mDirection == BattleDirection.LeftRight)
		{
			this.mWinStreak++;
			this.mStreak.text = "連勝：[00ff00]" + this.mWinStreak + "/4[-]";
		}
	}

	public string Nickname
	{
		get
		{
			return this.mName;
		}
		set
		{
			this.mName = value;
		}
	}

	public BattleDirection Direction
	{
		get
		{
			return this.mDirection;
		}
		set
		{
			this.mDirection = value;
		}
	}

	public int Channel
	{
		get
		{
			return this.mChannel;
		}
		set
		{
			this.mChannel = value;
		}
	}

	public bool Idle
	{
		get
		{
			return this.mIdle;
		}
		set
		{
			this.mIdle = value;
		}
	}

	public bool IsDead
	{
		get
		{
			return this.mIsDead;
		}
	}

	public float MoveTime
	{
		get
		{
			return this.mMoveTime;
		}
	}

	public string Cname
	{
		get
		{
			return this.mCname;
		}
		set
		{
			this.mCname = value;
		}
	}
}
