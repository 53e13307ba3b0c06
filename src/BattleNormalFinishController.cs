/*
 * Builds the end-of-battle result panel from a BattleRewardValue. CommitData runs InitView,
 * InitEvent, InitTitle and InitData in that order. InitView picks the victory or defeat subtree
 * and caches its widgets, and InitData later fills stars, rewards or defeat hints into them. A
 * battle that is won and any ArmyGroupBoss battle both get the victory layout, and each branch
 * tests that same condition. The panel closes through "FinishConfirm", sent by the button, a
 * ten-second timer or, in auto-challenge mode, a two-second timer; defeat navigation buttons raise
 * "FinishNavigation".
 */
using UnityEngine;

public class BattleNormalFinishController : UIItemRenderer
{
    private GameObject mVictory;
    private GameObject mDefeat;

    // 文字
    private GameObject mText;
    private GameObject mLight;

    private UISprite mTitle;
    private UISprite mDifficulty;
    private UIGrid mStarGrid;
    /// <summary>
    /// Star sprites under the difficulty grid, in child order; InitData shows the first N of them
    /// for difficulty N.
    /// </summary>
    private UISprite[] mStars;
    
    // 奖励显示
    private UILabel mSilver;
    private UILabel mSoul;
    private UILabel mExp;
    private UIGrid mSpoilsGrid;
    private UILabel mNode;
    private UILabel mAbility;

    private GameObject mGoFirstPayHero;
    private UIGoodsItemRenderer mItem;
    private UILabel mLblFirstPayHeroDesc;

    /// <summary>
    /// Tick counter for OnUpdateText; the reward labels switch to their real values when it reaches
    /// 30.
    /// </summary>
    private int count;

    /// <summary>
    /// Loaded only in the victory branch of InitView; CreateRewardItem instantiates spoils items
    /// from it.
    /// </summary>
    private GameObject mItemPrefab;

    private BattleModel mModel;

    protected override void CommitData()
    {
        BattleRewardValue value = mData as BattleRewardValue;
        if (null != value)
        {
            // InitView, InitEvent and InitData read mModel.Type, so the model is fetched before
            // any of them runs.
            if (null == mModel)
            {
                mModel = ModelManager.GetModel<BattleModel>();
            }

            InitView(value.result);
            InitEvent(value.result);
            InitTitle(value.result);
            InitData(value);
        }
        else
        {
            // With no reward data only the victory Confirm button is wired; InitEvent's condition
            // short-circuits on Victory, so mModel is not read and may still be unset here.
            mVictory = UnityHelper.GetObject(transform, "Victory");
            InitEvent(BattleResult.Victory);
        }
    }

    private UIGoodsItemRenderer CreateRewardItem(Transform parent)
    {
        // Setting transform.parent keeps world scale, so localScale is reset to one afterwards so
        // the item uses the grid's own scale.
        GameObject object_tmp = Instantiate(mItemPrefab) as GameObject;
        object_tmp.transform.parent = parent;
        object_tmp.transform.localScale = Vector3.one;
        return object_tmp.GetComponent<UIGoodsItemRenderer>();
    }

    private void InitView(BattleResult result)
    {
        AudioManager.GetInstance().StopMusic();
        mVictory = UnityHelper.GetObject(transform, "Victory");
        mDefeat = UnityHelper.GetObject(transform, "Defeat");

        mTitle = UnityHelper.GetSprite(transform, "Background/Title");
        mLight = UnityHelper.GetObject(transform, "Background/Light");
        GameObject diff = UnityHelper.GetObject(transform, "Difficulty");
        mDifficulty = UnityHelper.GetSprite(diff, "Title");
        mStarGrid = UnityHelper.Get<UIGrid>(diff, "Stars");
        mStars = mStarGrid.GetComponentsInChildren<UISprite>();

        //first pay free gift
        mGoFirstPayHero = UnityHelper.GetObject(mVictory, "FirstPayHero");
        mLblFirstPayHeroDesc = UnityHelper.GetLabel(mGoFirstPayHero, "Desc");
        // The first-pay block sits under mVictory, so it can only be seen in the victory layout,
        // and only while the user's haspay is not 1.
        mGoFirstPayHero.gameObject.SetActive(1 != GlobalModel.GetUser().haspay);
        GameObject object_tmp = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject object_item = Instantiate(object_tmp) as GameObject;
        object_item.transform.parent = mGoFirstPayHero.transform;
        object_item.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        object_item.transform.localPosition = new Vector3(-184, 5);
        mItem = object_item.GetComponent<UIGoodsItemRenderer>();
        
        // The gift shown here is fixed in code rather than taken from the reward data: a hero
        // resource with id 10002, whose XmlHero name is then inserted into the description text.
        ResourceValue resValue = new ResourceValue();
        resValue.bid = 7;
        resValue.ctype = "hero";
        resValue.id = 10002;
        resValue.num = 1;
        mItem.Data = resValue.ToValue();

        XmlHero xmlHero = XmlModel.Get<XmlHero>(resValue.id);
        mLblFirstPayHeroDesc.text = "慶新服，首次儲值即送13資質橙色小夥伴【" + ColorConfig.YellowString + xmlHero.name + "[-]】";

        // 保卫国土，显示胜利
        if ((result == BattleResult.Victory) || (mModel.Type == BattleType.ArmyGroupBoss))
        {
            // Reward labels, the spoils grid and the item prefab are looked up only in this
            // branch, which is why InitData must test exactly the same condition before writing to
            // them.
            mVictory.SetActive(true);
            mDefeat.SetActive(false);

            diff.transform.localPosition = new Vector3(0, 122, 0);

            GameObject reward = UnityHelper.GetObject(mVictory, "Reward");
            mSilver = UnityHelper.GetLabel(reward, "Silver/Value");
            mSoul = UnityHelper.GetLabel(reward, "Soul/Value");
            mExp = UnityHelper.GetLabel(reward, "Exp/Value");
            mSpoilsGrid = UnityHelper.Get<UIGrid>(mVictory, "Spoils/ScrollView/Grid");
            mItemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        }
        else
        {
            mVictory.SetActive(false);
            mDefeat.SetActive(true);

            // In the defeat layout the difficulty row sits at y 90 instead of 122.
            diff.transform.localPosition = new Vector3(0, 90, 0);

            mNode = UnityHelper.GetLabel(mDefeat, "Node");
            mAbility = UnityHelper.GetLabel(mDefeat, "Ability/Value");

            UserValue user = GlobalModel.GetUser();
            GameObject goFirstCharge = UnityHelper.GetObject(mDefeat, "Navigation/FirstCharge");
            GameObject goGaunine = UnityHelper.GetObject(mDefeat, "Navigation/Genuine");
            XmlOpenConditions xmlAll = XmlModel.Get<XmlOpenConditions>("Genuine");

            // At most one hint shows: FirstCharge while haspay is not 1, otherwise Genuine once
            // the user's level reaches open_point of the "Genuine" condition; e.g. a paid user at
            // level 30 with open_point 25 sees only Genuine.
            goFirstCharge.SetActive(user.haspay != 1);
            goGaunine.SetActive(!goFirstCharge.activeSelf && (user.level >= xmlAll.open_point));
        }
    }

    private void InitEvent(BattleResult result)
    {
        // 保卫国土，显示胜利
        if ((result == BattleResult.Victory) || (mModel.Type == BattleType.ArmyGroupBoss))
        {
            UIButton bottomButton = UnityHelper.GetButton(mVictory, "Confirm");
            EventDelegate.Add(bottomButton.onClick, OnClickConfirm);
        }
        else
        {
            GameObject navigation = UnityHelper.GetObject(mDefeat, "Navigation");
            UIButton bottomButton = UnityHelper.GetButton(mDefeat, "Confirm");
            // Every button under Navigation shares one handler, which tells them apart by
            // GameObject name through UIButton.current.
            UIButton[] navButtons = navigation.GetComponentsInChildren<UIButton>();
            for (int i = 0; i < navButtons.Length; ++i)
            {
                EventDelegate.Add(navButtons[i].onClick, OnClickNavigation);
            }
            EventDelegate.Add(bottomButton.onClick, OnClickConfirm);
        }
        // The ten-second auto-close is armed in both layouts; OnDestroy removes it.
        UpdateManager.GetInstance().DelayCall(AutoClose, 10);
    }

    private void InitTitle(BattleResult result)
    {
        UIAtlas atlas = null;
        string bgm = null;

        if (result == BattleResult.Victory)
        {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));

            UISprite title = UnityHelper.GetSprite(mTitle, "Sprite");
            title.gameObject.SetActive(true);
            title.atlas = atlas;
            title.spriteName = "single";

            GameObject prefab = AssetManager.Load(AssetURI.GetEffectPath("130123"));
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.parent = mTitle.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(-8, -48, 0);

            mLight.SetActive(true);

            bgm = "gamewon";
            UIAnimation animation = go.GetComponent<UIAnimation>();
            animation.depth = 3;
            // Each time the effect's animation finishes, it is replayed one second later through
            // UIDelayCall on the effect object, so it loops while that object exists.
            animation.onFinished = () => UIDelayCall.Begin(go, 1, animation.Play);

            if (mModel.Type == BattleType.HandUp)
            {
                mTitle.transform.localPosition = new Vector3(0, 398);
            }
            else
            {
                mTitle.transform.localPosition = new Vector3(0, 398);
            }
        }
        else
        {
            mLight.SetActive(false);
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));
            bgm = "gameover";

            mTitle.transform.localPosition = new Vector3(0, 378);
        }

        // Both branches end here: the title takes the chosen atlas, MakePixelPerfect sizes it to
        // its sprite, and the chosen sound plays.
        mTitle.atlas = atlas;
        mTitle.spriteName = "0000000";
        mTitle.MakePixelPerfect();

        AudioManager.GetInstance().PlaySound(bgm);
    }

    private void InitData(BattleRewardValue val)
    {
        // Difficulty selects sprite "name_" plus its value and the visible star count; e.g.
        // difficulty 2 shows stars 0 and 1 and hides the rest before the grid is repositioned.
        mDifficulty.spriteName = "name_" + val.difficulty;
        for (int i = 0; i < mStars.Length; ++i)
            mStars[i].gameObject.SetActive(i < val.difficulty);
        mStarGrid.Reposition();

        // 保卫国土，显示胜利
        if ((val.result == BattleResult.Victory) || (mModel.Type == BattleType.ArmyGroupBoss))
        {
            // Labels start at "0"; OnUpdateText, started below, scrambles them and then shows the
            // real values.
            mSilver.text = "0";
            mSoul.text = "0";
            mExp.text = "0";

            for (int i = 0; i < val.rewards.Count; ++i)
            {
                // A reward whose ToValue returns null gets no item in the grid.
                object data = val.rewards[i].ToValue();
                if (null != data)
                {
                    UIGoodsItemRenderer renderer = CreateRewardItem(mSpoilsGrid.transform);
                    renderer.Data = data;
                }
            }
            mSpoilsGrid.Reposition();
            // OnUpdateText runs on a 0.01-second timer until it removes itself on its 30th tick.
            UpdateManager.GetInstance().AddTimerHandler(OnUpdateText, 0.01f, -1);
        }
        else
        {
            // The defeat layout shows the reward's node text and the current user's battle_num.
            mNode.text = val.node;
            mAbility.text = GlobalModel.GetUser().battle_num.ToString();
        }

        // In auto-challenge mode "FinishConfirm" is raised directly after two seconds, because
        // OnClickConfirm ignores the button and AutoClose in that mode.
        if (ModelManager.GetModel<HandUpModel>().IsAutoChallenge)
        {
            UpdateManager.GetInstance().DelayCall(() =>
            {
                if (eventHandler != null)
                    eventHandler("FinishConfirm", mData);
            }, 2);
        }
    }

    private void OnDestroy()
    {
        // Both the delayed close and the scramble timer are removed so neither runs after the
        // panel is destroyed.
        UpdateManager.GetInstance().RemoveDelayCall(AutoClose);
        UpdateManager.GetInstance().RemoveTimerHandler(OnUpdateText);
    }

    private void OnUpdateText()
    {
        BattleRewardValue rewardValue = mData as BattleRewardValue;
        // On ticks 1 to 29 each label shows as many random digits as its final value has, e.g.
        // silver 1250 shows four random digits; on tick 30 all three show their real values and
        // the handler is removed.
        count++;
        if (count == 30)
        {
            mSilver.text = rewardValue.silver.ToString();
            mSoul.text = rewardValue.soul.ToString();
            mExp.text = rewardValue.exp.ToString();
            UpdateManager.GetInstance().RemoveTimerHandler(OnUpdateText);
        }
        else
        {
            int length = rewardValue.silver.ToString().Length;
            string content = string.Empty;
            for (int i = 0; i < length; i++)
            {
                content += NGUITools.RandomRange(0, 9).ToString();
            }
            mSilver.text = content;

            length = rewardValue.soul.ToString().Length;
            content = string.Empty;
            for (int i = 0; i < length; i++)
            {
                content += NGUITools.RandomRange(0, 9).ToString();
            }
            mSoul.text = content;

            length = rewardValue.exp.ToString().Length;
            content = string.Empty;
            for (int i = 0; i < length; i++)
            {
                content += NGUITools.RandomRange(0, 9).ToString();
            }
            mExp.text = content;
        }
    }

    private void AutoClose()
    {
        OnClickConfirm();
    }

    private void OnClickConfirm()
    {
        // In auto-challenge mode the two-second call set up in InitData is the only path that
        // confirms.
        if (ModelManager.GetModel<HandUpModel>().IsAutoChallenge)
            return;

        if (eventHandler != null)
            eventHandler("FinishConfirm", mData);
    }

    private void OnClickNavigation()
    {
        // The navigation target is the clicked button's GameObject name; some names are remapped
        // below and any others pass through unchanged.
        string id = UIButton.current.name;
        if (id == "FirstCharge")
        {
            // FirstCharge stores itself as MoreActivityModel's default module and navigates to
            // "MoreActivity" instead.
            MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
            model.defaultModule = id;
            id = "MoreActivity";
        }
        else if (id == "Formation")
        {
            FormationLineupController.FormationOpenType = FormationOpenType.Relive;
        }
        else if (id == "Hero")
        {
            // Hero opens Formation in Strengthen mode, while the Formation button itself opens it
            // in Relive mode.
            id = "Formation";
            FormationLineupController.FormationOpenType = FormationOpenType.Strengthen;
        }
        if (eventHandler != null)
            eventHandler("FinishNavigation", id);
    }
}
