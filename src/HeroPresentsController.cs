/*
 * Drives the hero presents screen: it lays out its panels by screen height, subscribes to
 * HeroPresentsModel and asks it for data, then fills time, description, progress and reward list
 * when the model reports success. Start runs InitView before InitEvent, so every widget exists
 * before the request can answer, and OnDestroy drops the subscription. Subclasses can extend
 * InitView and OnDestroy.
 */
using UnityEngine;

/// <summary>
/// 英雄转生  抽将系统
/// </summary>
public class HeroPresentsController : UIScriptBehaviour {
    protected HeroPresentsModel mHeroPresentsModel;

    protected GameObject mActivityDesc;
    protected GameObject mActivityProgress;
    protected GameObject mActivityReward;
    protected GameObject mReward;

    protected UILabel mActivityTime;                        //活动时间
    protected UILabel mDescription;                         //活动描述
    protected UILabel mRewardConditions;                    //奖品领取条件
    protected UILabel mProgressLabel;                       //进度条数字
    protected UILabel mCompleteLabel;                       //已领取完毕
    protected UITexture mRole;                              //角色
    protected UISprite mTitle;                              //标题

    protected UIProgressBar mProgressBar;                   //进度条
    protected UIPanel mScrollPanel;                         //滚动窗口
    protected UIListContent mListContent;                   //装载物品滚动条的容器

    protected override void Start() {
        InitView();
        InitEvent();
        base.Start();
    }

    /// <summary>
    /// Checks the model because InitEvent may never have run; removing the observer keeps the model
    /// from calling back into a destroyed view.
    /// </summary>
    protected virtual void OnDestroy() {
        if (mHeroPresentsModel != null) {
            mHeroPresentsModel.RemoveObserver(HeroPresentsType.GET_HERO_PRESNETS_VALUE_SUCCEED,
                                               OnGetHeroPresentsValueSucceed);
        }
    }

    protected virtual void InitView() {
        mActivityDesc = UnityHelper.GetObject(transform, "ActivityDesc");
        mActivityProgress = UnityHelper.GetObject(transform, "ActivityProgress");
        mActivityReward = UnityHelper.GetObject(transform, "ActivityReward");
        mReward = UnityHelper.GetObject(mActivityReward, "Reward");

        mActivityTime = UnityHelper.GetLabel(transform, "ActivityTime");
        mDescription = UnityHelper.GetLabel(mActivityDesc, "Description");
        mRewardConditions = UnityHelper.GetLabel(mReward, "RewardConditions");
        mCompleteLabel = UnityHelper.GetLabel(mActivityReward, "CompleteLabel");

        mProgressLabel = UnityHelper.GetLabel(mActivityProgress, "ProgressLabel");
        mRole = UnityHelper.Get<UITexture>(transform, "Role");
        mTitle = UnityHelper.GetSprite(transform, "Title");
        mProgressBar = UnityHelper.Get<UIProgressBar>(mActivityProgress, "ProgressBar");
        mScrollPanel = UnityHelper.Get<UIPanel>(mReward, "ScrollPanel");

        // The list sits somewhere under the scroll panel, so it is found by component rather than
        // by path.
        mListContent = mScrollPanel.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("PresentsRewardItemRenderer", "Controls");

        // Called last because layout moves widgets fetched above.
        layout();
    }

    private void InitEvent() {
        mHeroPresentsModel = ModelManager.GetModel<HeroPresentsModel>();
        mHeroPresentsModel.AddObserver(HeroPresentsType.GET_HERO_PRESNETS_VALUE_SUCCEED,
                                        OnGetHeroPresentsValueSucceed);
        mHeroPresentsModel.DoGetHeroPresents();
    }

    /// <summary>
    /// Positions hang off the screen height: with RealHeight 960 the reward block sits at y -720,
    /// progress at -590, the role at -440 and the description at -410.
    /// </summary>
    private void layout() {
        mActivityReward.transform.localPosition = new Vector3(0, -Config.RealHeight + 240, 0);
        mActivityProgress.transform.localPosition = new Vector3(-213,
                                                                 mActivityReward.transform.localPosition.y + 130, 0);

        // Wider screens (aspect above 0.7) shrink the role and description to 0.8 scale; the
        // role's position is the same either way.
        if (Config.Aspect > 0.7f) {
            mRole.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            mActivityDesc.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            mRole.transform.localPosition = new Vector3(160, -Config.RealHeight / 2 + 40, 0);
        } else {
            mRole.transform.localPosition = new Vector3(160, -Config.RealHeight / 2 + 40, 0);
        }

        mActivityDesc.transform.localPosition = new Vector3(-127, mRole.transform.localPosition.y + 30, 0);
    }
    private void OnGetHeroPresentsValueSucceed(object data) {
        mActivityTime.text = "[00FF00]活動時間: " + mHeroPresentsModel.heroPresentsValue.time_str;
        mDescription.text = mHeroPresentsModel.heroPresentsValue.desc;
        // Remaining draws are next_count minus count, e.g. 10 and 3 give 7; text uses NGUI color
        // tags closed by [-].
        mRewardConditions.text = "[000000]再抽取[-][00ff00]" +
                                  (mHeroPresentsModel.heroPresentsValue.next_count
                                   - mHeroPresentsModel.heroPresentsValue.count) + "[-][000000]次法力無邊後即可獲得[-]";

        // Before the goal the count shows red and the reward panel is visible; once count reaches
        // next_count the count turns green and the completed label replaces the reward panel.
        if (mHeroPresentsModel.heroPresentsValue.count < mHeroPresentsModel.heroPresentsValue.next_count) {
            mProgressLabel.text = "[FF0000]" + mHeroPresentsModel.heroPresentsValue.count + "[-]" +
                                   "[00FF00]/" + mHeroPresentsModel.heroPresentsValue.next_count + "[-]";
            mCompleteLabel.gameObject.SetActive(false);
            mReward.SetActive(true);
        } else {
            mProgressLabel.text = "[00FF00]" + mHeroPresentsModel.heroPresentsValue.count + "[-]" +
                                   "[00FF00]/" + mHeroPresentsModel.heroPresentsValue.next_count + "[-]";
            mCompleteLabel.gameObject.SetActive(true);
            mReward.SetActive(false);
        }
        // The float cast keeps the ratio fractional: 3 of 10 gives 0.3 rather than integer 0.
        mProgressBar.value = mHeroPresentsModel.heroPresentsValue.count /
                              (float)mHeroPresentsModel.heroPresentsValue.next_count;
        // Rebuilt on every reply, which empties the previous collection in the model.
        mListContent.DataProvider = mHeroPresentsModel.GetPresentsRewardCollection();
    }
}
