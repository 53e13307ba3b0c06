/*
 * Scrolls a tall two-part battle background and gives positions for cards laid out on it. Setting
 * Data places the scene at a start offset chosen by its action and loads the scene's sprites. Each
 * Move call then scrolls to the next stage offset at 300 units per second, stepped frame by frame
 * in Update, and calls back once when the target is reached. ChangeScene fades both background
 * parts out, swaps their atlas and scale, and fades them back in. The card and centre helpers map
 * 1-based slot numbers in a three-column grid to local positions, and top-side cards are offset by
 * the scroll of a given stage.
 */
using System;
public class HandUpBattleSceneController : UIAutoCommitBehaviour
{
	public static UnityEngine.Vector3 BottomCardPosition = new UnityEngine.Vector3(-160f, 160f, 0f);

	public static UnityEngine.Vector3 TopCardPosition = new UnityEngine.Vector3(-160f, 263f, 0f);

	public static float HorizontalGap = 160f;

	public static float VerticalGap = 160f;

	/// <summary>
	/// The full scroll offset is RealHeight - 2400, the visible height minus the background height;
	/// stage offsets are fractions of it.
	/// </summary>
	private const float BackgroundHeight = 2400f;

	private const float MoveSpeed = 300f;

	private UnityEngine.GameObject mBackground;

	private UISprite mPart1;

	private UISprite mPart2;

	private EventDelegate.Callback onMoveFinished;

	private float mMoveTime;

	private UnityEngine.Vector3 mMoveSpeed;

	private UnityEngine.Vector3 mMoveTarget;

	private BattleSceneValue mData;

	private float mTimeScale = 1f;

	/// <summary>
	/// Stage counter read by GetMovePosition. It starts at 1 and grows by one on every Move except
	/// under MOVE_NONE.
	/// </summary>
	private int mMoveIndex = 1;

	public float TimeScale
	{
		set
		{
			this.mTimeScale = value;
		}
	}

	public BattleSceneValue Data
	{
		set
		{
			this.mData = value;
			this.InitPosition();
			this.InvalidNow();
		}
	}

	protected override void Start()
	{
		this.mBackground = UnityHelper.GetObject(base.transform, "Background");
		this.mPart1 = UnityHelper.GetSprite(this.mBackground, "Part1");
		this.mPart2 = UnityHelper.GetSprite(this.mBackground, "Part2");
		base.Start();
		// Lets Update run when Move has already set up a move before Start finished.
		if (this.mMoveTime > 0f)
		{
			base.enabled = true;
		}
	}

	protected override void CommitData()
	{
		if (this.mData != null)
		{
			this.Change(this.mData.name);
		}
	}

	private void OnDestroy()
	{
	}

	private void InitPosition()
	{
		UnityEngine.Vector3 localPosition = default(UnityEngine.Vector3);
		// MOVE_NONE starts fully scrolled, MOVE_THREE at the top and MOVE_GUIDE two thirds of the
		// way. Any other action keeps the zero vector.
		if (this.mData.action == BattleSceneValue.Action.MOVE_NONE)
		{
			localPosition.y = Config.RealHeight - 2400f;
		}
		else if (this.mData.action == BattleSceneValue.Action.MOVE_THREE)
		{
			localPosition.y = 0f;
		}
		else if (this.mData.action == BattleSceneValue.Action.MOVE_GUIDE)
		{
			localPosition.y = (Config.RealHeight - 2400f) / 3f * 2f;
		}
		base.transform.localPosition = localPosition;
	}

	private void Update()
	{
		// Scaled time drives both the countdown and the step, so a timeScale of 2 halves a move's
		// duration without changing its path.
		float num = UnityEngine.Time.deltaTime * this.mTimeScale;
		this.mMoveTime -= num;
		if (this.mMoveTime > 0f)
		{
			UnityEngine.Vector3 b = this.mMoveSpeed * num;
			base.transform.localPosition += b;
		}
		else
		{
			base.enabled = false;
			// Snaps to the exact target so that rounding in the per-frame steps never leaves the
			// scene short.
			base.transform.localPosition = this.mMoveTarget;
			if (this.onMoveFinished != null)
			{
				EventDelegate.Callback callback = this.onMoveFinished;
				// Cleared before the call so a callback runs only once per move.
				this.onMoveFinished = null;
				callback();
			}
		}
	}

	private UnityEngine.Vector3 GetMovePosition(int index)
	{
		// Defaults to full scroll. MOVE_THREE splits it into thirds for indexes up to 3, and
		// MOVE_FOUR into quarters up to 4. With a RealHeight of 960 the full offset is -1440, so
		// MOVE_THREE index 2 gives -960 and index 4 gives -1440.
		UnityEngine.Vector3 result = new UnityEngine.Vector3(0f, Config.RealHeight - 2400f, 0f);
		if (this.mData.action == BattleSceneValue.Action.MOVE_THREE && index < 4)
		{
			result.y = result.y / 3f * (float)index;
		}
		else if (this.mData.action == BattleSceneValue.Action.MOVE_FOUR && index < 5)
		{
			result.y = result.y / 4f * (float)index;
		}
		else if (this.mData.action == BattleSceneValue.Action.MOVE_GUIDE && index == 1)
		{
			result.y = result.y / 3f * 2f;
		}
		return result;
	}

	public void Change(string name)
	{
		string battleScenePath = AssetURI.GetBattleScenePath(name);
		UIAtlas atlas = AssetManager.Load<UIAtlas>(battleScenePath);
		this.mPart1.atlas = atlas;
		this.mPart1.spriteName = name + "_1";
		this.mPart2.atlas = atlas;
		this.mPart2.spriteName = name + "_2";
	}

	public void ChangeScene(string name, float scale, float speed, EventDelegate.Callback onFinish = null)
	{
		// Each fade lasts 0.25/speed seconds, so a speed of 2 gives 0.125 s out and 0.125 s in.
		TweenAlpha.Begin(this.mPart1.gameObject, 0.25f / speed, 0f);
		TweenAlpha tween = TweenAlpha.Begin(this.mPart2.gameObject, 0.25f / speed, 0f);
		// The swap waits for the second part's fade-out. Both the swap handler and onFinish are
		// added as one-shot so they fire once.
		EventDelegate.Add(tween.onFinished, delegate
		{
			string battleScenePath = AssetURI.GetBattleScenePath(name);
			UIAtlas atlas = AssetManager.Load<UIAtlas>(battleScenePath);
			this.mPart1.atlas = atlas;
			this.mPart1.spriteName = name + "_1";
			this.mPart2.atlas = atlas;
			this.mPart2.spriteName = name + "_2";
			this.mBackground.transform.localScale = new UnityEngine.Vector3(scale, scale, 1f);
			TweenAlpha.Begin(this.mPart1.gameObject, 0.25f / speed, 1f);
			tween = TweenAlpha.Begin(this.mPart2.gameObject, 0.25f / speed, 1f);
			if (onFinish != null)
			{
				EventDelegate.Add(tween.onFinished, onFinish, true);
			}
		}, true);
	}

	public void Move(float timeScale, EventDelegate.Callback onFinished)
	{
		if (this.mData.action == BattleSceneValue.Action.MOVE_NONE)
		{
			onFinished();
		}
		else
		{
			if (this.mData.action == BattleSceneValue.Action.MOVE_GUIDE)
			{
				// Guide stages 1 and 3 report completion at once without scrolling, so the first
				// real guide scroll uses index 2, which is full scroll.
				if (this.mMoveIndex == 1 || this.mMoveIndex == 3)
				{
					this.mMoveIndex++;
					onFinished();
					return;
				}
			}
			UnityEngine.Vector3 movePosition = this.GetMovePosition(this.mMoveIndex);
			UnityEngine.Vector3 a = movePosition - base.transform.localPosition;
			this.mTimeScale = timeScale;
			this.mMoveTarget = movePosition;
			// Duration is distance over speed, so 480 units take 1.6 s at timeScale 1. A zero
			// distance ends the move on the next frame.
			this.mMoveTime = a.magnitude / 300f;
			this.mMoveSpeed = a.normalized * 300f;
			this.onMoveFinished = onFinished;
			this.mMoveIndex++;
			base.enabled = true;
		}
	}

	public UnityEngine.Vector3 GetBottomCardPosition(int pos)
	{
		// Slots are 1-based, three per row. Pos 5 gives row 1, column 1, so x = -160 + 160 = 0 and
		// y = 160 - 160 = 0.
		int row = (pos - 1) / 3;
		int column = (pos - 1) % 3;
		return new UnityEngine.Vector3
		{
			x = HandUpBattleSceneController.BottomCardPosition.x + (float)column * HandUpBattleSceneController.HorizontalGap,
			y = HandUpBattleSceneController.BottomCardPosition.y - (float)row * HandUpBattleSceneController.VerticalGap
		};
	}

	public UnityEngine.Vector3 GetTopCardPosition(int pos, int index)
	{
		int row = (pos - 1) / 3;
		int column = (pos - 1) % 3;
		UnityEngine.Vector3 result = default(UnityEngine.Vector3);
		UnityEngine.Vector3 movePosition = this.GetMovePosition(index);
		result.x = HandUpBattleSceneController.TopCardPosition.x + (float)column * HandUpBattleSceneController.HorizontalGap;
		// Top-side rows grow upward from RealHeight/2 - 263.
		result.y = Config.RealHeight / 2f - HandUpBattleSceneController.TopCardPosition.y + (float)row * HandUpBattleSceneController.VerticalGap;
		// Subtracting the offset for that stage expresses the point relative to the scene as it
		// sits after scrolling to that stage.
		return result - movePosition;
	}

	public UnityEngine.Vector3 GetBottomCenerPosition()
	{
		return new UnityEngine.Vector3
		{
			y = -Config.RealHeight / 2f + 600f
		};
	}

	public UnityEngine.Vector3 GetTopCenterPosition()
	{
		return new UnityEngine.Vector3
		{
			y = Config.RealHeight / 2f - 233f
		};
	}
}
