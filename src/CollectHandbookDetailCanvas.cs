/*
 * Detail view for one handbook. Its left list holds activatable cells and its right list holds
 * achievement milestones, both loaded from the model's selected handbook. Clicking an activatable
 * cell records the cell's position and the milestone the current count falls in. It then sends
 * DoHandbookActivating and raises an overlay that blocks input. Outside code later calls
 * UpdateActivateNumber to mark the cell active and reload the milestones, and ShowActivityEffect
 * to fly three sprites from the cell to the milestone. The last sprite's step plays the milestone
 * effect and lifts the overlay. Tapping a milestone writes its bonuses into the shared tips label.
 */
using System;
using UnityEngine;

public class CollectHandbookDetailCanvas : UIScriptBehaviour
{
    private GameObject mLeft;
    private GameObject mRight;
    private UIListContent mLeftListContent;
    private UIListContent mRightListContent;
    private UISprite mTips;
    private UILabel mTipsLabel;
    private ICollectActivityModel mModel;
    private UICollectAchievementItemRenderer[] mAchievements;
    private UIPanel mLeftListPanel;
    private UIPanel mRightListPanel;
    private UIAnimation mFlyEffect1;
    private UIAnimation mFlyEffect2;
    private UIAnimation mFlyEffect3;
    /// <summary>
    /// A 1-based position in the left list; UpdateActivateNumber reads DataProvider[mActivityIndex
    /// - 1].
    /// </summary>
    private int mActivityIndex;
    /// <summary>
    /// A 1-based position in the right list, set by GetSuccessEffectIndex and converted back to
    /// 0-based in ShowActivityEffect.
    /// </summary>
    private int mAddAchievementIndex;
    private GameObject mOverlay;
    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mLeft = UnityHelper.GetObject(this.transform,"Left");
        mRight = UnityHelper.GetObject(this.transform, "Right");
        mLeftListPanel = UnityHelper.Get<UIPanel>(mLeft,"Background/ScrollView");
        mLeftListContent = mLeftListPanel.GetComponentInChildren<UIListContent>();
        mLeftListContent.ItemRenderer = AssetManager.LoadAtModule("CollectHandbookCellItemRenderer", "CollectActivity");
        mLeftListContent.eventHandler = OnEventType;
        Vector4 leftClipRegion = mLeftListPanel.baseClipRegion;
        // The clip height follows the screen, and y = -w/2 keeps the top edge in place. For
        // example, a RealHeight of 1280 gives w = 1000, y = -500 and a background 1020 high.
        leftClipRegion.w = Config.RealHeight - 280;
        leftClipRegion.y = -leftClipRegion.w / 2;
        mLeftListPanel.baseClipRegion = leftClipRegion;
        UISprite leftUISprite = UnityHelper.GetSprite(mLeft, "Background");
        leftUISprite.height = (int)(leftClipRegion.w + 20);

        mRightListPanel = UnityHelper.Get<UIPanel>(mRight, "Background/ScrollView");
        mRightListContent = mRightListPanel.GetComponentInChildren<UIListContent>();
        mRightListContent.ItemRenderer = AssetManager.LoadAtModule("CollectAchievementItemRenderer", "CollectActivity");
        mRightListContent.eventHandler = OnEventType;
        Vector4 rightClipRegion = mRightListPanel.baseClipRegion;
        // Uses the same scheme with a 400 margin. For example, a RealHeight of 1280 gives w = 880,
        // y = -440, a background 940 high and an inner panel 902 high.
        rightClipRegion.w = Config.RealHeight - 400;
        rightClipRegion.y = -rightClipRegion.w / 2;
        mRightListPanel.baseClipRegion = rightClipRegion;
        UISprite rightUISprite = UnityHelper.GetSprite(mRight, "Background");
        rightUISprite.height = (int)(rightClipRegion.w + 60);
        UISprite rightUISpriteChild = UnityHelper.GetSprite(mRight, "Background/Panel");
        rightUISpriteChild.height = rightUISprite.height - 38;

        mTips = UnityHelper.GetSprite(mRight, "Tips/Background");
        mTipsLabel = UnityHelper.GetLabel(mTips, "Label");

        mFlyEffect1 = UnityHelper.Get<UIAnimation>(transform, "ActivityEffect/Effect1");
        mFlyEffect2 = UnityHelper.Get<UIAnimation>(transform, "ActivityEffect/Effect2");
        mFlyEffect3 = UnityHelper.Get<UIAnimation>(transform, "ActivityEffect/Effect3");
        mOverlay = UnityHelper.GetObject(transform, "BoxColider/Overlay");
    }

    private void InitEvent()
    {
        mModel = ModelManager.GetModel("CollectActivityModel") as ICollectActivityModel;
    }

    protected override void CommitData()
    {
        mLeftListContent.DataProvider = mModel.GetListHandbookCellByType(mModel.SelectedHandbookId);
        mRightListContent.DataProvider = mModel.GetListAchievementByType(mModel.SelectedHandbookType, mModel.SelectedHandbookId);
        //将成就缓存起来，便于以后直接通过‘激活动画’获取成就
        mAchievements = null;
        // Cached in child order so the achievement effect can be found by the same index as its
        // data row.
        mAchievements = mRightListContent.GetComponentsInChildren<UICollectAchievementItemRenderer>();
    }

    //子类事件
    private void OnEventType(string type ,object data)
    {
        if (type == CollectActivityEventType.ON_CLICK_ACTIVATE)
        {
            HandbookListCellValue value = data as HandbookListCellValue;
            mActivityIndex = value.index;
            // Runs before the request is sent, so the target milestone is computed from the count
            // as it was before this activation.
            GetSuccessEffectIndex();
            ASObject asObj = new ASObject();
            asObj["handbook_cell_id"] = value.xmlHandbookCell.id;
            mModel.DoHandbookActivating(asObj);
            // The overlay stays up until ShowActivityEffect's last delayed step or
            // ActivatingFailed turns it off.
            mOverlay.SetActive(true);
        }
        else if (type == CollectActivityEventType.ON_CLICK_ACHIEVEMENT)
        {
            CollectAchievementItemValue achievementValue = data as CollectAchievementItemValue;
            // couple_group has the form "threshold:id,amount;id,amount". For example,
            // "5:101,20;102,3" gives a threshold of 5 and two bonus entries.
            string[] nextGroup = achievementValue.couple_group.Split(':');
            // All lines turn green once activityNum has reached the threshold.
            string color = (achievementValue.activityNum >= int.Parse(nextGroup[0])) ? ColorConfig.GreenString : ColorConfig.WhiteString;
            string str = string.Empty;
            string[] addGroup = nextGroup[1].Split(';');
            for (int i = 0; i < addGroup.Length; i++)
            {
                string[] group = addGroup[i].Split(',');
                // Entries whose id has no XmlNumericBaseCell are skipped and leave no blank line.
                XmlNumericBaseCell xmlNumeric = XmlModel.Get<XmlNumericBaseCell>(group[0]);
                if (xmlNumeric == null)
                {
                    continue;
                }
                if (str != string.Empty)
                {
                    str += "\n";
                }
                str += color + xmlNumeric.display + ": +" + group[1];
                // Numeric types 2 and 3 are shown with a percent sign.
                if (xmlNumeric.num_type == 2 || xmlNumeric.num_type == 3)
                {
                    str += "%";
                }
            }
            mTipsLabel.text = str;
            mTips.alpha = 1;
        }
    }

    public void UpdateActivateNumber()
    {
        // Marks the clicked cell as activated (status 1) in place, so the list redraws only that
        // item.
        HandbookListCellValue value = mLeftListContent.DataProvider[mActivityIndex - 1] as HandbookListCellValue;
        value.status = 1;

        mLeftListContent.DataProvider.UpdateItem(value);
        // The milestones are reloaded from the model so that activityNum and the progress bars
        // reflect the new count.
        mRightListContent.DataProvider = mModel.GetListAchievementByType(mModel.SelectedHandbookType, mModel.SelectedHandbookId);
    }

    private void GetSuccessEffectIndex()
    {
        mAchievements = null;
        mAchievements = mRightListContent.GetComponentsInChildren<UICollectAchievementItemRenderer>();
        // Finds the first milestone whose range holds the count, meaning cur <= activityNum <
        // next, and stores its 1-based position. For example, with thresholds 0, 3 and 6 and
        // activityNum 4, the second row matches and the index becomes 2. If no row matches, the
        // previous index is kept.
        for (int i = 0; i < mRightListContent.DataProvider.Count; i ++ )
        {
            CollectAchievementItemValue value = mRightListContent.DataProvider[i] as CollectAchievementItemValue;
            string[] curGroup = value.couple_group.Split(':');
            string[] nextGroup = value.nextCouple_group.Split(':');
            if(value.activityNum >= int.Parse(curGroup[0]) && value.activityNum < int.Parse(nextGroup[0]))
            {
                mAddAchievementIndex = i + 1;
                break;
            }
        }
    }

    public void ShowActivityEffect()
    {
        // Local heights of the target milestone and the source cell, adjusted for each list's
        // scroll. For example, with index 2, mActivityIndex 1 and no scroll, these are -465 and
        // -235.
        float anchoredPosition = -225 - 120 * mAddAchievementIndex - mRightListPanel.clipOffset.y;
        float anchoredPositionActivity = -235 - 150 * (mActivityIndex - 1) - mLeftListPanel.clipOffset.y;
        // The square root of (vertical gap × the cell's distance from -551) plus 248². Continuing
        // the example, sqrt(230 × 316 + 61504) is about 366.3, so time is about 0.61 s at 600
        // units per second.
        double distance = System.Math.Sqrt(((System.Math.Abs(anchoredPosition - anchoredPositionActivity)) * (System.Math.Abs(-551 - anchoredPositionActivity))+ 248 * 248));
        float time = (float)distance / 600;
        mFlyEffect1.gameObject.SetActive(true);
        mFlyEffect2.gameObject.SetActive(true);
        mFlyEffect3.gameObject.SetActive(true);
        // All three sprites start at x = -110 at the cell's height and tween to x = 138 at the
        // milestone's height.
        mFlyEffect1.transform.localPosition = new Vector3(-110,anchoredPositionActivity,0);
        mFlyEffect2.transform.localPosition = new Vector3(-110, anchoredPositionActivity, 0);
        mFlyEffect3.transform.localPosition = new Vector3(-110, anchoredPositionActivity, 0);
        TweenPosition TweenFly = TweenPosition.Begin(mFlyEffect1.gameObject, time, new Vector3(138, anchoredPosition, 0));
        TweenFly.method = UITweener.Method.EaseIn;
        EventDelegate.Add(TweenFly.onFinished, () =>
        {
            mFlyEffect1.gameObject.SetActive(false);
        });
        // The second and third sprites start at time/3 and 2·time/3, about 0.20 s and 0.41 s in
        // the example.
        UpdateManager.GetInstance().DelayCall(()=>{
            TweenPosition TweenFly2 = TweenPosition.Begin(mFlyEffect2.gameObject, time, new Vector3(138, anchoredPosition, 0));
            TweenFly2.method = UITweener.Method.EaseIn;
            EventDelegate.Add(TweenFly2.onFinished, () =>
            {
                mFlyEffect2.gameObject.SetActive(false);
            });
        }, time / 3);
        UpdateManager.GetInstance().DelayCall(()=>{

            TweenPosition TweenFly3 = TweenPosition.Begin(mFlyEffect3.gameObject, time, new Vector3(138, anchoredPosition, 0));
            TweenFly3.method = UITweener.Method.EaseIn;
            EventDelegate.Add(TweenFly3.onFinished, () =>
            {
                mFlyEffect3.gameObject.SetActive(false);
            });
            // Runs when the third sprite starts, not when it lands. Index - 1 maps back to the
            // cached renderer, which assumes the renderer order matches the data order.
            mAchievements[mAddAchievementIndex - 1].ShowAchievementEffect();
            mOverlay.gameObject.SetActive(false);
        }, time / 3 * 2);
    }

    /// <summary>
    /// CollectHandbookCanvas uses this to clear the overlay when it hides or reopens the detail.
    /// </summary>
    public GameObject Overlay
    {
        get
        {
            return mOverlay;
        }
        set
        {
            mOverlay = value;
        }
    }
}
