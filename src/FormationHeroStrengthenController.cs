/*
 * Drives the hero level-up panel for one lineup entry. It shows the hero image and awaken effect,
 * the current attributes and level cap, silver costs for one level and for up to five levels, and
 * a button into the awaken screen. Start collects widgets, subscribes to the hero model's
 * strengthen events and sets mIsInit; after that, Data assignments call CommitData, which fills
 * attributes and costs and takes a snapshot of the hero's attributes. When a strengthen succeeds
 * for the same hero, the new attributes are compared with that snapshot for a popup, and the panel
 * then commits again, which takes a fresh snapshot.
 */
using UnityEngine;
using System;

/// <summary>
/// 英雄强化
/// </summary>
public class FormationHeroStrengthenController : UIAutoCommitBehaviour
{
    private GameObject mGoCeneter;
    private GameObject mGoBottom;

    private UITexture mBody;//英雄圖片

    private UISprite mAwakeSkillEffect;
    private UISpriteAnimation mAwakeSkillEffectAni;

    private UIHeroReliveAttributeItemRenderer[] mNowAttributeItems;//當前屬性項目
    private UILabel mLblSilverCostOnce;
    private UILabel mLblSilverCostMore;
    private UILabel mLblNowAttributeTitle;
    private UILabel mLblNewAttributeTitle;

    private UIButton mBtnOnce;//強化按鈕
    private UIButton mBtnMore;//強化按鈕
    private UIButton mBtnAwake;
    private UIAnimation mShine;
    private GameObject mOpenFlag;//突破開啟等級
    private NumberSprite mNumber;
    private FormationItemValue mData;

    private GlobalModel mGlobalModel;
    private HeroModel mHeroModel;
    private FormationModel mFormationModel;
    /// <summary>
    /// Attributes captured by InitMaterial before the next strengthen. ShowChangeAttribute compares
    /// against it and then clears it.
    /// </summary>
    private AttributeValue mSaveAttribute;

    private bool mIsInit = false;

    private TypeEventHandler mHandler;//模式切換事件

    //資訊提醒
    private int mNeedSilver = 0;//需要的銀幣
    private string mTips = string.Empty;

    /// <summary>
    /// 初始化几项数据
    /// </summary>
    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mHeroModel = ModelManager.GetModel<HeroModel>();
        mFormationModel = ModelManager.GetModel<FormationModel>();

        // Both subscriptions are removed in OnDestroy. The failure handler does nothing.
        mHeroModel.AddObserver("StrengthenSucceed", OnStrengthenHeroSucceed);
        mHeroModel.AddObserver("StrengthenFailed", OnStrengthenHeroFailed);

        mGoCeneter = UnityHelper.GetObject(transform, "Center");
        mGoBottom = UnityHelper.GetObject(transform, "Bottom");

        mBody = UnityHelper.Get<UITexture>(mGoCeneter, "Body");

        mAwakeSkillEffect = UnityHelper.GetSprite(mGoCeneter, "AwakeSkill/AwakeSkillEffect");
        mAwakeSkillEffectAni = UnityHelper.Get<UISpriteAnimation>(mGoCeneter, "AwakeSkill/AwakeSkillEffect");

        // Scale is 1.4 minus the aspect, so an aspect of 0.7 gives 0.7 on every axis.
        if (Config.Aspect > 0.56338f)
        {
            mBody.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
            mAwakeSkillEffect.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
            mAwakeSkillEffectAni.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
        }

        mLblSilverCostOnce = UnityHelper.GetLabel(mGoBottom, "Once/Price");
        mLblSilverCostMore = UnityHelper.GetLabel(mGoBottom, "More/Price");
        // The five-level price label starts hidden, but InitMaterial still writes its text.
        mLblSilverCostMore.gameObject.SetActive(false);
        mLblNowAttributeTitle = UnityHelper.GetLabel(mGoBottom, "NowAttribute");
        mLblNewAttributeTitle = UnityHelper.GetLabel(mGoBottom, "NewAttribute");
        mNowAttributeItems = UnityHelper.GetObject(mGoBottom, "NowAttribute/Grid").GetComponentsInChildren<UIHeroReliveAttributeItemRenderer>();
        mBtnOnce = UnityHelper.GetButton(mGoBottom, "Once");
        mBtnMore = UnityHelper.GetButton(mGoBottom, "More");
        mBtnAwake = UnityHelper.GetButton(transform, "Top/Awake");
        mShine = UnityHelper.Get<UIAnimation>(mBtnAwake, "Shine");
        mOpenFlag = UnityHelper.GetObject(mBtnAwake, "OpenFlag");
        mNumber = UnityHelper.Get<NumberSprite>(mBtnAwake, "Number");
        mNumber.autoMakePixelPerfect = false;
        EventDelegate.Add(mBtnOnce.onClick, OnClickOnce);
        EventDelegate.Add(mBtnMore.onClick, OnClickMore);
        EventDelegate.Add(mBtnAwake.onClick, OnClickAwake);
        UIEventListener.Get(mBody.gameObject).onClick = OnClickBody;
        mIsInit = true;

        if (mData != null)
        {
            CommitData();
        }
        base.Start();
    }

    /// <summary>
    /// 点击英雄信息
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBody(GameObject go)
    {
        // The entry is forwarded even when it is null, as long as a handler is set.
        if (mHandler != null)
        {
            mHandler("OnClickBody", mData);
        }
    }

    public TypeEventHandler Handler
    {
        get { return mHandler; }
        set { mHandler = value; }
    }

    private void OnDestroy()
    {
        if (mHeroModel != null)
        {
            mHeroModel.RemoveObserver("StrengthenSucceed", OnStrengthenHeroSucceed);
            mHeroModel.RemoveObserver("StrengthenFailed", OnStrengthenHeroFailed);
        }
    }

    private void OnStrengthenHeroFailed(object data)
    {
    }

    /// <summary>
    /// 强化成功
    /// </summary>
    /// <param name="data"></param>
    private void OnStrengthenHeroSucceed(object data)
    {
        // The notification carries an ASObject whose hero entry is the updated hero. Results for
        // other htids are ignored.
        ASObject comingData = data as ASObject;
        HeroValue hero = comingData["hero"] as HeroValue;
        if (mData.hero.htid == hero.htid)
        {
            mData.hero = hero;
            // While the Formation module is current, the lineup red dots are recalculated once for
            // each lineup entry that holds the same hero_id.
            if (ModuleManager.Current != null && ModuleManager.Current.name == "Formation")
            {
                ListCollection lineups = mFormationModel.LineupHeroesList;
                for (int i = 0; i < lineups.Count; i++)
                {
                    if ((lineups[i] as FormationItemValue).hero != null && (lineups[i] as FormationItemValue).hero.hero_id == hero.hero_id)
                    {
                        mFormationModel.UpdateLineUpHeroRedDot();
                    }
                }
            }

            // The comparison must run before CommitData, because CommitData takes a new snapshot
            // and the gains would then read zero.
            ShowChangeAttribute();
            CommitData();
        }
    }

    /// <summary>
    /// 数据绑定
    /// </summary>
    protected override void CommitData()
    {
        FormationItemValue d = mData;
        // An entry without a hero gets the placeholder texture and the cleared panel.
        if (d.hero == null)
        {
            string path = AssetURI.GetHeroPath("testselect");
            mBody.mainTexture = AssetManager.Load<Texture>(path);
            Clear();
            return;
        }
        XmlHero xmlHero = XmlModel.Get<XmlHero>(d.hero.hero_id);
        mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
        mBody.gameObject.SetActive(true);
        mAwakeSkillEffect.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(xmlHero.awaken_eff))
        {
            string[] awakenEffSplits = xmlHero.awaken_eff.Split(new char[] { '|' });
            for (int i = 0; i < awakenEffSplits.Length; i++)
            {
                string[] awakenEffSplit = awakenEffSplits[i].Split(new char[] { ',' });
                if (d.hero.awaken_lv >= int.Parse(awakenEffSplit[0]))
                {
                    mAwakeSkillEffect.gameObject.SetActive(true);
                    string uiPath = AssetURI.GetUIEffectsPath("AwakeSkill_" + awakenEffSplit[1]);
                    UIAtlas atlas = AssetManager.Load<UIAtlas>(uiPath);
                    mAwakeSkillEffect.atlas = atlas;
                    mAwakeSkillEffect.MakePixelPerfect();
                    mAwakeSkillEffectAni.RebuildSpriteList();
                }
            }
        }
        else
        {
            mAwakeSkillEffect.gameObject.SetActive(false);
        }
        // Strengthen buttons are hidden for the hero whose hero_id matches the user's own hero_id.
        mBtnOnce.gameObject.SetActive(d.hero.hero_id != GlobalModel.GetUser().hero_id);
        mBtnMore.gameObject.SetActive(d.hero.hero_id != GlobalModel.GetUser().hero_id);
        mBtnAwake.gameObject.SetActive(true);
        InitAttribute();
        InitMaterial();
        // Below the Awake open level, the button shows the disabled sprite, the lock flag and the
        // required level; otherwise it shows the shine.
        XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("Awake");
        if (xmlOpen != null && GlobalModel.GetUser().level < xmlOpen.open_point)//等级开放限制
        {
            mBtnAwake.normalSprite = "awake_icon_disable";
            mOpenFlag.SetActive(true);
            mShine.gameObject.SetActive(false);
            mNumber.gameObject.SetActive(true);
            mNumber.Number = xmlOpen.open_point.ToString();
        }
        else
        {
            mBtnAwake.normalSprite = "awake_icon";
            mOpenFlag.SetActive(false);
            mShine.gameObject.SetActive(true);
            mNumber.gameObject.SetActive(false);
        }
        base.CommitData();
    }

    /// <summary>
    /// 没有英雄时，清空英雄信息
    /// </summary>
    private void Clear()
    {
        // Placeholder titles, emptied attribute items and hidden buttons for an entry without a
        // hero.
        mLblNowAttributeTitle.text = "等級: ???/???";
        mLblNewAttributeTitle.text = "下一等級";
        for (int i = 0; i < 4; i++)
        {
            mNowAttributeItems[i].Data = null;
        }
        mBtnOnce.gameObject.SetActive(false);
        mBtnMore.gameObject.SetActive(false);
        mBtnAwake.gameObject.SetActive(false);
    }

    /// <summary>
    /// 单次强化
    /// </summary>
    private void OnClickOnce()
    {
        AudioManager.GetInstance().PlaySound("xilian");
        // mNeedSilver is the single-level cost set by InitMaterial.
        if (mNeedSilver > GlobalModel.GetUser().silver)
        {
            ItemAlert.Show(ItemAlert.SILVER, 0);
            return;
        }
        mHeroModel.DoSoulStrengthen(mData.hero.htid, 1, 0);
    }

    /// <summary>
    /// 继续强化
    /// </summary>
    private void OnClickMore()
    {
        AudioManager.GetInstance().PlaySound("xilian");
        XmlHero xmlHero = XmlModel.Get<XmlHero>(mData.hero.hero_id);
        XmlHeroLevelUp xmlHeroLevelUp = XmlModel.Get<XmlHeroLevelUp>(xmlHero.level_exp);
        // The cap is the level table's length for the user's own hero and the user's level for
        // other heroes, and at the cap the request is refused. The silver check below uses the
        // single-level cost in mNeedSilver.
        int heroMaxLevel = mGlobalModel.User.hero_id == mData.hero.hero_id ? xmlHeroLevelUp.lv.Length : mGlobalModel.User.level;
        if (mData.hero.hero_level == heroMaxLevel)
        {
            LabelAlert.Show("英雄的等級不能超過主角", null);
            return;
        }
        if (mNeedSilver > GlobalModel.GetUser().silver)
        {
            ItemAlert.Show(ItemAlert.SILVER, 0);
            return;
        }
        // Requests five levels. The panel updates through the StrengthenSucceed notification.
        mHeroModel.DoSoulStrengthen(mData.hero.htid, 5, 0);
    }

    /// <summary>
    /// 跳转突破界面
    /// </summary>
    private void OnClickAwake()
    {
        XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("Awake");
        // Two gates apply. The first is the Awake feature's open level. The second requires level
        // 70, relive level 5 and quality 5 together.
        if (xmlOpen != null && GlobalModel.GetUser().level < xmlOpen.open_point)//等级开放限制
        {
            LabelAlert.Show(xmlOpen.name + xmlOpen.point_out, null);
            return;
        }
        if (mData != null && mData.hero != null)
        {
            if (mData.hero.hero_level < 70 || mData.hero.relive_level < 5 || mData.hero.qua < 5)
            {
                LabelAlert.Show("5星英雄，且達到70級以及進階+5才可進行突破", null);
                return;
            }
        }
        // The hero's htid is handed to the awake model before its module opens, and then the
        // promote popup is closed.
        IAwakeModel model = ModelManager.GetModel("AwakeModel") as IAwakeModel;
        model.HeroTid = mData.hero.htid;
        ModuleManager.Show("Awake");
        HeroPromotePopup.Hide();
    }


    /// <summary>
    /// 初始化属性面板0
    /// </summary>
    private void InitAttribute()
    {
        XmlHero xmlHero = XmlModel.Get<XmlHero>(mData.hero.hero_id);
        XmlHeroLevelUp xmlHeroLevelUp = XmlModel.Get<XmlHeroLevelUp>(xmlHero.level_exp);
        // Same cap rule as OnClickMore. For other heroes the title shows level/cap, so level 30
        // with a user at level 45 gives 等級: 30/45. For the user's own hero it shows only the
        // level.
        int heroMaxLevel = mGlobalModel.User.hero_id == mData.hero.hero_id ? xmlHeroLevelUp.lv.Length : mGlobalModel.User.level;
        mLblNowAttributeTitle.text = "等級: " + (mData.hero.hero_id == GlobalModel.GetUser().hero_id ? mData.hero.hero_level.ToString() : mData.hero.hero_level + "/" + heroMaxLevel);
        // The next-level title switches to the limit text once the level equals the level table's
        // length.
        mLblNewAttributeTitle.text = mData.hero.hero_level == xmlHeroLevelUp.lv.Length ? "已到上限" : "下一等級";

        int levelup = Math.Min(mData.hero.hero_level + 1, xmlHeroLevelUp.lv.Length);
        AttributeValue nowAttribute = HeroHelper.CalculateLevelupAttribute(mData.hero, mData.hero.hero_level);
        AttributeValue newAttribute = HeroHelper.CalculateLevelupAttribute(mData.hero, levelup);
        // All four attribute items get the same current attribute set.
        for (int i = 0; i < 4; i++)
        {
            mNowAttributeItems[i].Data = nowAttribute;
        }
    }

    /// <summary>
    /// 初始化材料
    /// </summary>
    private void InitMaterial()
    {
        XmlHero hero = XmlModel.Get<XmlHero>(Data.hero.hero_id);
        XmlHeroLevelUp xmlHeroLevelUp = XmlModel.Get<XmlHeroLevelUp>(hero.level_exp);
        int fiveStrengthenNeedSilver = 0;
        // lv[level - 1] is the silver for a single strengthen at the current level, and the Once
        // button checks against it.
        mNeedSilver = xmlHeroLevelUp.lv[mData.hero.hero_level - 1];
        mLblSilverCostOnce.text = xmlHeroLevelUp.lv[mData.hero.hero_level - 1].ToString();
        // The five-level sum adds lv entries from the current level up to min(level + 5, user
        // max_level), excluding that bound. At level 10 with max_level 60 it adds lv[9] through
        // lv[13]; with max_level 12 it adds only lv[9] and lv[10].
        for (int i = mData.hero.hero_level + 5 > GlobalModel.GetUser().max_level ? GlobalModel.GetUser().max_level : mData.hero.hero_level + 5, tempLevel = mData.hero.hero_level; tempLevel < i; tempLevel++)
        {
            fiveStrengthenNeedSilver += xmlHeroLevelUp.lv[tempLevel - 1];
        }
        mLblSilverCostMore.text = fiveStrengthenNeedSilver.ToString();
        // A snapshot is taken on every commit, so the next strengthen can be compared against it.
        SaveChangeAttribute();
    }

    private void SaveChangeAttribute()
    {
        mSaveAttribute = HeroHelper.CalculateAttribute(mData.hero);
    }

    private void ShowChangeAttribute()
    {
        if (mSaveAttribute == null)
        {
            return;
        }
        AttributeValue current = HeroHelper.CalculateAttribute(mData.hero);
        AttributeValue attribute = new AttributeValue();
        // Each stat gain is clamped at zero: damage going from 120 to 150 shows 30, and a drop
        // shows 0.
        attribute.damage = Mathf.Max(0, current.damage - mSaveAttribute.damage);
        attribute.hp = Mathf.Max(0, current.hp - mSaveAttribute.hp);
        attribute.phyDefend = Mathf.Max(0, current.phyDefend - mSaveAttribute.phyDefend);
        attribute.magDefend = Mathf.Max(0, current.magDefend - mSaveAttribute.magDefend);

        LabelPopup.Show(attribute, null);

        // Cleared so that a repeated notification without a new commit shows no popup.
        mSaveAttribute = null;
    }

    /// <summary>
    /// Before Start the entry is only stored; Start commits it if it is not null.
    /// </summary>
    public FormationItemValue Data
    {
        get { return mData; }
        set
        {
            mData = value;
            if (mIsInit)
            {
                CommitData();
            }
        }
    }
}
