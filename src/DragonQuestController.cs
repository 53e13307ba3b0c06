/*
 * Drives the dragon-boss challenge screen: Init lays out and wires the widgets once, Start asks
 * DragonQuestModel for the player's dragon state, and CommitData redraws from that state whenever
 * the model reports a fetch or a challenge. Tapping the boss sends a single challenge, the
 * one-click button sends a batch challenge, and the count button starts the purchase of attempts.
 * Replies come back through the two observer callbacks, which update mData locally before
 * requesting a redraw. Between server replies, a one-second timer counts down the recovery time,
 * and OnDestroy removes the observers and timers added here.
 */
using System.Collections.Generic;
using UnityEngine;
public class DragonQuestController : UIAutoCommitBehaviour
{
    private UIButton mBtnDesc;
    private UIButton mBtnClose;
    private UIButton mBtnOneClickAttack;
    private UILabel mLblCount;
    private UIButton mBtnCount;
    private UILabel mLblGold;
    private UILabel mLblRecTime;
    private UIGrid mGrid;
    private UIScrollView mScrollView;
    /// <summary>
    /// Reward renderer instances that CommitData creates under mGrid, kept so RemoveRenders can
    /// destroy them before the next redraw.
    /// </summary>
    private List<GameObject> mRenderGOs;
    private Transform mBoss;
    private UITexture mBody;
    private UIProgressBar mHPProgress;
    private UILabel mLblProgressLabel;
    private UILabel mLblBossName;

    protected DragonQuestModel mModel;
    /// <summary>
    /// Latest dragon state from the model; it is null until the first fetch succeeds, then changed
    /// in place by the challenge handler and by the timer.
    /// </summary>
    protected UserDragonListVO mData;

    protected override void Start()
    {
        // Widgets are found and wired before the fetch is sent and before the observers are added,
        // so the handlers can rely on the fields.
        Init();

        mModel = ModelManager.GetModel<DragonQuestModel>();
        mModel.DoGetUserDragon();

        // Each notification carries a payload object that its handler casts to the matching VO
        // type.
        mModel.AddObserver(DragonQuestModel.GET_USER_DRAGON_SUCCESS, OnGetUserDragonSuccess);
        mModel.AddObserver(DragonQuestModel.CHALLENGE_USER_DRAGON_SUCCESS, OnChallengeUserDragonSuccess);

        base.Start();
    }

    protected void Init()
    {
        //初始化背景
        UITexture bg = UnityHelper.Get<UITexture>(transform, "Background");
        // The background is stretched to the screen height but never below 960, so an 800-high
        // screen still gets 960; it is then moved down by half the height.
        bg.height = Mathf.Max((int)Config.RealHeight, 960);
        bg.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);

        Transform Border = UnityHelper.Get<Transform>(transform, "Border");
        Border.transform.localPosition = new Vector3(0, -106);

        SubUserInfoController.Show(transform, 60, -32, SubUserInfoType.Normal);

        Transform bottom = UnityHelper.Get<Transform>(transform, "Bottom");
        bottom.localPosition = new Vector3(0, -Config.RealHeight + 100f);

        mBoss = UnityHelper.Get<Transform>(transform, "Boss");
        mBoss.localPosition = new Vector3(0, -Config.RealHeight / 2);

        mBody = UnityHelper.Get<UITexture>(mBoss, "Body");
        // Moves the boss body 20 units up and back again, easing in and out over 1.5 seconds;
        // TweenPosition.Begin adds the tweener, which is then fetched so its ping-pong looping can
        // be set.
        TweenPosition.Begin(mBody.gameObject, 1.5f, new Vector3(mBody.transform.localPosition.x, mBody.transform.localPosition.y + 20, 0));
        TweenPosition tp = mBody.GetComponent<TweenPosition>();
        tp.style = UITweener.Style.PingPong;
        tp.method = UITweener.Method.EaseInOut;
        mLblCount = UnityHelper.GetLabel(bottom, "BtnCount/Label");
        mLblRecTime = UnityHelper.GetLabel(bottom, "RecTime");
        mLblGold = UnityHelper.GetLabel(bottom, "BtnCount/Gold");
        mBtnCount = UnityHelper.GetButton(bottom, "BtnCount");
        // The count button always leads to the purchase flow, even while attempts remain.
        mBtnCount.onClick.Add(new EventDelegate(OnBuyAttack));

        mHPProgress = UnityHelper.Get<UIProgressBar>(bottom, "HPProgress");
        mLblProgressLabel = UnityHelper.GetLabel(mHPProgress, "Label");

        mLblBossName = UnityHelper.GetLabel(mBoss, "Name");

        mGrid = UnityHelper.Get<UIGrid>(bottom, "Bg/ScrollView/Grid");
        mScrollView = UnityHelper.Get<UIScrollView>(bottom, "Bg/ScrollView");
        mRenderGOs = new List<GameObject>();

        mBtnDesc = UnityHelper.GetButton(Border, "BtnDesc");
        mBtnDesc.onClick.Add(new EventDelegate(OnClickDesc));
        mBtnOneClickAttack = UnityHelper.GetButton(bottom, "BtnOneClickAttack");
        mBtnOneClickAttack.onClick.Add(new EventDelegate(OnOneClickAttack));
        // Tapping the boss body sends a single attack, and OnClickAttack toggles its BoxCollider.
        UIEventListener.Get(mBody.gameObject).onClick = new UIEventListener.VoidDelegate(OnClickAttack);
        mBtnClose = UnityHelper.GetButton(Border, "BtnClose");
        mBtnClose.onClick.Add(new EventDelegate(OnClickClose));
    }

    protected void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Activity");
    }

    void OnDestroy()
    {
        // All cleanup depends on mModel, which Start sets; the timer and any pending unlock call
        // are removed as well, so neither runs on a destroyed screen.
        if (mModel != null)
        {
            mModel.RemoveObserver(DragonQuestModel.GET_USER_DRAGON_SUCCESS, OnGetUserDragonSuccess);
            mModel.RemoveObserver(DragonQuestModel.CHALLENGE_USER_DRAGON_SUCCESS, OnChallengeUserDragonSuccess);
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            UpdateManager.GetInstance().RemoveDelayCall(UnlockClickAttack);

        }
    }

    protected void OnGetUserDragonSuccess(object data)
    {
        // Replaces the whole local state. This handles the first fetch, the fetch after a boss
        // kill, and the purchase reply, which the model reports under the same event.
        mData = (UserDragonListVO)data;
        InvalidNow();
    }

    protected void OnChallengeUserDragonSuccess(object data)
    {
        AudioManager.GetInstance().PlaySound("Battle", "230014", 1f, 0f);
        UserDragonRewardVO vo = data as UserDragonRewardVO;
        LabelPopup.Show("[ff0000]" + "-" + vo.hurthp, mBoss.transform);
        mBody.GetComponent<BattleSceneShaker>().Shake(0.2f, BattleSceneShaker.Type.Horizontal);

        XmlDragon cell = XmlModel.Get<XmlDragon>(mData.drainfo.id);
        // The server's damage is applied to the local copy and clamped at 0, so hp 3 with hurthp 4
        // gives 0; the bar never goes negative and the kill branch below is taken.
        mData.drainfo.hp = mData.drainfo.hp - vo.hurthp;
        mData.drainfo.hp = mData.drainfo.hp <= 0 ? 0 : mData.drainfo.hp;

        //是否一鍵挑戰
        if (vo.batch == 0)
        {
            //更新挑戰次數
            mData.nctime = mData.nctime > 0 ? mData.nctime - 1 : 0;
        }
        else
        {
            // A batch challenge spends every remaining attempt, so the count drops straight to 0.
            mData.nctime = 0;
        }

        // The THE_DRAGON_KING flag in ext_icon is 0 below 5 attempts and 1 at 5 or more;
        // TimeHandler and the model's purchase reply use the same rule.
        if (mData.nctime < 5)
            GlobalModel.GetUser().ext_icon[UserExtIconType.THE_DRAGON_KING] = 0;
        else
            GlobalModel.GetUser().ext_icon[UserExtIconType.THE_DRAGON_KING] = 1;

        // The redraw is requested only after hp and the count are updated, so it shows the new
        // values.
        InvalidNow();
        //獎勵
        if (mData.drainfo.hp > 0)
        {
            // If the boss is still alive, the rewards for this hit pop up as text over it.
            LabelPopup.Show(FormatRewardStr(vo.rewardinfo), mBoss.transform);
        }
        else
        {
            // If the boss is killed, the kill rewards are shown and fresh state is fetched; its
            // reply replaces mData through OnGetUserDragonSuccess.
            RewardPopup.Show(vo.bosskill);
            mModel.DoGetUserDragon();
        }
    }

    protected void OnClickAttack(GameObject go)
    {
        // With no attempts left, a tap offers a purchase instead of a challenge.
        if (mData.nctime <= 0)
        {
            OnBuyAttack();
            return;
        }
        // The collider stays off for 0.5 s so that quick repeated taps send only one challenge.
        // UnlockClickAttack turns it back on, and OnDestroy cancels that call if it is still
        // pending.
        mBody.GetComponent<BoxCollider>().enabled = false;
        UpdateManager.GetInstance().DelayCall(UnlockClickAttack, 0.5f);
        mModel.DoChallengeUserDragon(0);
    }

    

    private void UnlockClickAttack()
    {
        mBody.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// 一鍵攻擊
    /// </summary>
    protected void OnOneClickAttack()
    {
        AudioManager.GetInstance().PlaySound("kaigao");

        // This is checked before the confirmation, so with no attempts the player never gets to
        // the VIP check or the server.
        if (mData.nctime <= 0)
        {
            LabelAlert.Show("當前次數已經用完了 ", null);
            return;
        }

        Alert.Show("是否使用所有次數對龍神發起挑戰？", string.Empty, Alert.YESNO, null, (detail) =>
        {
            if (detail == Alert.YES)
            {
                //檢查必要條件
                if (GlobalModel.GetUser().vip_lv < 8)
                {
                    // The VIP level is checked only after the player confirms; below 8, no request
                    // is sent.
                    LabelAlert.Show("一鍵挑戰需要Vip8或以上", null);
                    return;
                }
                // batch 1 marks a one-click challenge; the model copies it onto the reply, and
                // OnChallengeUserDragonSuccess then sets the count to zero.
                mModel.DoChallengeUserDragon(1);
            }
        });
    }

    protected void OnClickDesc()
    {
        AudioManager.PlayButtonSound();
        ExplainPopup.Show("1.點選BOSS可對其造成1點固定傷害，有概率造成2倍或4倍暴擊傷害，傷害與主角等級戰力無關。" +
                          "\n2.每次挑戰需要消耗1次挑戰次數，次數每15分鐘恢復1次，上限為40次，次數達到上限將不會繼續恢復，通過元寶可購買額外次數。" +
                          "\n3.每次對BOSS造成傷害均可獲得獎勵，將BOSS擊殺後可獲得更豐厚的獎勵。" +
                          "\n4.挑戰進度和每日可購買次數將於0點重置。");
    }

    private void OnBuyAttack()
    {
        AudioManager.PlayButtonSound();
        XmlVip cell = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
        // buy_proc is the number of purchases made so far and dragon_time is the purchase limit
        // for the player's VIP level; when the two are equal, no purchase is offered.
        if (mData.buy_proc == cell.dragon_time)
        {
            LabelAlert.Show("今日購買次數已用完（您可以提升VIP獲得更多的購買次數）", null);
            return;
        }

        string[] values = cell.dragon_cost.Split('|');
        // dragon_cost holds one entry per purchase, separated by '|', with fields separated by
        // ','. The entry at index buy_proc is the next purchase and its second field is the gold
        // price, so 1,20|2,40 with buy_proc 1 gives 40.
        string[] price = values[mData.buy_proc].Split(',');
        Alert.Show("是否花費" + price[1] + "元寶購買一次挑戰次數？", string.Empty, Alert.YESNO, null, (detail) =>
        {
            if (detail == Alert.YES)
            {
                // The purchase reply arrives as GET_USER_DRAGON_SUCCESS and redraws the whole
                // screen.
                mModel.DoBuyUserDragon();
            }
        });
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The boss config is looked up by the dragon id and supplies the name, max hp and
            // reward list; the body texture path is built from the same id.
            XmlDragon boss = XmlModel.Get<XmlDragon>(mData.drainfo.id);

           mLblBossName.text = boss.name;
           mLblProgressLabel.text = mData.drainfo.hp + "/" + boss.hp;
           // The fill is current hp over max hp, so 30 of 120 gives 0.25; the float casts keep
           // integer division from rounding this down to 0.
           mHPProgress.value = (float)mData.drainfo.hp / (float)boss.hp;
           mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_longshen" + mData.drainfo.id));
           // Resizes the widget to the native size of the texture just loaded.
           mBody.MakePixelPerfect();
           mLblCount.text = "次數：" + (mData.nctime <= 0 ? mData.nctime.ToString() : mData.nctime.ToString()) + "/" + mData.matime; 
            mLblRecTime.text = "恢復倒計時：" + TimeHelper.GetString(mData.netime);
            // The gold price appears only when no attempts remain and another purchase is still
            // allowed, using the same cost lookup as OnBuyAttack.
            if (mData.nctime > 0)
            {
                mLblGold.gameObject.SetActive(false);

            }
            else
            {
                XmlVip cell = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
                if (mData.buy_proc < cell.dragon_time)
                {
                    string[] values = cell.dragon_cost.Split('|');
                    string[] price = values[mData.buy_proc].Split(',');
                    mLblGold.text = price[1];
                    mLblGold.gameObject.SetActive(true);
                }
                else
                {
                    mLblGold.gameObject.SetActive(false);
                }
            }
           
            // The countdown restarts on every redraw; StartTime removes the old handler first, so
            // only one countdown runs.
            StartTime();

            // Old reward renderers are destroyed before new ones are built from boss.gift.
            RemoveRenders();
            string[] rewardStr = boss.gift.Split('|');
            for (int i = 0; i < rewardStr.Length; i++)
            {
                GameObject resource = AssetManager.LoadAtControls("GoodsItemRenderer");
                GameObject item = Instantiate(resource) as GameObject;
                item.transform.parent = mGrid.transform;
                item.transform.localScale = Vector3.one;

                // Each gift entry has the form bid,id,num, so 1,1001,5 gives bid 1, id 1001 and
                // num 5; int.Parse throws on a field that is not a number.
                string[] s = rewardStr[i].Split(',');
                UIGoodsItemRenderer comp = item.GetComponent<UIGoodsItemRenderer>();

                ResourceValue vo = new ResourceValue();
                vo.bid = int.Parse(s[0]);
                vo.id = int.Parse(s[1]);
                vo.num = int.Parse(s[2]);
                comp.Data = vo.ToValueByBID();

                mRenderGOs.Add(item);

                comp.eventHandler = OnClickRewardItem;
                
            }
            // The grid and scroll view are repositioned once, after all items are added.
            mGrid.Reposition();
            mScrollView.ResetPosition();
        }
    }

    //點擊udi掉落
    private void OnClickRewardItem(string type, object data)
    {
        // Only item clicks that carry data open the item details; other events are ignored.
        if (type == UIGoodsItemRenderer.ITEM_CLICK && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    private void StartTime()
    {
        // Removing the handler before adding it keeps a single one-second registration, however
        // often CommitData calls this.
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
    }

    /// <summary>
    /// Counts netime down locally, once a second, between server fetches. At 0 it adds one attempt
    /// unless the count has reached matime, updates the icon flag and restarts at 900 ticks, which
    /// is 15 minutes at one tick per second.
    /// </summary>
    private void TimeHandler()
    {
        if (mData != null)
        {
            if (mData.netime <= 0)
            {
                if (mData.nctime < mData.matime)
                {
                    mData.nctime++;
                }
                if (mData.nctime < 5)
                    GlobalModel.GetUser().ext_icon[UserExtIconType.THE_DRAGON_KING] = 0; 
                else
                    GlobalModel.GetUser().ext_icon[UserExtIconType.THE_DRAGON_KING] = 1; 
                mData.netime = 900;
            }
            else
            {
                mData.netime--;
            }
            mLblRecTime.text = "恢復倒計時：" + TimeHelper.GetString(mData.netime);
        }
    }

    /// <summary>
    /// Builds one coloured line per reward, the name plus +num, where bid picks the config table
    /// that supplies name and quality. bid 8 takes its colour from the hero the fragment composes
    /// into, and any other unlisted bid adds only a newline.
    /// </summary>
    private string FormatRewardStr(List<ResourceValue> rewards)
    {
        string str = string.Empty;
        for (int i = 0; i < rewards.Count; i++)
        {
            switch (rewards[i].bid)
            {
                case 1:
                    XmlItemArm arm = XmlModel.Get<XmlItemArm>(rewards[i].id);
                    str += ColorConfig.FormatText(arm.name + " +" + rewards[i].num, ColorConfig.GetColorStr(arm.quality));
                    break;
                case 2:
                    XmlItemFragment frag = XmlModel.Get<XmlItemFragment>(rewards[i].id);
                    str += ColorConfig.FormatText(frag.name + " +" + rewards[i].num, ColorConfig.GetColorStr(frag.quality));
                    break;
                case 3:
                    XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>(rewards[i].id);
                    str += ColorConfig.FormatText(treasure.name + " +" + rewards[i].num, ColorConfig.GetColorStr(treasure.quality));
                    break;
                case 4:
                    XmlItemTreasureFragment tfrag = XmlModel.Get<XmlItemTreasureFragment>(rewards[i].id);
                    str += ColorConfig.FormatText(tfrag.name + " +" + rewards[i].num, ColorConfig.GetColorStr(tfrag.quality));
                    break;
                case 6:
                    XmlItemDirect direct = XmlModel.Get<XmlItemDirect>(rewards[i].id);
                    str += ColorConfig.FormatText(direct.name + " +" + rewards[i].num, ColorConfig.GetColorStr(direct.quality));
                    break;
                case 7:
                    XmlHero hero = XmlModel.Get<XmlHero>(rewards[i].id);
                    str += ColorConfig.FormatText(hero.name + " +" + rewards[i].num, ColorConfig.GetColorStr(hero.quality));
                    break;
                case 8:
                    XmlHerosDebris debris = XmlModel.Get<XmlHerosDebris>(rewards[i].id);
                    XmlHero hero2 = XmlModel.Get<XmlHero>(debris.compose_hero_id);
                    str += ColorConfig.FormatText(debris.name + " +" + rewards[i].num, ColorConfig.GetColorStr(hero2.quality));
                    break;
                case 9:
                    XmlResourceBaseCell resource = XmlModel.Get<XmlResourceBaseCell>(rewards[i].id);
                    str += ColorConfig.FormatText(resource.name + " +" + rewards[i].num, ColorConfig.GetColorStr(resource.quality));
                    break;

            }
            str += "\n";
        }
        return str;
    }

    private void RemoveRenders()
    {
        if (mRenderGOs.Count > 0)
        {
            for (int i = 0; i < mRenderGOs.Count; i++)
            {
                Destroy(mRenderGOs[i]);
            }
            mGrid.Reposition();
            mScrollView.ResetPosition();

        }
    }
}
