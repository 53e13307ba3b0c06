/*
 * Drives the city boss screen. Start wires up child widgets and button handlers, subscribes to
 * four CityBossModel notifications, asks the model to initialize and check the guide, and renders
 * the model's current Info at once. OnInitSucceed turns a CityBossInfoValue into the stars,
 * counters, reward texts and button states, and starts a one-second OnTimer countdown while cdtime
 * is positive. The puzzle panel is created on first use, filled by OnGetPuzzleSucceed and updated
 * by OnInsertSucceed, whose reward path plays a full-screen effect first. Fighting subscribes to
 * BattleModel for one battle, then reinitializes, and on victory it opens the puzzle; OnDestroy
 * undoes the subscriptions and the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class CityBossController : Controller
{
    private UISprite mImage;
    private UIGrid mStarGrid;
    /// <summary>
    /// Star sprites under the grid, collected once in Start; GetComponentsInChildren without the
    /// include-inactive flag only collects stars that are active at that moment.
    /// </summary>
    private UISprite[] mStars;
    private GameObject mFinished;
    private UILabel mColdTime;
    private UILabel mFightTimes;
    private UILabel mTotalReward;
    private UILabel mRewardTips;
    private UILabel mFightReward;
    private UILabel mCostLabel;
    private UILabel mGetRewardTips;
    private UILabel mFightTips;
    private UILabel mFightLabel;
    private GameObject mPuzzleRedDot;
    private UIButton mGetReward;
    private UIButton mFightBoss;
    private CityBossPuzzle mPuzzle;
    /// <summary>
    /// Latest info shown on screen; OnTimer and OnGetRewardSucceed change it in place, so the
    /// screen reflects those local edits until the next INIT_SUCCEED replaces it.
    /// </summary>
    private CityBossInfoValue mData;

    /// <summary>
    /// Also serves as the cleanup flag: OnDestroy only unsubscribes while this is non-null, and
    /// clears it afterwards.
    /// </summary>
    private CityBossModel mModel;
    private GlobalModel mGlobalModel;

    protected override void Start()
    {
        GameObject top = UnityHelper.GetObject(transform, "Top");
        GameObject center = UnityHelper.GetObject(transform, "Center");
        GameObject bottom = UnityHelper.GetObject(transform, "Bottom");

        mImage = UnityHelper.GetSprite(center, "Image");
        mStarGrid = UnityHelper.Get<UIGrid>(center, "Stars");
        mStars = mStarGrid.GetComponentsInChildren<UISprite>();
        mFinished = UnityHelper.GetObject(center, "Finished");
        mColdTime = UnityHelper.GetLabel(center, "ColdTime");

        mFightTimes = UnityHelper.GetLabel(bottom, "FightTimes");
        mTotalReward = UnityHelper.GetLabel(bottom, "TotalReward");
        mRewardTips = UnityHelper.GetLabel(bottom, "RewardTips");
        mFightReward = UnityHelper.GetLabel(bottom, "FightBoss/FightReward");
        mFightTips = UnityHelper.GetLabel(bottom, "FightBoss/FightTips");
        mFightLabel = UnityHelper.GetLabel(bottom, "FightBoss/Label");
        mCostLabel = UnityHelper.GetLabel(bottom, "CostLabel");

        UIButton btnBack = UnityHelper.GetButton(top, "Back");
        UIButton btnPuzzle = UnityHelper.GetButton(bottom, "PuzzleNav");
        // Red-dot child of the puzzle button, shown when direct entry 12310 exists with a positive
        // num; refreshed after each init and each insert.
        mPuzzleRedDot = UnityHelper.GetObject(btnPuzzle, "Sprite");
        mGetReward = UnityHelper.GetButton(bottom, "GetReward");
        mFightBoss = UnityHelper.GetButton(bottom, "FightBoss");
        mGetRewardTips = UnityHelper.GetLabel(mGetReward, "Tips");

        EventDelegate.Add(btnPuzzle.onClick, OnClickPuzzle);
        EventDelegate.Add(btnBack.onClick, OnClickBack);
        EventDelegate.Add(mGetReward.onClick, OnClickGetReward);
        EventDelegate.Add(mFightBoss.onClick, OnClickFightBoss);

        mModel = ModelManager.GetModel<CityBossModel>();
        mModel.AddObserver(CityBossEventType.INIT_SUCCEED, OnInitSucceed);
        mModel.AddObserver(CityBossEventType.GET_PUZZLE_SUCCEED, OnGetPuzzleSucceed);
        mModel.AddObserver(CityBossEventType.INSERT_SUCCEED, OnInsertSucceed);
        mModel.AddObserver(CityBossEventType.GET_REWARD_SUCCEED, OnGetRewardSucceed);

        mModel.DoInitialize();
        mModel.DoCheckGuide();
       
        // Renders whatever Info the model holds right now; if it is not a CityBossInfoValue
        // nothing changes, and the INIT_SUCCEED observer re-renders when that notification
        // arrives.
        OnInitSucceed(mModel.Info);

        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            CityModel model = ModelManager.GetModel<CityModel>();
            // Sends CityModel the "ShowMonsterBoss" notification with no payload as this screen is
            // destroyed.
            model.NotifyAnObserver("ShowMonsterBoss", null);
            UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
            mModel.RemoveObserver(CityBossEventType.INIT_SUCCEED, OnInitSucceed);
            mModel.RemoveObserver(CityBossEventType.GET_PUZZLE_SUCCEED, OnGetPuzzleSucceed);
            mModel.RemoveObserver(CityBossEventType.INSERT_SUCCEED, OnInsertSucceed);
            mModel.RemoveObserver(CityBossEventType.GET_REWARD_SUCCEED, OnGetRewardSucceed);
            mModel = null;
        }
    }

    /// <param name="pos">若为null，默认全屏中心</param>
    private void ShowEffect(EventDelegate.Callback onFinish, Transform pos = null)
    {
        // The factor c compares the screen's width-to-height ratio with a fixed baseline ratio,
        // plus a small margin, and the effect's width and height are both scaled by it.
        float scale = (float)Screen.width / Screen.height;
        float basic = 0.5633803f;
        float c = scale / basic + 0.005f;

        // The effect is parented to the first UIRoot, and the default position is that root's
        // centre.
        Transform target = UIRoot.list[0].transform;
        UIAnimation animation = EffectManager.Show("RefineSucceed", string.Empty, 99, target);
        animation.width = (int)(Config.RealWidth * c);
        animation.height = (int)(957f * c);
        animation.framerate = 12;
        animation.loop = false;
        animation.destroyOnFinish = true;
        if (pos == null)
        {
            animation.transform.localPosition = Vector3.zero;
        }
        else
        {
            animation.transform.localPosition = pos.localPosition;
        }
        animation.Play();
        AudioManager.GetInstance().PlaySound("upup");
        // The locker blocks input while the effect plays; the finish callback destroys the
        // animation's parent and the locker before calling onFinish, so onFinish runs with the
        // screen already unlocked.
        GameObject locker = EffectManager.LockScreen(target);
        animation.onFinished = () =>
        {
            Destroy(animation.transform.parent.gameObject);
            Destroy(locker);
            onFinish();
        };
    }

    private void OnInitSucceed(object data)
    {
        mData = data as CityBossInfoValue;

        if (mData != null)
        {
            XmlCityBossFace face = XmlModel.Get<XmlCityBossFace>(mData.face_id);
            UIAtlas atlas = Resources.Load<UIAtlas>(AssetURI.GetMonsterPath(face.image));
            mImage.atlas = atlas;

            // Example: star 3 with five star sprites shows the first three and hides the other
            // two; repositionNow makes the grid lay out the visible ones again.
            for (int i = 0; i < mStars.Length; ++i)
            {
                mStars[i].gameObject.SetActive(i < mData.star);
            }

            mStarGrid.repositionNow = true;
            mFinished.SetActive(mData.done == 1);
            mColdTime.gameObject.SetActive(mData.cdtime > 0);
            mColdTime.text = "挑戰冷卻中 " + TimeHelper.GetString(mData.cdtime);
            mFightTimes.text = "今日可挑戰次數：" + mData.fight_count + "/" + mData.fight_max;
            mFightTimes.color = mData.fight_count > 0 ? Color.green : Color.red;
            mTotalReward.text = "當前已累積賞金：  " + mData.win_num;
            // The total shows once there is a reward or any fight left; the tip on the next line
            // takes the opposite state by reading activeSelf, so these two lines must stay in this
            // order.
            mTotalReward.gameObject.SetActive(mData.win_num > 0 || mData.fight_count > 0);
            mRewardTips.gameObject.SetActive(!mTotalReward.gameObject.activeSelf);
            // With no reward yet, a win adds face.gold_base; otherwise a win doubles the current
            // reward.
            mFightReward.text = mData.win_num == 0 ? "勝利後賞金+" + face.gold_base : "勝利可使當前賞金X2";
            mFightReward.gameObject.SetActive(mData.fight_count > 0);
            mFightTips.gameObject.SetActive(mData.fight_count == 0);
            // fight_count equal to fight_max means no fight has been used today, so the label
            // reads as a start rather than a continue.
            mFightLabel.text = mData.fight_count == mData.fight_max ? "開始挑戰" : "繼續挑戰";
            mCostLabel.text = "每次挑戰成功消耗" + face.naili_cost + "耐力（失敗不扣除）";

            // With no fights left the reward cannot grow, so the tip is green; otherwise claiming
            // now breaks the doubling streak, and the tip is shown in red.
            if (mData.fight_count == 0)
            {
                mGetRewardTips.text = "已達今日可領的最高賞金";
                mGetRewardTips.color = Color.green;
            }
            else
            {
                mGetRewardTips.text = "中斷累積，立即領獎";
                mGetRewardTips.color = Color.red;
            }

            // Claiming needs a nonzero reward; fighting needs no cooldown and at least one fight
            // left.
            mGetReward.isEnabled = mData.win_num > 0;
            mFightBoss.isEnabled = mData.cdtime == 0 && mData.fight_count > 0;

            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            DirectValue direct = mGlobalModel.GetDirectByID(12310);
            mPuzzleRedDot.SetActive(direct != null && direct.num > 0);

            // Removing before adding keeps repeated renders during a cooldown from registering
            // OnTimer twice, which would count down two seconds per second.
            if (mData.cdtime > 0)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
                UpdateManager.GetInstance().AddTimerHandler(OnTimer, 1f, -1);
            }
        }
    }

    /// <summary>
    /// Counts cdtime down once a second. Example: cdtime 3 ticks to 2, 1, then 0, and at 0 it
    /// enables the fight button, hides the cooldown label and stops the timer.
    /// </summary>
    private void OnTimer()
    {
        mData.cdtime--;

        if (mData.cdtime <= 0)
        {
            mFightBoss.isEnabled = true;
            mColdTime.gameObject.SetActive(false);
            UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
        }

        mColdTime.text = "挑戰冷卻中 " + TimeHelper.GetString(mData.cdtime);
    }

    private void OnGetPuzzleSucceed(object data)
    {
        // Only fills the panel if OnClickPuzzle has created it; on the first open the panel stays
        // hidden until this data arrives.
        if (mPuzzle != null)
        {
            mPuzzle.Data = data;
            mPuzzle.gameObject.SetActive(true);
        }
    }

    private void OnInsertSucceed(object data)
    {
        // The payload is an ASObject holding "data" (a CityBossInsertValue) and "index", which is
        // handed to the puzzle's ShowEffect.
        ASObject result = data as ASObject;

        if (mPuzzle != null)
        {
            CityBossInsertValue insert = result["data"] as CityBossInsertValue;
            int index = (int)result["index"];

            // A non-empty reward first sets pintu to the twelve values 1 to 12 for display. Only
            // after the full-screen effect does the reward popup appear and the reply's pintu and
            // next reward replace them.
            if (insert.reward.Length > 0)
            {
                CityBossPuzzleValue puzzle = mPuzzle.Data as CityBossPuzzleValue;
                puzzle.pintu = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
                mPuzzle.Data = puzzle;

                ShowEffect(() =>
                {
                    RewardPopup.Show(new List<ResourceValue>(insert.reward), null, "恭喜您獲得了寶藏，還發現了新的寶藏拼圖！", 95, 0, "確 定");
                    puzzle.pintu = insert.pintu;
                    puzzle.reward = insert.next;
                    mPuzzle.Data = puzzle;
                });
            }
            else
            {
                // Without a reward only pintu is refreshed, and this is skipped if the panel holds
                // no CityBossPuzzleValue.
                CityBossPuzzleValue puzzle = mPuzzle.Data as CityBossPuzzleValue;

                if (puzzle != null)
                {
                    puzzle.pintu = insert.pintu;
                    mPuzzle.Data = puzzle;
                }
            }

            mPuzzle.ShowEffect(index);
        }

        // The red dot is refreshed even when the puzzle panel does not exist.
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        DirectValue direct = mGlobalModel.GetDirectByID(12310);
        mPuzzleRedDot.SetActive(direct != null && direct.num > 0);
    }

    private void OnGetRewardSucceed(object data)
    {
        // Zeroes the reward locally and re-renders from mData instead of waiting for a new init;
        // this disables the claim button and resets the reward texts.
        mData.win_num = 0;
        OnInitSucceed(mData);
    }

    private void OnClickPuzzle()
    {
        // The first click instantiates the panel under Center, hidden, and hooks its trigger;
        // later clicks show it at once. Both then request puzzle data.
        if (mPuzzle == null)
        {
            GameObject center = UnityHelper.GetObject(transform, "Center");
            GameObject res = Load("CityBossPuzzle");
            GameObject go = NGUITools.AddChild(center, res);
            mPuzzle = go.GetComponent<CityBossPuzzle>();
            mPuzzle.onTrigger = OnPuzzleTrigger;
            mPuzzle.gameObject.SetActive(false);
        }
        else
        {
            mPuzzle.gameObject.SetActive(true);
        }

        mModel.DoGetPuzzle();
    }

    private void OnPuzzleTrigger(string type, object data)
    {
        // Only INSERT_PUZZLE is handled; its ASObject carries "tid" and "index" for
        // DoInsertPuzzle, whose success comes back through OnInsertSucceed.
        if (type == CityBossEventType.INSERT_PUZZLE)
        {
            ASObject asob = data as ASObject;
            mModel.DoInsertPuzzle((int)asob["tid"], (int)asob["index"]);
        }
    }

    private void OnClickBack()
    {
        ModuleManager.Hide(gameObject, true);
    }

    private void OnClickGetReward()
    {
        // With fights left, claiming ends today's doubling, so an alert asks first; only a result
        // of 1 sends the request.
        if (mData != null && mData.fight_count > 0)
        {
            Alert.Show("你還有挑戰機會未用完，中途領走獎金會[FF0000]中斷今天的賞金翻倍累積[-]哦，你確定要繼續嗎？", string.Empty, 3, null, detail =>
            {
                if (detail == 1)
                {
                    mModel.DoGetReward();
                }
            });
        }
        else
        {
            mModel.DoGetReward();
        }
    }

    private void OnClickFightBoss()
    {
        BattleModel model = ModelManager.GetModel<BattleModel>();
        // Observers are added on each click; whichever of BattleStart or BattleFinish arrives
        // first removes both.
        model.AddObserver("BattleStart", OnBattleStart);
        model.AddObserver("BattleFinish", OnBattleFinish);
        model.StartCityBossBattle(mData.star);
    }

    private void OnBattleStart(object data)
    {
        BattleModel model = ModelManager.GetModel<BattleModel>();
        model.RemoveObserver("BattleStart", OnBattleStart);
        model.RemoveObserver("BattleFinish", OnBattleFinish);
        // Reinitializes so the counts and cooldown reflect the battle; a Victory result also opens
        // the puzzle panel.
        mModel.DoInitialize();

        if (model.Result == BattleResult.Victory)
        {
            OnClickPuzzle();
        }
    }

    private void OnBattleFinish(object data)
    {
        BattleModel model = ModelManager.GetModel<BattleModel>();
        model.RemoveObserver("BattleStart", OnBattleStart);
        model.RemoveObserver("BattleFinish", OnBattleFinish);
    }
}
