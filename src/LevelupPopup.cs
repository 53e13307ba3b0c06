/*
 * Displays a level-up popup that compares the user's previous and current level. Show creates one
 * instance from a prefab on the first call, opens it through PopupManager, stores the onClose
 * callback and requests a refresh. CommitData then fills the labels from GlobalModel's user, plays
 * a star effect and starts ShowScaleItem. ShowScaleItem pulses the text sprites in turn and
 * schedules an automatic removal after 5 seconds. The Confirm button removes the popup earlier
 * through Close, which also runs the stored onClose.
 */
using UnityEngine;

public class LevelupPopup : UIAutoCommitBehaviour
{
	private static LevelupPopup mInstanse = null;

	private UILabel mLevel;
	private UILabel mNewLevel;
	private UILabel mTitle;
	private UIGrid mGrid;
    private UILabel mGoldNum;
    private GameObject mHeroNumber;

    private UILabel mStartEnduNum;
    private UILabel mEndEnduNum;
    private UILabel mStartHeroNum;
    private UILabel mEndHeroNum;
	private UISprite[] mTexts;
	/// <summary>
	/// Index of the text sprite pulsed next; it cycles through 0, 1 and 2.
	/// </summary>
	private int mTweenIndex;
	
    private EventDelegate.Callback onClose;

	protected override void Start()
	{
		mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
		mLevel = UnityHelper.GetLabel(transform, "LevelNumber/Value");
		mNewLevel = UnityHelper.GetLabel(transform, "LevelNumber/NewValue");
		mTitle = UnityHelper.GetLabel(mGrid, "EnduNumber/Label");
        mGoldNum = UnityHelper.GetLabel(transform, "LevelReward/Value");
		 mHeroNumber= UnityHelper.GetObject(mGrid, "HeroNumber");
        mStartEnduNum= UnityHelper.GetLabel(mGrid, "EnduNumber/Start");
        mEndEnduNum = UnityHelper.GetLabel(mGrid, "EnduNumber/End");
        mStartHeroNum = UnityHelper.GetLabel(mGrid, "HeroNumber/Start");
        mEndHeroNum = UnityHelper.GetLabel(mGrid, "HeroNumber/End");

		GameObject textContainer = UnityHelper.GetObject(transform, "Text");
		// ShowScaleItem indexes up to 2, so this container needs at least three sprites.
		mTexts = textContainer.GetComponentsInChildren<UISprite>();

        UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
		EventDelegate.Add(confirm.onClick, Close);

		// Flagged invalid before base.Start runs, so the first commit fills the view.
		mInvalidate = true;

		base.Start();
	}

	protected override void CommitData()
	{
		UserValue userData = GlobalModel.GetUser();

		// The previous level is taken as one below the current level; example: at level 10 the
		// popup shows 9 and 10.
		int oldLevel = userData.level - 1;

		// The count returned for -1 is compared with the count for the old level, and the
		// hero-number row appears only when they differ.
		int complexHeroNumber = userData.GetLineupHeroCount(-1);

		int oldHeroNumber = userData.GetLineupHeroCount(oldLevel);
        
			
		mHeroNumber.SetActive(oldHeroNumber == complexHeroNumber ? false : true);
		if (oldHeroNumber!= complexHeroNumber)
		{
			mStartHeroNum.text = oldHeroNumber.ToString();
			mEndHeroNum.text = complexHeroNumber.ToString();
			mHeroNumber.SetActive(true);
		}

		// Repositions after the row may have been shown or hidden, so the grid closes the gap.
		mGrid.Reposition();
		
		mLevel.text = oldLevel.ToString();
		mNewLevel.text = userData.level.ToString();
		mTitle.text = "英雄等級上限: ";
        mStartEnduNum.text = oldLevel.ToString();
        mEndEnduNum.text = userData.level.ToString();


		//闪耀星星特效
		string path = AssetURI.GetEffectPath("130135");
		GameObject template = AssetManager.Load(path);
		GameObject effect = Instantiate(template) as GameObject;
		effect.transform.parent = this.transform;
		effect.transform.localScale = Vector3.one;
		UISprite sprite = effect.GetComponent<UISprite>();
		// Stretched to the full screen height given by Config.RealHeight.
		sprite.height = (int)Config.RealHeight;
		sprite.depth = 9;
		UIAnimation animation = effect.GetComponent<UIAnimation>();
		animation.Play();

		ShowScaleItem();
	}

	private void Open()
	{
		PopupManager.AddPopup(this.gameObject, true);
	}

	private void Close()
	{
		AudioManager.PlayButtonSound();
		PopupManager.RemovePopup(this.gameObject, true);
        if (onClose != null)
        {
            onClose();
        }
    }

	/// <summary>
	/// 闪烁提示文字。
	/// </summary>
	private void ShowScaleItem()
	{
		// Every 0.7 s the current sprite grows to 1.5 over 0.1 s with its depth raised to 9, then
		// shrinks back over 0.1 s and drops to depth 8. The index then advances and the next pulse
		// is scheduled.
		UIDelayCall.Begin(this.gameObject, 0.7f, new EventDelegate.Callback(delegate() {
			mTexts[mTweenIndex].depth = 9;
			GameObject go = mTexts[mTweenIndex].gameObject;
			Vector3 scale = new Vector3(1.5f, 1.5f, 1.5f);
			TweenScale ts = TweenScale.Begin(go, 0.1f, scale);
			ts.method = UITweener.Method.EaseIn;
			// Added as one-shot, so it runs only for this pulse even though TweenScale.Begin
			// reuses the tween component on the same object.
			EventDelegate.Add(ts.onFinished, delegate() {
				scale.Set(1f, 1f, 1f);
				ts = TweenScale.Begin(go, 0.1f, scale);
				ts.method = UITweener.Method.EaseOut;
				EventDelegate.Add(ts.onFinished, delegate() {
					mTexts[mTweenIndex].depth = 8;
				});
			}, true);

			if (++mTweenIndex >= 3)
			{
				mTweenIndex = 0;
			}

			ShowScaleItem();
		}));
		
		// Removes the popup and runs onClose 5 seconds after this call.
		UIDelayCall.Begin(this.gameObject, 5f, new EventDelegate.Callback(delegate() {
			PopupManager.RemovePopup(this.gameObject, true);
            if (onClose != null)
            {
                onClose();
            }
        }));
	}

	public static void Show(EventDelegate.Callback onClose = null)
	{
		if (mInstanse == null)
		{
			GameObject template = AssetManager.LoadAtControls("LevelupPopup");
			GameObject child = Instantiate(template) as GameObject;
			mInstanse = child.GetComponent<LevelupPopup>();
			mInstanse.Open();
		}

        // Replaced on every Show, so only the latest callback runs.
        mInstanse.onClose = onClose;
		mInstanse.InvalidNow();
	}
}
