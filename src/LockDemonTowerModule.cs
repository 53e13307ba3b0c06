/*
 * Drives the tower-climbing screen: it asks the tower model for floor data, redraws the floor view
 * from that data and the floor's config record, and turns button presses into model requests for
 * fights, mop-ups, resets, rankings and reward claims. Replies come back as named model
 * notifications registered in Awake; most of them call GetTowerListResult, which copies the
 * model's data and sets a flag so Update redraws once on the next frame. The fields xmlData and
 * mData are shared by nearly every handler. A fight win runs a chain of callbacks: death effect,
 * fade-out, refresh, two climb animations, fade-in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LockDemonTowerModule : MonoBehaviour
{
    public UITexture background;
    public UITexture backgroundTween;
    public UILabel curFloor;
    public UIButton ranking;
    public UIButton rewardPreview;
    public GameObject rewardPreviewRed;
    public UIPanel interactionPanel;
    public UIButton mopUpButton;
    public UILabel mopUpLabel;
    public UILabel mopUpTimeLabel;
    public UILabel countDown;
    public UIButton resetButton;
    public UILabel resetCount;
    public NumberSprite recommendNumber;
    public UISprite recommendWan;
    public UILabel challengeCount;
    public UILabel floorSilverNum;
    public UILabel floorSoulNum;
    public UIButton specialReward;
    public UILabel specialRewardLabel;
    public UIBossHalfBodyRender harfBodyRender;
    private TweenAlpha harfBodyRenderAlpha;
    public UILabel cardName;
    public UISprite vipBuyIcon;
    public UILabel vipBuyLabel;
    public UIButton close;
    public UILabel resetButtonLabel;
    public UIAnimation towerTi;
    public UIButton fightButton;
    public UIButton lastFloorButton;
    public UIButton nextFloorButton;
    public UILabel limitLevelLabel;

    public UIGrid mGoodGrid;
    public UIGoodsItemRenderer goods0;
    public UIGoodsItemRenderer goods1;
    public UIGoodsItemRenderer goods2;

    private GameObject curFloorSpecialRewardGO;
    private GameObject rewardPreviewGO;
    private GameObject rankListGO;

    /// <summary>
    /// Redraw flag: set by GetTowerListResult and cleared by Update before it calls CommitData, so
    /// several refreshes in one frame lead to one redraw.
    /// </summary>
    private bool mInvaliMapDate;
    /// <summary>
    /// Copy of the model's tower data, taken in GetTowerListResult. It stays null until the first
    /// tower-list reply, and CommitData draws nothing until then.
    /// </summary>
    private LockDemonTowerData mData;
    private LockDemonTowerModel mModel;
    /// <summary>
    /// Config record of the floor now shown. CommitData and OnLookCurFloorSpecialReward set it, and
    /// OnFight, the background fade and the level checks read it.
    /// </summary>
    private XmlTower xmlData;
    private GlobalModel mGlobalModel;

    /// <summary>
    /// Counts climb animation plays; CardDisplayAnimation sets it back to 0 after the second play.
    /// </summary>
    private int tiPlayCount;

    /// <summary>
    /// Observers are added here, before Start sends the first request, so the reply to
    /// DoGetTowerList is caught. OnDestroy removes the same names and handlers.
    /// </summary>
    private void Awake()
    {
        mModel = ModelManager.GetModel<LockDemonTowerModel>();
        mModel.AddObserver("GetTowerList", GetTowerListResult);
        mModel.AddObserver("GetTowerPreBuy", GetTowerPreBuyResult);
        mModel.AddObserver("WipeOutTowerSuccess", WipeOutTowerResult);
        mModel.AddObserver("ResetTowerSuccess", ResetTowerResult);
        mModel.AddObserver("FightTowerSuccess", FightTowerSuccessResult);
        mModel.AddObserver("TowerRankListResult", OnRankListResult);

        mModel.AddObserver("TowerGetFloorRewardSuccess", OnGetFloorRewardSuccess);
    }

    private void Start()
    {
        SubUserInfoController.Show(gameObject.transform, 60, -32);
        // Puts the interaction panel at a vertical offset worked out from the screen height,
        // Config.RealHeight.
        interactionPanel.transform.localPosition = new Vector3(0, -(Config.RealHeight - 210), 0);

        EventDelegate.Add(fightButton.onClick, OnFight);
        EventDelegate.Add(resetButton.onClick, OnReset);
        EventDelegate.Add(specialReward.onClick, OnLookCurFloorSpecialReward);
        EventDelegate.Add(rewardPreview.onClick, OnRewardPreview);
        EventDelegate.Add(mopUpButton.onClick, OnMopUp);
        EventDelegate.Add(ranking.onClick, onRanking);
        EventDelegate.Add(close.onClick, onClose);

        EventDelegate.Add(lastFloorButton.onClick, OnLastFloor);
        EventDelegate.Add(nextFloorButton.onClick, OnNextFloor);

        // Asks for the tower list. The screen only fills in after the "GetTowerList" reply sets
        // mData and the next Update runs CommitData.
        InitializeData();

        // The static isShowingLimitShopGoods is passed in here. OnTowerLimitShopGoodsCancelResult
        // sets it to true when it builds the limit-shop goods widget.
        LimitShopPopup.Show((int)LimitShopActiveType.TOWER, CloseLimitShopEventHandler, LockDemonTowerModel.isShowingLimitShopGoods);
    }

    private void Update()
    {
        if (mInvaliMapDate)
        {
            mInvaliMapDate = false;

            CommitData();
        }
    }

    /// <summary>
    /// Stops the mop-up timer and detaches every observer and tween callback so nothing calls back
    /// into this destroyed component. The handlers on the close and floor-arrow buttons are left as
    /// they are.
    /// </summary>
    private void OnDestroy()
    {
        if (mModel != null)
        {
            StopMopUpTimer();

            mModel.RemoveObserver("GetTowerList", GetTowerListResult);
            mModel.RemoveObserver("GetTowerPreBuy", GetTowerPreBuyResult);
            mModel.RemoveObserver("WipeOutTowerSuccess", WipeOutTowerResult);
            mModel.RemoveObserver("ResetTowerSuccess", ResetTowerResult);
            mModel.RemoveObserver("FightTowerSuccess", FightTowerSuccessResult);
            mModel.RemoveObserver("TowerRankListResult", OnRankListResult);

            mModel.RemoveObserver("TowerGetFloorRewardSuccess", OnGetFloorRewardSuccess);
        }

        if (fightButton != null)
        {
            EventDelegate.Remove(fightButton.onClick, OnFight);
        }

        if (resetButton != null)
        {
            EventDelegate.Remove(resetButton.onClick, OnReset);
        }

        if (specialReward != null)
        {
            EventDelegate.Remove(specialReward.onClick, OnLookCurFloorSpecialReward);
        }

        if (rewardPreview != null)
        {
            EventDelegate.Remove(rewardPreview.onClick, OnRewardPreview);
        }

        if (mopUpButton != null)
        {
            EventDelegate.Remove(mopUpButton.onClick, OnMopUp);
        }

        if (ranking != null)
        {
            EventDelegate.Remove(ranking.onClick, onRanking);
        }

        if (harfBodyRenderAlpha != null)
        {
            EventDelegate.Remove(harfBodyRenderAlpha.onFinished, OnFightSuccess);
        }

        TweenAlpha ta = backgroundTween.gameObject.GetComponent<TweenAlpha>();
        if (ta != null)
        {
            EventDelegate.Remove(ta.onFinished, OnBackgroundTweenComplete);
        }

        curFloorSpecialRewardGO = null;
        rewardPreviewGO = null;
        rankListGO = null;
    }

    //初始化數據
    private void InitializeData()
    {
        mModel.DoGetTowerList();
    }

    /// <summary>
    /// Rebuilds the whole floor view from mData and the floor's config. If there is no config for
    /// mData.cur, it uses floor cur - 1; if that is missing as well, it stops and leaves the view
    /// unchanged.
    /// </summary>
    public void CommitData()
    {
        if (mData != null)
        {
            xmlData = XmlModel.Get<XmlTower>(mData.cur);
            if (xmlData == null)
            {
                xmlData = XmlModel.Get<XmlTower>(mData.cur - 1);
                if (xmlData == null)
                {
                    return;
                }
            }

            // A new background name fades in over the old one; for the same name the texture is
            // just loaded again.
            if (xmlData.bg_show != background.mainTexture.name)
            {
                starBackgroundTween();
            }
            else
            {
                background.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTowerPath(xmlData.bg_show));
            }

            curFloor.text = "第" + xmlData.tower_floor + "層";

            // Recommended power above 100000 is shown in units of ten thousand with the extra
            // sprite. 1234567 shows "123" with the sprite at x 117; 250000 shows "25" with it at x
            // 100. A value of exactly 100000 is shown in full with the sprite hidden.
            if (xmlData.recommend > 100000)
            {
                if (xmlData.recommend >= 1000000)
                {
                    recommendWan.gameObject.transform.localPosition = new Vector3(117, 0, 0);
                }
                else
                {
                    recommendWan.gameObject.transform.localPosition = new Vector3(100, 0, 0);
                }
                // Integer division drops the remainder, so 259999 shows as "25".
                recommendNumber.Number = (xmlData.recommend/10000).ToString();
                recommendWan.gameObject.SetActive(true);
            }
            else 
            {
                recommendNumber.Number = xmlData.recommend.ToString();
                recommendWan.gameObject.SetActive(false);
            }
            // Base and special rewards are joined with '|' so at most the first three entries fill
            // the three slots; empty entries (an empty reward field) are skipped, and each other
            // entry must be "bid,id,num" with integers. Entries beyond the third are not shown.
            string all = xmlData.base_rewards + "|" + xmlData.special_rewards;
            string[] allR = all.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            goods0.gameObject.SetActive(true);
            string[] re0 = allR[0].Split(',');
            ResourceValue rv0 = new ResourceValue();
            rv0.bid = int.Parse(re0[0]);
            rv0.id = int.Parse(re0[1]);
            rv0.num = int.Parse(re0[2]);
            goods0.Data = rv0.ToValueByBID();
            if (allR.Length > 1)
            {
                goods1.gameObject.SetActive(true);
                string[] re1 = allR[1].Split(',');
                ResourceValue rv1 = new ResourceValue();
                rv1.bid = int.Parse(re1[0]);
                rv1.id = int.Parse(re1[1]);
                rv1.num = int.Parse(re1[2]);
                goods1.Data = rv1.ToValueByBID();
                if (allR.Length > 2)
                {
                    goods2.gameObject.SetActive(true);
                    string[] re2 = allR[2].Split(',');
                    ResourceValue rv2 = new ResourceValue();
                    rv2.bid = int.Parse(re2[0]);
                    rv2.id = int.Parse(re2[1]);
                    rv2.num = int.Parse(re2[2]);
                    goods2.Data = rv2.ToValueByBID();
                }
                else
                {
                    goods2.gameObject.SetActive(false);
                }
            }
            else
            {
                goods1.gameObject.SetActive(false);
                goods2.gameObject.SetActive(false);
            }
            mGoodGrid.Reposition();

            // The half-body portrait and name change only when cover_npc is positive; otherwise
            // the previous floor's portrait stays.
            if (xmlData.cover_npc > 0)
            {
                XmlHero hero = XmlModel.Get<XmlHero>(xmlData.cover_npc);
                harfBodyRender.Data = hero;
                cardName.text = xmlData.tower_name;
            }

            challengeCount.text = "剩餘掃蕩次數：[00ff00]" + mData.num;
            resetCount.text = "本日剩餘重置次數：" + mData.reset_num;

            // With free resets left, the price icon is hidden and the label centred. With none
            // left, the last price reply from the model is applied through GetTowerPreBuyResult.
            if (mData.reset_num > 0)
            {
                resetButtonLabel.transform.localPosition = new Vector3(0, 0, 0);
                vipBuyIcon.gameObject.SetActive(false);
                vipBuyLabel.text = string.Empty;
            }
            else
            {
                GetTowerPreBuyResult();
            }
            lastFloorButton.gameObject.SetActive(mData.cur > 1);
            // The next-floor arrow is hidden at floor 150 and above. Below that it shows only when
            // cur is at most max, that is when the current floor is already cleared.
            nextFloorButton.gameObject.SetActive(mData.cur >= 150 ? false : (mData.cur <= mData.max));
            // A floor at or below max counts as cleared, so mop-up replaces fight. Example: max 5
            // and cur 6 shows the fight button, while cur 4 shows mop-up.
            if (mData.cur <= mData.max)
            {
                fightButton.gameObject.SetActive(false);
                mopUpButton.gameObject.SetActive(true);
            }
            else
            {
                fightButton.gameObject.SetActive(true);
                mopUpButton.gameObject.SetActive(false);
            }
            if (GlobalModel.GetUser().level >= xmlData.lv_limit)
            {
                fightButton.isEnabled = true;
                limitLevelLabel.gameObject.SetActive(false);
            }
            else
            {
                fightButton.isEnabled = false;
                limitLevelLabel.gameObject.SetActive(true);
                limitLevelLabel.text = "需要等級" + xmlData.lv_limit.ToString() + "級開放";
            }

            rewardPreviewRed.SetActive(mModel.HasGetSpecialReward());
        }
    }

    /// <summary>
    /// Cross-fades: the new texture goes on the overlay, which fades from alpha 0 to 1. On
    /// completion OnBackgroundTweenComplete copies it to the base background and hides the overlay.
    /// </summary>
    private void starBackgroundTween()
    {
        backgroundTween.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTowerPath(xmlData.bg_show));
        TweenAlpha ta = backgroundTween.gameObject.GetComponent<TweenAlpha>();
        ta.from = 0.0f;
        ta.to = 1.0f;
        ta.ResetToBeginning();
        ta.enabled = true;
        EventDelegate.Add(ta.onFinished, OnBackgroundTweenComplete);
        backgroundTween.gameObject.SetActive(true);
    }

    private void OnBackgroundTweenComplete()
    {
        TweenAlpha ta = backgroundTween.gameObject.GetComponent<TweenAlpha>();
        // The completion handler is removed before anything else, so that handlers do not pile up
        // on the shared tween when the next fade adds one.
        EventDelegate.Remove(ta.onFinished, OnBackgroundTweenComplete);
        // Loads from xmlData as it stands when the fade ends, so a floor change during the fade
        // shows the newer floor's background.
        background.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTowerPath(xmlData.bg_show));
        backgroundTween.gameObject.SetActive(false);
    }

    /// <summary>
    /// Central refresh path: copies the model's current data and marks the view dirty. It is called
    /// by the list reply and directly after wipe-out, reset, floor moves and fight success. The
    /// optional parameter lets it be called without arguments.
    /// </summary>
    private void GetTowerListResult(object data = null)
    {
        mData = mModel.mLockDemonTowerData;
        mInvaliMapDate = true;
    }

    /// <summary>
    /// Returns the third comma-separated field of a reward string, such as "30" for "1,2,30", or an
    /// empty string for null or empty input.
    /// </summary>
    private string setDifficultyReward(string reward)
    {
        if (string.IsNullOrEmpty(reward))
        {
            return string.Empty;
        }
        else
        {
            string[] reWard = reward.Split(',');
            return reWard[2];
        }
    }

    /// <summary>
    /// Checks run in order: level limit, an active mop-up (status &gt; 0), a floor closed in config
    /// (special_1 == 2), and a config record for the model's current floor. Only then does the
    /// battle start.
    /// </summary>
    private void OnFight()
    {
        if (GlobalModel.GetUser().level < xmlData.lv_limit)
        {
            LabelAlert.Show("需要等級" + xmlData.lv_limit.ToString() + "級開放");
            return;
        }
        if (mData.status > 0)
        {
            LabelAlert.Show("別太累，還在掃蕩鎖妖塔呢……");
            return;
        }

        //暫時屏蔽掉的層數
        if (xmlData.special_1 == 2)
        {
            Alert.Show("該層暫未開放！", string.Empty, 1, null);
            return;
        }

        XmlTower xmlLastFloor = XmlModel.Get<XmlTower>(mModel.mLockDemonTowerData.cur);
        if (xmlLastFloor == null)
        {
            LabelAlert.Show("恭喜你，已打通所有層數，新的層數即將開放，敬請期待！");
            return;
        }

        BattleTowerValue data = new BattleTowerValue();
        data.floor = mData.cur;

        BattleModel model = ModelManager.GetModel<BattleModel>();

        // Subscribed just before the battle starts; OnBattleFinish removes it, so each fight
        // leaves no observer behind.
        model.AddObserver("BattleFinish", OnBattleFinish);

        model.StartBattle(data);

        Logger.Log("挑戰鎖妖塔：第" + mData.cur + "層");
    }

    /// <summary>
    /// A dialog result of 1 is taken as confirmation, as in the other dialog callbacks here; it
    /// requests extra challenges for the current floor.
    /// </summary>
    private void isBuyChallengeHandler(uint detail)
    {
        if (detail == 1)
        {
            mModel.DoBuyChallengeTower(mData.cur);
            Logger.Log("確定購買鎖妖塔挑戰次數！");
        }
    }

    /// <summary>
    /// Passes the battle result to the model. A win later comes back as "FightTowerSuccess", which
    /// starts the victory animation chain.
    /// </summary>
    private void OnBattleFinish(object data)
    {
        BattleModel model = ModelManager.GetModel<BattleModel>();
        model.RemoveObserver("BattleFinish", OnBattleFinish);

        if (model.Result == BattleResult.Victory)
        {
            mModel.ChallengeTowerSuccess(0);
            Logger.Log("鎖妖塔戰鬥勝利");
        }
        else
        {
            mModel.ChallengeTowerFailed();
            Logger.Log("鎖妖塔戰鬥失敗");
        }
    }

    /// <summary>
    /// Resets are blocked during a mop-up. With no free resets left, the gold-purchase window opens
    /// with the model's price data and confirmation goes to onCloseGoldBuyWinHandler. Otherwise a
    /// yes/no alert leads to OnResetHandler.
    /// </summary>
    private void OnReset()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (mData.status > 0)
        {
            LabelAlert.Show("掃蕩中不能重置！");
            return;
        }
        if (mData.reset_num <= 0)
        {
            GoldBuyWin.Show(mModel.mTowerPreBuyData, (uint)BuyGoldDialogTypes.TOWER_LEFT_REPET, null, onCloseGoldBuyWinHandler);
            return;
        }

        Alert.Show("可將爬塔層數重置為1層，是否重置？", string.Empty, (uint)AlertType.YES | (uint)AlertType.NO, null, OnResetHandler);
        Logger.Log("重置鎖妖塔");
    }

    private void OnResetHandler(uint detail)
    {
        if (detail == 1)
        {
            mModel.DoResetTower();
            Logger.Log("確定重置鎖妖塔！");
        }
    }

    private void OnMopUp()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (mData.num <= 0)
        {
            LabelAlert.Show("掃蕩次數已用完！");
            return;
        }

        // cur one above max means the shown floor has not been cleared. For example, max 5 and cur
        // 6 is refused here, because only cleared floors can be mopped up.
        if (mData.cur == mData.max + 1)
        {
            LabelAlert.Show("您需要打通當前層才可以進行掃蕩！");
            return;
        }
        Alert.Show("是否掃蕩第" + mData.cur + "關？", string.Empty, (uint)AlertType.YES | (uint)AlertType.NO, null, ComfirmMopUp);
    }

    private void ComfirmMopUp(uint detail)
    {
        if (detail == 1)
        {
            // curMopUp is stored on the model before the request is sent.
            mModel.curMopUp = mData.cur;
            mModel.DoWipeOutTower(mData.cur);
        }
    }

    /// <summary>
    /// Creates the ranking view once and keeps it under this module, half a screen height down,
    /// then asks for the rank list. OnRankListResult reads rankListGO, so the view must exist
    /// before the reply arrives.
    /// </summary>
    private void onRanking()
    {
        AudioManager.GetInstance().PlaySound("normal_button");

        if (rankListGO == null)
        {
            GameObject go = AssetManager.LoadAtModule("RankController", "Dungeon");
            rankListGO = UnityEngine.Object.Instantiate(go) as GameObject;
            rankListGO.transform.parent = this.transform;
            rankListGO.transform.localScale = Vector3.one;
            rankListGO.transform.localPosition = new Vector3(0.0f, -Config.RealHeight / 2, 0.0f);
        }

        mModel.DoRankList();
    }

    private void OnRankListResult(object data)
    {
        // The notification payload is cast to int and stored as the rank type before the self-rank
        // info is passed to the view.
        mModel.mSelfRankInfo.type = (int)data;
        RankController rankList = rankListGO.GetComponent<RankController>();
        rankList.Data = mModel.mSelfRankInfo;
    }

    private void onClose()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        ModuleManager.Show("Activity");
    }

    /// <summary>
    /// Opens or re-shows the current floor's special-reward popup. It then works out the floor
    /// config with the same cur / cur - 1 fallback as CommitData, which also overwrites the shared
    /// xmlData field.
    /// </summary>
    private void OnLookCurFloorSpecialReward()
    {
        AudioManager.GetInstance().PlaySound("normal_button");

        if (curFloorSpecialRewardGO == null)
        {
            GameObject go = AssetManager.LoadAtModule("TowerSpecialReward", "LockDemonTower");
            curFloorSpecialRewardGO = UnityEngine.Object.Instantiate(go) as GameObject;
            curFloorSpecialRewardGO.transform.parent = this.transform;
            curFloorSpecialRewardGO.transform.localScale = Vector3.one;

        }
        else
        {
            curFloorSpecialRewardGO.SetActive(true);
        }

        xmlData = XmlModel.Get<XmlTower>(mData.cur);
        if (xmlData == null)
        {
            xmlData = XmlModel.Get<XmlTower>(mData.cur - 1);
            if (xmlData == null)
            {
                return;
            }
        }

        TowerSpecialReward tsr = curFloorSpecialRewardGO.GetComponent<TowerSpecialReward>();
        tsr.Data = mModel.GetCurFloorSpecialRewardByFloor(xmlData.tower_floor);

        Logger.Log("檢視當前塔層的特殊獎勵");
    }

    /// <summary>
    /// The popup is created once, but its data and event handler are set again on every open.
    /// OnDestroyRewardPreview receives both claim requests and close requests.
    /// </summary>
    private void OnRewardPreview()
    {
        AudioManager.GetInstance().PlaySound("normal_button");

        if (rewardPreviewGO == null)
        {
            GameObject go = AssetManager.LoadAtModule("TowerAllSpecialReward", "LockDemonTower");
            rewardPreviewGO = UnityEngine.Object.Instantiate(go) as GameObject;
            rewardPreviewGO.transform.parent = this.transform;
            rewardPreviewGO.transform.localScale = Vector3.one;

        }

        TowerAllSpecialReward tsr = rewardPreviewGO.GetComponent<TowerAllSpecialReward>();
        tsr.Data = mModel.GetAllSpecialReward();
        tsr.eventHandler = OnDestroyRewardPreview;

        Logger.Log("檢視當前塔層的特殊獎勵");
    }

    /// <summary>
    /// After a win, the special reward for floor max (if any) becomes claimable. The open preview
    /// is updated, the victory animation plays and the red-dot hint is refreshed.
    /// </summary>
    private void FightTowerSuccessResult(object data)
    {
        TowerSpecialRewardData towerInfo = mModel.HasSpecialRewardByFloor(mModel.mLockDemonTowerData.max);
        if (towerInfo != null)
        {
            towerInfo.status = (int)TowerStatus.UNGOT;

            if (rewardPreviewGO != null)
            {
                TowerAllSpecialReward tsr = rewardPreviewGO.GetComponent<TowerAllSpecialReward>();
                tsr.UpdateItem(towerInfo);
            }
        }

        FightSuccessAnimation();

        rewardPreviewRed.SetActive(mModel.HasGetSpecialReward());
    }

    /// <summary>
    /// If the new current floor has no config, this shows the all-cleared message and plays no
    /// animation. Otherwise the fight button's click handler is removed until CardDisplayAnimation
    /// adds it back, which blocks new fights while the sequence plays.
    /// </summary>
    private void FightSuccessAnimation()
    {
        XmlTower xmlCurFloor = XmlModel.Get<XmlTower>(mModel.mLockDemonTowerData.cur);
        if (xmlCurFloor == null)
        {
            LabelAlert.Show("恭喜你，已打通所有層數，新的層數即將開放，敬請期待！");
            return;
        }
        Logger.Log("當前層挑戰成功，進入下一層！開始播放特效：");
        if (fightButton != null)
        {
            EventDelegate.Remove(fightButton.onClick, OnFight);
        }
        
        GameObject go = AssetManager.LoadAtModule("TowerDeadEffect", "LockDemonTower");
        GameObject deadEffect = UnityEngine.Object.Instantiate(go) as GameObject;
        deadEffect.transform.parent = towerTi.transform;
        deadEffect.transform.localScale = Vector3.one;
        // The effect sits at half the portrait's local y plus 25. For example, a portrait at y 200
        // puts the effect at y 125.
        deadEffect.transform.localPosition = new Vector3(0, harfBodyRender.transform.localPosition.y / 2 + 25, 0);                   
        UIAnimation btn_animation = deadEffect.GetComponent<UIAnimation>();   
        btn_animation.RebuildSpriteList();          
        // Frame 3 of the death effect starts the portrait fade-out in OnCardDeadCallback.
        btn_animation.AddEvent(3, OnCardDeadCallback);
        btn_animation.ResetToBeginning();
        btn_animation.Play();
    }

    /// <summary>
    /// Fades the portrait from alpha 1 to 0; when the fade ends, OnFightSuccess refreshes the data
    /// and starts the climb. The TweenAlpha is looked up once and cached.
    /// </summary>
    private void OnCardDeadCallback()
    {
        if (harfBodyRenderAlpha == null)
        {
            harfBodyRenderAlpha = harfBodyRender.gameObject.GetComponent<TweenAlpha>();
        }
        harfBodyRenderAlpha.from = 1.0f;
        harfBodyRenderAlpha.to = 0.0f;
        harfBodyRenderAlpha.ResetToBeginning();
        harfBodyRenderAlpha.enabled = true;
        EventDelegate.Add(harfBodyRenderAlpha.onFinished, OnFightSuccess);
    }

    private void OnFightSuccess()
    {
        GetTowerListResult();
        ClimbStairsAnimation();
    }

    /// <summary>
    /// One climb play: hides the portrait, restarts the tower animation with CardDisplayAnimation
    /// as its finish callback, and counts the play. Reset and floor-arrow handlers call it too.
    /// </summary>
    private void ClimbStairsAnimation()
    {
        harfBodyRender.gameObject.SetActive(false);
        towerTi.onFinished = CardDisplayAnimation;
        towerTi.ResetToBeginning();
        tiPlayCount++;

    }

    /// <summary>
    /// Makes the climb play twice. The first finish sees a count of 1 and plays again; the second
    /// sees 2, resets the count to 0 and fades the portrait back in.
    /// </summary>
    private void CardDisplayAnimation()
    {
        if (tiPlayCount < 2)
        {
            ClimbStairsAnimation();
            return;
        }
        tiPlayCount = 0;
        harfBodyRender.gameObject.SetActive(true);
        if (harfBodyRenderAlpha == null)
        {
            harfBodyRenderAlpha = harfBodyRender.gameObject.GetComponent<TweenAlpha>();
        }
        // OnFightSuccess is detached before the fade-in, otherwise the end of the 0→1 fade would
        // run the refresh and the climb again.
        EventDelegate.Remove(harfBodyRenderAlpha.onFinished, OnFightSuccess);
        harfBodyRenderAlpha.from = 0.0f;
        harfBodyRenderAlpha.to = 1.0f;
        harfBodyRenderAlpha.ResetToBeginning();
        harfBodyRenderAlpha.enabled = true;
        if (fightButton != null)
        {
            EventDelegate.Add(fightButton.onClick, OnFight);
        }
    }

    /// <summary>
    /// "TowerGetFloorRewards" sends a claim for the chosen floor and keeps the popup open. Any
    /// other event type destroys the popup, and the next preview creates it again.
    /// </summary>
    private void OnDestroyRewardPreview(string type, object data)
    {
        if (type == "TowerGetFloorRewards")
        {
            TowerSpecialRewardData floorReward = data as TowerSpecialRewardData;
            mModel.DoGetFloorReward(floorReward.floor);
        }
        else
        {
            if (rewardPreviewGO != null)
            {
                Destroy(rewardPreviewGO);
            }
            rewardPreviewGO = null;
        }
    }

    /// <summary>
    /// Registers StarMopUpTimerHandler with UpdateManager on a 1-second interval; StopMopUpTimer
    /// removes it.
    /// </summary>
    public void StarMopUpTimer()
    {
        UpdateManager.GetInstance().AddTimerHandler(StarMopUpTimerHandler, 1.0f, -1);
    }

    /// <summary>
    /// Counts mData.left_time down by one second per tick and shows it. Once it reaches 0, the
    /// timer removes itself through StopMopUpTimer.
    /// </summary>
    private void StarMopUpTimerHandler()
    {
        if (mData.left_time > 0)
        {
            mData.left_time -= 1;
            mopUpTimeLabel.text = "本層倒計時：" + TimeHelper.GetString(mData.left_time);
        }
        else
        {
            StopMopUpTimer();
        }
    }

    //掃蕩結果
    private void WipeOutTowerResult(object data)
    {
        // The reward popup is shown only when the payload is TowerMopupRewardData; the view is
        // refreshed either way.
        TowerMopupRewardData rewardData = data as TowerMopupRewardData;
        if (rewardData != null)
        {
            TowerRewardPopup.Show(rewardData, null, gameObject.transform);
        }

        GetTowerListResult(null);
    }

    /// <summary>
    /// Safe to call before any data arrives: the handler is removed first, and the label is only
    /// updated when mData exists. OnDestroy calls it.
    /// </summary>
    public void StopMopUpTimer()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(StarMopUpTimerHandler);
        if (mData == null) {
            return;
        }
        mopUpTimeLabel.text = "本層倒計時：" + TimeHelper.GetString(mData.left_time);
    }

    //獲取重置鎖妖塔價格結果
    private void GetTowerPreBuyResult(object data = null)
    {
        if (mModel.mTowerPreBuyData != null)
        {
            if (mModel.mTowerPreBuyData.gold > 0)
            {
                vipBuyIcon.gameObject.SetActive(true);
                vipBuyIcon.transform.localPosition = new Vector3(9, 0, 0);
                vipBuyLabel.text = mModel.mTowerPreBuyData.gold.ToString();
                resetButtonLabel.transform.localPosition = new Vector3(-45, 0, 0);
                resetButton.isEnabled = true;
            }
            else
            {
                vipBuyIcon.gameObject.SetActive(false);
                resetButtonLabel.transform.localPosition = new Vector3(0, 0, 0);
                resetButton.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Confirmation from the gold-purchase window sends a paid reset request.
    /// </summary>
    private void onCloseGoldBuyWinHandler(uint detail)
    {
        if(detail == 1)
        {
            mModel.DoBuyTowerReset();
            Logger.Log("確定重置鎖妖塔！");
        }
    }

    //重置鎖妖塔結果
    private void ResetTowerResult(object data)
    {
        LimitShopPopup.Show((int)LimitShopActiveType.TOWER, CloseLimitShopEventHandler, LockDemonTowerModel.isShowingLimitShopGoods);
        Logger.Log("重置鎖妖塔完成！");
        harfBodyRender.gameObject.SetActive(false);
        GetTowerListResult(null);
        ClimbStairsAnimation();

        // This reads the data just copied in GetTowerListResult. With no free resets left, it asks
        // for the paid-reset price, which arrives as "GetTowerPreBuy".
        if (mData.reset_num <= 0)
        {
            mModel.DoPreBuyTower();
        }
    }

    //鎖妖塔限時商店商品cd結果
    //1、如果限時商品被購買，那麼領取商品時他返回的商品id=0，服務器告訴我前端需要關閉限時商店
    //2、如果限時商品到了倒計時結束時間，clod<=0,服務器告訴我前端需要關閉限時商店
    private void OnTowerLimitShopGoodsCancelResult(object data)
    {
        // The widget is found by its object name, which is why a new instance is named
        // "LimitShopGoods" below.
        GameObject goods = UnityHelper.GetObject(transform, "LimitShopGoods");
        if ((((data as LimitShopValue).coldtime <= 0) || ((data as LimitShopValue).buyid <= 0)))
        {
            if (goods != null)
            {
                goods.SetActive(false);
            }
        }
        else
        {
            // The widget is created only once. Later payloads only replace its data, and the
            // static flag is set when it is first built.
            if (goods == null)
            {
                GameObject go = AssetManager.LoadAtControls("LimitShopGoods");

                GameObject gInstance = UnityEngine.Object.Instantiate(go) as GameObject;
                gInstance.transform.parent = this.transform;
                gInstance.transform.localScale = Vector3.one;
                gInstance.transform.localPosition = new Vector3(220, -260.0f, 0.0f);
                gInstance.name = "LimitShopGoods";

                UILimitShopGoods limitShopGoods = gInstance.GetComponent<UILimitShopGoods>();
                limitShopGoods.Data = (data as LimitShopValue);
                limitShopGoods.eventHandler = LimitShopEventHandler;
                LockDemonTowerModel.isShowingLimitShopGoods = true;
            }
            else
            {
                UILimitShopGoods limitShopGoods = goods.GetComponent<UILimitShopGoods>();
                limitShopGoods.Data = (data as LimitShopValue);
            }
        }
    }

    private void CloseLimitShopEventHandler(object data)
    {
        OnTowerLimitShopGoodsCancelResult(data);
    }

    //限時商店功能點擊事件處理
    private void LimitShopEventHandler(string type, object data)
    {
        // The clicked item's data is converted to an int and passed as the popup type.
        LimitShopPopup.Show(System.Convert.ToInt32(data), CloseLimitShopEventHandler);
    }

    //向前一個塔層
    private void OnLastFloor()
    {
        // Moving down is allowed only above floor 1. The model moves the floor, and the view is
        // refreshed and animated the same way as after a win.
        if (mModel.mLockDemonTowerData.cur > 1)
        {
            mModel.ForwardFloor(0);
            GetTowerListResult(null);
            ClimbStairsAnimation();
        }
        else
        {
            LabelAlert.Show("您當前已經在第一層，不能再下樓了。");
        }
    }

    //向後一個塔層
    private void OnNextFloor()
    {
        // Moving up is allowed only from a cleared floor (cur at most max). This is the same
        // condition that shows the arrow in CommitData, except for the floor-150 limit.
        if (mModel.mLockDemonTowerData.cur <= mModel.mLockDemonTowerData.max)
        {
            mModel.ForwardFloor(1);
            GetTowerListResult(null);
            ClimbStairsAnimation();
        }
        else
        {
            LabelAlert.Show("請先打通當前層才可以進入下一層。");
        }
    }

    /// <summary>
    /// Marks the claimed floor's reward as received, updates the open preview, shows the items won
    /// if there are any, and refreshes the red-dot hint.
    /// </summary>
    private void OnGetFloorRewardSuccess(object data)
    {
        TowerMopupRewardData result = data as TowerMopupRewardData;
        TowerSpecialRewardData towerInfo = mModel.GetSpecialRewardByFloor(result.floor);
        towerInfo.status = (int)TowerStatus.GOT;

        if (rewardPreviewGO != null)
        {
            TowerAllSpecialReward tsr = rewardPreviewGO.GetComponent<TowerAllSpecialReward>();
            tsr.UpdateItem(towerInfo);
        }

        if (result != null && result.reward != null)
        {
            RewardPopup.Show(result.reward, null);
        }

        rewardPreviewRed.SetActive(mModel.HasGetSpecialReward());
    }
}
