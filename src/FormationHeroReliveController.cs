/*
 * Drives the hero advancement (relive) panel for one lineup entry. It shows the hero image and
 * awaken effect, the attributes at the current and next relive level, the skill unlocked at the
 * next level and the costs, and then sends the advance request. Start looks up the models and
 * widgets, subscribes to the hero model's ReliveSucceed event and sets mIsInit. The Data setter
 * only calls CommitData after that, and Start commits any data that was assigned earlier.
 * CommitData runs InitAttribute and then InitMaterial, which leaves in mTips the message that
 * OnClickRelive checks before it calls DoRelive.
 */
using UnityEngine;
using System;

/// <summary>
/// 英雄進階
/// </summary>
public class FormationHeroReliveController : UIAutoCommitBehaviour
{
    private GameObject mGoCeneter;
    private GameObject mGoBottom;

    private UITexture mBody;//英雄圖片

    private UISprite mAwakeSkillEffect;
    private UISpriteAnimation mAwakeSkillEffectAni;

    private UIHeroReliveAttributeItemRenderer[] mNewAttributeItems;
    private UIHeroReliveMaterialItemRenderer[] mMaterials;
    private UIGrid mGridMaterial;

    private UILabel mLblSilverCost;//銀錢需求

    private UILabel mLblUnlockSkill;
    private UILabel mLblUnlockSkillInfo;

    private UILabel mLblLevelNeed;//需求等級
    /// <summary>
    /// Lineup entry being shown. Every refresh reads its hero, and that hero is replaced when an
    /// advance succeeds for the same htid.
    /// </summary>
    private FormationItemValue mData;

    private GlobalModel mGlobalModel;
    private HeroModel mHeroModel;
    private FormationModel mFormationModel;

    /// <summary>
    /// Set at the end of Start. Until then the Data setter only stores the value, because
    /// CommitData needs the widgets that Start looks up.
    /// </summary>
    private bool mIsInit = false;

    /// <summary>
    /// Silver cost of the next advance. InitMaterial writes it from the cost entry of type 9, and
    /// OnClickRelive checks it against the user's silver again.
    /// </summary>
    private int mNeedSilver = 0;//需要的銀幣
    /// <summary>
    /// Required count of the direct item with ID 12071. InitMaterial writes it only when that item
    /// appears in the cost list; otherwise it keeps its previous value.
    /// </summary>
    private int mNeedMaterial = 0;

    private TypeEventHandler mHandler;

    //通知資訊
    private string mTips = string.Empty;
    /// <summary>
    /// OnClickRelive compares mTips against these exact strings to choose its reaction, so they
    /// must stay identical to what InitMaterial assigns.
    /// </summary>
    private string mSilverTips = "銀幣不足";
    private string mMaterialTips = "材料不足";

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mHeroModel = ModelManager.GetModel<HeroModel>();
        mFormationModel = ModelManager.GetModel<FormationModel>();

        // Removed again in OnDestroy, so the model stops calling back into a destroyed panel.
        mHeroModel.AddObserver("ReliveSucceed", OnReliveSucceed);

        mGoCeneter = UnityHelper.GetObject(transform, "Center");
        mGoBottom = UnityHelper.GetObject(transform, "Bottom");

        mBody = UnityHelper.Get<UITexture>(mGoCeneter, "Body");

        mAwakeSkillEffect = UnityHelper.GetSprite(mGoCeneter, "AwakeSkill/AwakeSkillEffect");
        mAwakeSkillEffectAni = UnityHelper.Get<UISpriteAnimation>(mGoCeneter, "AwakeSkill/AwakeSkillEffect");

        // On wider aspect ratios the hero image and effect are scaled to 1.4 minus the aspect. For
        // example, an aspect of 0.75 gives a scale of 0.65 on every axis.
        if (Config.Aspect > 0.56338f)
        {
            mBody.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
            mAwakeSkillEffect.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
            mAwakeSkillEffectAni.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
        }

        mGridMaterial = UnityHelper.Get<UIGrid>(mGoBottom, "ScrollView/Grid");

        mLblSilverCost = UnityHelper.GetLabel(mGoBottom, "Relive/Price");

        mLblLevelNeed = UnityHelper.GetLabel(mGoBottom, "Relive/Need");

        mLblUnlockSkill = UnityHelper.GetLabel(mGoCeneter, "UnlockSkill");
        mLblUnlockSkillInfo = UnityHelper.GetLabel(mLblUnlockSkill, "Label");

        // The renderers are collected once from the prefab's children. InitAttribute writes the
        // first four attribute items, and InitMaterial reuses the fixed pool of material slots.
        mNewAttributeItems = UnityHelper.GetObject(mGoBottom, "NewAttribute/Grid").GetComponentsInChildren<UIHeroReliveAttributeItemRenderer>();
        mMaterials = mGridMaterial.GetComponentsInChildren<UIHeroReliveMaterialItemRenderer>();

        EventDelegate.Add(UnityHelper.GetButton(mGoBottom, "Relive").onClick, OnClickRelive);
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
        // Forwards the tap to the owner's handler with the current entry. Without data or a
        // handler nothing happens.
        if (mData != null && mHandler != null)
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
            mHeroModel.RemoveObserver("ReliveSucceed", OnReliveSucceed);
        }
    }

    /// <summary>
    /// The success alert always shows. The panel refreshes only when the returned hero has the
    /// shown htid, so costs and attributes move on to the next level.
    /// </summary>
    private void OnReliveSucceed(object data)
    {
        LabelAlert.Show("進階成功", null);
        HeroValue hero = data as HeroValue;
        if (mData.hero.htid == hero.htid)
        {
            mData.hero = hero;
            CommitData();
        }
    }

    protected override void CommitData()
    {
        // Without data it shows the placeholder texture and returns, leaving the attribute and
        // material panels as they were.
        FormationItemValue d = mData;
        if (d == null)
        {
            string path = AssetURI.GetHeroPath("testselect");
            mBody.mainTexture = AssetManager.Load<Texture>(path);
            return;
        }
        XmlHero xmlHero = XmlModel.Get<XmlHero>(d.hero.hero_id);
        mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
        mBody.gameObject.SetActive(true);
        mAwakeSkillEffect.gameObject.SetActive(false);
        // awaken_eff holds threshold,effectName entries separated by '|'. Every entry whose
        // threshold is at most awaken_lv loads its atlas, so the last satisfied entry wins: with
        // 1,A|3,B and awaken_lv 3 the atlas for B is left showing. If no entry matches, the sprite
        // stays hidden.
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
        InitAttribute();
        InitMaterial();
        base.CommitData();
    }

    private void OnClickRelive()
    {
        // An empty mTips means InitMaterial found every requirement met. A silver tip opens the
        // silver alert only if silver is still short; otherwise the tip text is shown. A material
        // tip opens the drop popup only when the count of item 12071 is below mNeedMaterial, and
        // otherwise does nothing. Any other tip is shown as text.
        if (mTips != string.Empty)
        {
            if (mTips == mSilverTips && mNeedSilver > GlobalModel.GetUser().silver)//判斷是否寺銀幣不足
            {
                ItemAlert.Show(ItemAlert.SILVER, 0);
            }
            else if (mTips == mMaterialTips)//判斷是不是就差小晶球
            {
                DirectValue direct = mGlobalModel.GetDirectByID(12071);
                int num = direct == null ? 0 : direct.num;
                if (num < mNeedMaterial)//糖果數量已低於所需得糖果數量
                {
                    DropForwardPopup.Show(DropForwardPopup.UPBALL);
                }
            }
            else//以上皆不是
            {
                LabelAlert.Show(mTips, null);
            }

            return;
        }
        // The panel does not refresh here; it refreshes through the ReliveSucceed notification.
        mHeroModel.DoRelive(mData.hero.htid);
    }

    /// <summary>
    /// 初始化属性面板0
    /// </summary>
    private void InitAttribute()
    {
        // Next relive level, clamped to Config.Relive. With relive_level 2 and a cap of 10 this is
        // 3; at the cap it stays 10, so the panel repeats the top level.
        int level = Math.Min(mData.hero.relive_level + 1, Config.Relive);//未强化到最高级
        AttributeValue nowAttribute = HeroHelper.CalculateAwakeAttribute(mData.hero, mData.hero.relive_level);
        AttributeValue newAttribute = HeroHelper.CalculateAwakeAttribute(mData.hero, level);
        // Each of the four items gets the current values as OldAttribute and the next-level values
        // as Data.
        for (int i = 0; i < 4; i++)
        {
            mNewAttributeItems[i].OldAttribute = nowAttribute;
            mNewAttributeItems[i].Data = newAttribute;
        }
        XmlHero xmlHero = XmlModel.Get<XmlHero>(mData.hero.hero_id);
        // When a skill unlocks at this level, GetUnlockAwakeSkill also fills the skill info label
        // as a side effect.
        mLblUnlockSkill.text = GetUnlockAwakeSkill(xmlHero.awakeskill_id_group, level); ;
    }

    private void InitMaterial()
    {
        XmlHero hero = XmlModel.Get<XmlHero>(mData.hero.hero_id);
        XmlAwakeLevelUp awakeConsume = XmlModel.Get<XmlAwakeLevelUp>(hero.awake_consume);
        int level = Math.Min(mData.hero.relive_level + 1, Config.Relive);//未强化到最高级
        // The spend and level_limit arrays are indexed by target level minus one, using the same
        // clamped level as InitAttribute.
        string spend_resouce_lv = awakeConsume.spend_resouce_lv[level - 1];
        string spend_oneself_lv = awakeConsume.spend_oneself_lv[level - 1];
        int require_awake_lv = awakeConsume.level_limit_lv[level - 1];
        // spend_resouce_lv holds type,bid,count entries separated by '|'. Entries with fewer than
        // three parts are skipped.
        string[] cost = spend_resouce_lv.Split(new char[] { '|' });

        // All slots are hidden first, so slots from a previous hero do not stay visible.
        for (int i = 0; i < mMaterials.Length; i++)
        {
            mMaterials[i].gameObject.SetActive(false);
        }

        // mTips is rebuilt on each call. Later checks overwrite earlier ones, so the last failing
        // requirement decides the message.
        mTips = string.Empty;
        // k shifts slot indexes back for entries that take no slot. A silver entry decrements it,
        // so for 9,0,500|3,101,2 the treasure at i = 1 lands in slot 0. Empty or short entries
        // leave k unchanged, so their slot index stays unused and hidden.
        int k = 0;
        for (int i = 0; i < cost.Length; i++)
        {
            if (cost[i] != string.Empty)
            {
                string[] costID = cost[i].Split(new char[] { ',' });
                if (costID.Length < 3) continue;

                int bid = int.Parse(costID[1]);//需材料的bid (道具或英雄或銀幣...)
                int count = int.Parse(costID[2]);//需材料的數量
                long hasCount = 0;

                if (costID[0] == "9")//銀幣條件
                {
                    hasCount = GlobalModel.GetUser().silver;

                    // Silver is shown on the price label rather than in a material slot.
                    mLblSilverCost.text = string.Empty + StringHelper.FormatNumber(count);
                    mNeedSilver = count;
                    if (hasCount < count)
                    {
                        mTips = mSilverTips;
                    }
                    k--;
                }
                else if (costID[0] == "3")//道具條件
                {
                    XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>(bid);
                    // The owned count is the number of backup treasures with this bid.
                    hasCount = mGlobalModel.GetBackupTreasuresByID(bid, 0).Count;
                    ResourceNumValue resourceValue = new ResourceNumValue();
                    ResourceValue tempValue = new ResourceValue();
                    tempValue.bid = 3;
                    tempValue.ctype = "treasure";
                    tempValue.id = treasure.id;
                    tempValue.num = count;
                    resourceValue.info = tempValue;
                    resourceValue.num = (int)hasCount;
                    mMaterials[i + k].Data = resourceValue;
                    mMaterials[i + k].gameObject.SetActive(true);

                    if (hasCount < count)
                    {
                        mTips = mMaterialTips;
                    }
                }
                else if (costID[0] == "6")//直行道具條件
                {
                    DirectValue direct = mGlobalModel.GetDirectByID(bid);
                    XmlItemDirect directValue = XmlModel.Get<XmlItemDirect>(bid);
                    if (direct != null)
                    {
                        hasCount = direct.num;
                    }
                    ResourceNumValue resourceValue = new ResourceNumValue();
                    ResourceValue tempValue = new ResourceValue();
                    tempValue.bid = 6;
                    tempValue.ctype = "item_consume";
                    tempValue.id = directValue.id;
                    tempValue.num = count;
                    resourceValue.info = tempValue;
                    resourceValue.num = (int)hasCount;
                    mMaterials[i + k].Data = resourceValue;
                    mMaterials[i + k].gameObject.SetActive(true);

                    // Records the need for item 12071 so OnClickRelive can decide whether to open
                    // the drop popup.
                    if (tempValue.id == 12071)
                    {
                        mNeedMaterial = tempValue.num;
                    }

                    if (hasCount < count)
                    {
                        mTips = mMaterialTips;
                    }
                }
            }
        }

        // spend_oneself_lv is kind,count. Kind 1 asks for copies of this hero, counted by
        // GetHeroesCountByID with its hero_id and htid, and always uses the last material slot.
        string[] heroCost = spend_oneself_lv.Split(new char[] { ',' });
        if (heroCost.Length > 1)
        {
            if (heroCost[0] == "1")
            {
                int count = mGlobalModel.GetHeroesCountByID(mData.hero.hero_id, mData.hero.htid);
                int needCount = int.Parse(heroCost[1]);
                ResourceNumValue resourceValue = new ResourceNumValue();
                ResourceValue tempValue = new ResourceValue();
                tempValue.bid = 7;
                tempValue.ctype = "hero";
                tempValue.id = mData.hero.hero_id;
                tempValue.num = needCount;
                resourceValue.info = tempValue;
                resourceValue.num = count;
                mMaterials[mMaterials.Length - 1].gameObject.SetActive(true);
                mMaterials[mMaterials.Length - 1].Data = resourceValue;
                if (count < int.Parse(heroCost[1]))
                {
                    mTips = "沒有足夠的英雄數量";
                }
            }
        }

        // These checks run last, so their messages take priority over cost shortages. The
        // max-level message also replaces the level requirement.
        if (mData.hero.hero_level < require_awake_lv)
        {
            mTips = require_awake_lv + "級才能繼續進階";
        }

        if (mData.hero.relive_level >= Config.Relive)
        {
            mTips = "此英雄已進階至最高等級";
        }

        // Lays out the grid again after slots were shown or hidden.
        mGridMaterial.Reposition();
        mLblLevelNeed.text = ColorConfig.YellowString + "需要: [-]" + require_awake_lv;
    }

    /// <summary>
    /// 获得英雄在指定进阶等级解锁的天赋技能
    /// </summary>
    /// <param name="awakeSkill"></param>
    /// <param name="reliveLevel"></param>
    private string GetUnlockAwakeSkill(string awakeSkill, int reliveLevel)
    {
        // awakeSkill holds level,skillId entries separated by '|'. The first entry whose level
        // equals reliveLevel supplies the name and the info text. If no entry matches, or the
        // skill record is missing, the default name is used and the info label keeps its previous
        // text.
        string[] skills = awakeSkill.Split(new char[] { '|' });
        string unlockSkillName = "無";
        for (int i = 0; i < skills.Length; i++)
        {
            if (skills[i] != string.Empty)
            {
                string[] skill = skills[i].Split(new char[] { ',' });
                if (skill.Length >= 2)
                {
                    int unlockAwakeLevel = int.Parse(skill[0]);
                    int awakeSkillID = int.Parse(skill[1]);
                    if (unlockAwakeLevel == reliveLevel)
                    {
                        XmlAwakeSkill xmlAwakeSkill = XmlModel.Get<XmlAwakeSkill>(awakeSkillID);
                        if (xmlAwakeSkill != null)
                        {
                            unlockSkillName = xmlAwakeSkill.name;
                            mLblUnlockSkillInfo.text = xmlAwakeSkill.info;
                        }
                        break;
                    }
                }
            }
        }

        return "天賦解鎖: " + unlockSkillName;
    }

    /// <summary>
    /// Assigning data before Start only stores it; Start then commits it.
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
