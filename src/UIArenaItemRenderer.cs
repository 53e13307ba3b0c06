/*
 * Renders one arena challenger row: the name with guild, the rank, the lead hero's portrait, up to
 * five hero icons, the first two reward amounts and the battle score. Start builds the five icon
 * slots and a guild war logo, then hooks the challenge, multi-challenge and refresh buttons, which
 * report through eventHandler. CommitData and SetChange fill the same fields from an
 * ArenaDefianterInfoValue. SetChange serves the swap animation: ShowChangeEffect slides the parts
 * out, BeginChange swaps the content after 0.3 s and slides them back, and EndChange may follow.
 * ShowEntryEffect drops the portrait in along a timed curve.
 */
using System;
using UnityEngine;

public class UIArenaItemRenderer : UIItemRenderer {
    public UISprite background;
    public UILabel nickName;
    public UILabel rank;
    public UILabel statusLabel;
    private UIGoodsItemRenderer[] mHeroArr;
    public UILabel rewardLabel;
    public UISprite[] rewardIcon;
    public UILabel[] rewardNum;
    public UIButton dareBtn;
    public UIButton refreshBtn;
    public UILabel consumeLabel;
    public UILabel guildLabel;
    private UITexture mBody;
    private UISprite mShine;
    /// <summary>
    /// The portrait's x position. TimeHandler lowers it by 8 on each tick, starting from 406, until
    /// it reaches 236 or less.
    /// </summary>
    private float mX = 406f;
    private float mY;
    private float mTime;
    /// <summary>
    /// TimeHandler sets this to 0.8 on every tick before using it.
    /// </summary>
    private float mAcc = 0.1f;
    private GameObject mHeroCanvas;
    private UIGrid mHeroGrid;
    private UILabel mAbility;
    private UIButton mutiDareBtn;
    /// <summary>
    /// The value waiting to be applied by BeginChange once the outgoing tween has run.
    /// </summary>
    private ArenaDefianterInfoValue mTempValue;
    private FamilyWarLogo mFamilyWarLogo;

    protected override void Start()
    {
        mBody = UnityHelper.Get<UITexture>(transform, "Body");
        mShine = UnityHelper.GetSprite(transform, "Body/Shine");

        mHeroCanvas = UnityHelper.GetObject(transform, "HeroCanvas");
        mHeroGrid = UnityHelper.Get<UIGrid>(transform, "HeroCanvas");

        mAbility = UnityHelper.Get<UILabel>(transform, "Ability/Number");

        mutiDareBtn = UnityHelper.GetButton(transform, "MutiDareBtn");
       
        GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
        // Creates five icon slots named HeroImage1 to HeroImage5 under HeroCanvas; the lookup loop
        // below finds them by these names, so the two must stay in step.
        for (int i = 0; i < 5; i++)
        {
            GameObject go1 = UnityEngine.Object.Instantiate(go) as GameObject;
            go1.transform.parent = mHeroCanvas.transform;
            go1.name = "HeroImage" + (i + 1);
            go1.transform.localPosition = Vector3.zero;
            go1.transform.localScale = Vector3.one;
            UILabel attributLabel = UnityHelper.GetLabel(go1, "Name");
            // Each slot's Name label is hidden, and the slot stays inactive until CommitData or
            // SetChange gives it a hero.
            attributLabel.gameObject.SetActive(false);
            go1.SetActive(false);
        }
        mHeroGrid.repositionNow = true;

        //拿到5个可以显示英雄的地方
        mHeroArr = new UIGoodsItemRenderer[5];
        for (int i = 1; i < 6; i++)
        {
            // Slot HeroImage i goes to index i - 1, so mHeroArr[0] is HeroImage1.
            mHeroArr.SetValue(UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroCanvas/HeroImage" + i), i - 1);
        }

        GameObject prefab = AssetManager.LoadAtModule("FamilyWarLogo", "Controls");
        GameObject go2 = UnityEngine.Object.Instantiate(prefab) as GameObject;
        // The logo is parented beside the name label; CommitData positions it after setting the
        // name text.
        go2.transform.parent = nickName.parent.transform;
        go2.transform.localScale = Vector3.one;
        mFamilyWarLogo = go2.GetComponent<FamilyWarLogo>();

        base.Start();
        EventDelegate.Add(dareBtn.onClick, OnDare);
        EventDelegate.Add(this.mutiDareBtn.onClick, OnMutiDare);
        EventDelegate.Add(this.refreshBtn.onClick, OnRefresh);
    }

    private void OnDare()
    {
        AudioManager.PlayButtonSound();
        AudioManager.GetInstance().PlaySound("kaigao");
        // A challenge needs at least 2 endurance; below that, the endurance alert is shown and no
        // event is raised.
        if (GlobalModel.GetUser().endurace < 2)
        {
            ItemAlert.Show(ItemAlert.ENDURACE, 0);
            return;
        }

        // The renderer itself is passed as the event data.
        eventHandler("Ranking_fight", this);
    }

    private void OnMutiDare()
    {
        AudioManager.PlayButtonSound();
        AudioManager.GetInstance().PlaySound("kaigao");
        if (GlobalModel.GetUser().endurace < 2)
        {
            ItemAlert.Show(ItemAlert.ENDURACE, 0);
            return;
        }

        // Follows the same endurance rule as OnDare, but raises Ranking_more_fight.
        eventHandler("Ranking_more_fight", this);
    }

    private void OnRefresh()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Refresh_challenge_list", null);
    }

    public void MarkChange(ArenaDefianterInfoValue value)
    {
        this.Data = value;
    }

    public void ShowChangeEffect(ArenaDefianterInfoValue value)
    {
        // Slides the name, hero icons and portrait out over 0.3 s; BeginChange is scheduled for
        // the same 0.3 s, so the content swap happens once they have moved.
        TweenPosition.Begin(nickName.gameObject, 0.3f, new Vector3(-570, -2, 0));
        TweenPosition.Begin(mHeroCanvas, 0.3f, new Vector3(-784, -105, 0));
        TweenPosition.Begin(mBody.gameObject, 0.3f, new Vector3(473, -184, 0));
        UpdateManager.GetInstance().DelayCall(BeginChange, 0.3f);
        this.mTempValue = value;
    }

    public void BeginChange()
    {
        // The visible fields take the new value while mData keeps the old one, and the level check
        // below relies on that.
        this.SetChange(this.mTempValue);
        TweenPosition.Begin(nickName.gameObject, 0.3f, new Vector3(-220, -2, 0));
        TweenPosition.Begin(mHeroCanvas, 0.3f, new Vector3(-263, -105, 0));
        TweenPosition.Begin(mBody.gameObject, 0.3f, new Vector3(236, -184, 0));
        // EndChange runs 0.5 s later only when the new value's user_level is above the one in
        // mData; otherwise the sequence ends here and change_my_rank_finish is not raised.
        if (this.mTempValue.user_level <= (this.mData as ArenaDefianterInfoValue).user_level)
        {
            return;
        }
        UpdateManager.GetInstance().DelayCall(EndChange, 0.5f);
    }

    private void EndChange()
    {
        // Reports mData, which SetChange does not replace, so the handler receives the row's
        // earlier value.
        eventHandler("change_my_rank_finish", mData);
    }

    /// <summary>
    /// Like CommitData, but leaves the background sprite and guild logo alone.
    /// </summary>
    private void SetChange(ArenaDefianterInfoValue mData)
    {
        // The parameter shadows the mData field, so everything below reads the value passed in.
        if (mData != null)
        {
            ArenaDefianterInfoValue data = mData;
            // For the current user's row, the challenge button is hidden, the refresh cost is
            // shown, the shine is turned on and mark_my_rank is raised with this renderer.
            if (data.userid == ModelManager.GetModel<GlobalModel>().User.id)
            {
                dareBtn.gameObject.SetActive(false);
                consumeLabel.text = "消耗:[ffff00]" + ModelManager.GetModel<ArenaModel>().athleticsVal.refeash_gold + "[-]";
                mShine.gameObject.SetActive(true);
                eventHandler("mark_my_rank", this);
            }
            else
            {
                dareBtn.gameObject.SetActive(true);
                mShine.gameObject.SetActive(false);
            }
            if (data.family_name != string.Empty)
            {
                nickName.text = data.nickname + " [FFCC33][" + data.family_name + "][-]";
            }
            else
            {
            nickName.text = data.nickname;
            }
            rank.text = "[ffff00]排名:[-][00ff00]" + data.order_num + "[-]";

            // Grades A and B change only the status label's gradient colours; every case clears
            // its text.
            switch (data.defeated)
            {
                case "A":
                    statusLabel.gradientTop = new Color(254f / 255f, 67f / 255f, 52f / 255f);
                    statusLabel.gradientBottom = new Color(255f, 144f, 113f);
                    statusLabel.text = string.Empty;
                    break;
                case "B":
                    statusLabel.gradientTop = new Color(231f / 255f, 155f / 255f, 43f / 255f);
                    statusLabel.gradientBottom = new Color(253f / 255f, 220 / 255f, 65f / 255f);
                    statusLabel.text = string.Empty;
                    break;
                default:
                    statusLabel.text = string.Empty;
                    break;
            }

            //全身像
            string[] mHeroArray = data.hero.Split(',');
            // data.hero is a comma-separated list: item 0 picks the full-body portrait and items 1
            // to 5 fill the icon slots. For "11,12,13", the portrait comes from 11, slots 1 and 2
            // show 12 and 13, and slots 3 to 5 are hidden.
            XmlHero hero = XmlModel.Get<XmlHero>(mHeroArray[0]);
            if (hero != null)
            {
                // When no XmlHero matches, the previous texture stays.
                mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
            }
            //5个头像小图
            for (int i = 1; i < mHeroArr.Length + 1; i++)
            {
                // Slots past the end of the list, or with an empty item, are hidden; a non-numeric
                // item makes int.Parse throw.
                if (i < mHeroArray.Length && mHeroArray[i] != null && mHeroArray[i] != string.Empty)
                {
                    mHeroArr[i - 1].gameObject.SetActive(true);
                    ResourceValue mResourceValue = new ResourceValue();
                    mResourceValue.id = int.Parse(mHeroArray[i]);
                    mResourceValue.ctype = "hero";
                    mHeroArr[i - 1].Data = mResourceValue.ToValue();
                }
                else
                {
                    mHeroArr[i - 1].gameObject.SetActive(false);
                }

            }

            //奖励
            for (int i = 0; i < data.reward.Length; i++)
            {
                // Only the first two rewards are shown, so rewardNum needs at least
                // min(reward.Length, 2) labels; rewardIcon is not touched.
                if (i > 1)
                    break;
                ResourceValue resourceVal = ObjectHelper.Get<ResourceValue>(data.reward[i]);
                rewardNum[i].text = resourceVal.num.ToString();
            }

            //战力
            mAbility.text = StringHelper.FormatNumber(data.btscore);

            ArenaModel mArenaModel = ModelManager.GetModel<ArenaModel>();
            // The multi-challenge button is shown only on rows whose order_num is greater than the
            // user's own arena order_num.
            if (data.order_num > mArenaModel.athleticsVal.order_num)
            {
                mutiDareBtn.gameObject.SetActive(true);
            }
            else
            {
                mutiDareBtn.gameObject.SetActive(false);
            }
        }
    }

    protected override void CommitData()
    {
        if (mData != null && mData is ArenaDefianterInfoValue)
        {
            ArenaDefianterInfoValue data = mData as ArenaDefianterInfoValue;
            if (data == null) return;
            if (data.userid == ModelManager.GetModel<GlobalModel>().User.id)
            {
                // Unlike SetChange, this also sets the row background, using the self sprite for
                // the user's own row.
                background.spriteName = "rankings_selfcellbg";
                dareBtn.gameObject.SetActive(false);
                consumeLabel.text = "消耗:[ffff00]" + ModelManager.GetModel<ArenaModel>().athleticsVal.refeash_gold + "[-]";
                mShine.gameObject.SetActive(true);
                eventHandler("mark_my_rank", this);
            }
            else
            {
                background.spriteName = "rankings_cellbg";
                dareBtn.gameObject.SetActive(true);
                mShine.gameObject.SetActive(false);
            }
            if (data.family_name != string.Empty)
            {
                nickName.text = data.nickname + " [FFCC33][" + data.family_name + "][-]";
            }
            else
            {
            nickName.text = data.nickname;
            }

            // The logo takes the name label's depth and sits 20 units right of the label's end and
            // one unit higher; nickName.width is read after the name text has been assigned.
            mFamilyWarLogo.Depth = this.nickName.depth;
            mFamilyWarLogo.Data = data.huid;
            mFamilyWarLogo.transform.localPosition = new Vector3(nickName.transform.localPosition.x + nickName.width + 20, nickName.transform.localPosition.y+1, 0);

            rank.text = "[ffff00]排名:[-][00ff00]" + data.order_num + "[-]";
            switch (data.defeated)
            {
                case "A":
                    statusLabel.gradientTop = new Color(254f / 255f, 67f / 255f, 52f / 255f);
                    statusLabel.gradientBottom = new Color(255f, 144f, 113f);
                    statusLabel.text = string.Empty;
                    break;
                case "B":
                    statusLabel.gradientTop = new Color(231f / 255f, 155f / 255f, 43f / 255f);
                    statusLabel.gradientBottom = new Color(253f / 255f, 220 / 255f, 65f / 255f);
                    statusLabel.text = string.Empty;
                    break;
                default:
                    statusLabel.text = string.Empty;
                    break;
            }

            //全身像
            string[] mHeroArray = data.hero.Split(',');
            XmlHero hero = XmlModel.Get<XmlHero>(mHeroArray[0]);
            if (hero != null)
            {
                mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
            }

            //5个头像小图
            for (int i = 1; i < mHeroArr.Length + 1; i++)
            {
                if (i < mHeroArray.Length && mHeroArray[i] != null && mHeroArray[i] != string.Empty)
                {
                    mHeroArr[i - 1].gameObject.SetActive(true);
                    ResourceValue mResourceValue = new ResourceValue();
                    mResourceValue.id = int.Parse(mHeroArray[i]);
                    mResourceValue.ctype = "hero";
                    mHeroArr[i - 1].Data = mResourceValue.ToValue();
                }
                else
                {
                    mHeroArr[i - 1].gameObject.SetActive(false);
                }
            }

            //奖励
            for (int i = 0; i < data.reward.Length; i++)
            {
                if (i > 1)
                    break;
                ResourceValue resourceVal = ObjectHelper.Get<ResourceValue>(data.reward[i]);
                rewardNum[i].text = resourceVal.num.ToString();
            }
            //战力
            mAbility.text = StringHelper.FormatNumber(data.btscore);

            ArenaModel mArenaModel = ModelManager.GetModel<ArenaModel>();
            if (data.order_num > mArenaModel.athleticsVal.order_num)
            {
                mutiDareBtn.gameObject.SetActive(true);
            }
            else
            {
                mutiDareBtn.gameObject.SetActive(false);
            }
        }
    }

    public void ShowEntryEffect()
    {
        // The portrait is first placed at (438, -190), and the timer then moves it on every tick.
        mBody.transform.localPosition = new Vector3(438f, -190, 0f);
        // TimeHandler removes itself once mX reaches 236 or less.
        UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 0.001f);
    }

    private void TimeHandler()
    {
        mTime++;
        mAcc = 0.8f;
        mX -= 8;
        // mY = -t²·0.8/2. Tick 1 gives mX 398 and mY -0.4; starting from mX 406, tick 22 gives mX
        // 230 and mY -193.6, which stops the timer.
        mY = (-mTime * mTime * mAcc) / 2;

        if (mX <= 236)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
        // The portrait may be destroyed while the timer is still registered, and this check skips
        // the move in that case.
        if (mBody)
        {
            mBody.transform.localPosition = new Vector3(mX, mY, 0f);
        }
    }

    private void TwwenB()
    {
    }
}
