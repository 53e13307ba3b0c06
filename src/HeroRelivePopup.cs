/*
 * Shows the relive panel for one hero: the current and next relive levels side by side as body
 * renders and attribute parts, plus the silver and material cost of that step from the hero's
 * XmlAwakeLevelUp config. Static Show checks whether the hero can relive, then fills the single
 * shared instance, and Reset refills it. CommitData sets mTips to the reason a relive is blocked,
 * and OnRelive shows that reason instead of calling the handler. Close sends null to the handler
 * before clearing it and the static instance.
 */
using System;
using UnityEngine;

/// <summary>
/// 突破的面板
/// </summary>
public class HeroRelivePopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// The one open panel, reused by Show and Reset and cleared by Close.
    /// </summary>
    private static HeroRelivePopup mInstance = null;

    /// 左卡牌
    private UIHeroBodyRender mSourceCard;

    /// 右卡牌
    private UIHeroBodyRender mTargetCard;

    /// 左属性
    private PartHeroPopup.HeroReliveAttribute mSourceAttribute;

    /// 右属性
    private PartHeroPopup.HeroReliveAttribute mTargetAttribute;

    /// 银币消耗
    private UILabel mSilverCost;

    /// 材料格子
    private UIGrid mMaterialGrid;
    /// <summary>
    /// Empty means the relive may proceed; any text is the blocking reason that OnRelive displays.
    /// </summary>
    private string mTips = string.Empty;

    /// 材料
    private PartHeroPopup.HeroReliveMaterial[] mMaterials;

    /// 交互事件
    private EventHandler Handler;

    /// 英雄数据
    private HeroValue mData;

    protected override void Start()
    {
        InitView();
        InitComponent();

        base.Start();
    }

    public HeroValue Data
    {
        get { return mData; }
        set { mData = value; }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlHero heroCfg = XmlModel.Get<XmlHero>(mData.hero_id);
            XmlAwakeLevelUp awakeCfg = XmlModel.Get<XmlAwakeLevelUp>(heroCfg.awake_consume);

            // 要突破到的目标觉醒等级
            int targetAwakeLevel = Math.Min(mData.relive_level + 1, Config.Relive);

            // 总消耗
            string material = awakeCfg.spend_resouce_lv[targetAwakeLevel - 1];
            string material2 = awakeCfg.spend_oneself_lv[targetAwakeLevel - 1];
            // When change_charter_lv is 1 for that level, the target card shows change_hero_id
            // instead of the same hero.
            int flag = awakeCfg.change_charter_lv[targetAwakeLevel - 1];
            int level_limit = awakeCfg.level_limit_lv[targetAwakeLevel - 1];

            UserValue userValue = GlobalModel.GetUser();
            GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();

            // 数据
            HeroValue targetHero = new HeroValue();
            targetHero.relive_level = targetAwakeLevel;

            if (flag != 1)
            {
                targetHero.hero_id = mData.hero_id;
            }
            else
            {
                targetHero.hero_id = heroCfg.change_hero_id;
            }

            // 英雄第一个图片
            mSourceCard.Data = mData;
            mTargetCard.Data = targetHero;

            string heroName = heroCfg.name;
            // A custom hero_name replaces the config name on both sides.
            if (string.IsNullOrEmpty(mData.hero_name) == false)
            {
                heroName = mData.hero_name;
            }

            // Both attribute sets are computed from the same hero, at the current and the target
            // relive level, and the target side also shows the change between them.
            AttributeValue sourceAttribute = HeroHelper.CalculateAwakeAttribute(mData, mData.relive_level);

            mSourceAttribute.SetHeroName(heroName);
            mSourceAttribute.SetReliveLevel(mData.relive_level);
            mSourceAttribute.SetQualification(heroCfg.qualifications);
            mSourceAttribute.SetAttribute(mData.hero_level, sourceAttribute);

            AttributeValue targetAttribute = HeroHelper.CalculateAwakeAttribute(mData, targetAwakeLevel);

            mTargetAttribute.SetHeroName(heroName);
            mTargetAttribute.SetReliveLevel(targetAwakeLevel);
            mTargetAttribute.SetQualification(heroCfg.qualifications);
            mTargetAttribute.SetAttribute(mData.hero_level, sourceAttribute);
            mTargetAttribute.SetAttributeChange(sourceAttribute, targetAttribute);

            // 材料
            var materials = material.Split('|');

            // All slots are hidden first, so slots filled for a previous hero don't stay visible
            // on a reused instance.
            for (int i = 0; i < mMaterials.Length; ++i)
            {
                mMaterials[i].SetActive(false);
            }
            mTips = string.Empty;
            int offset = 0;
            // Each '|' entry is "type,id,count"; empty entries and entries with fewer than three
            // fields are skipped.
            for (int i = 0; i < materials.Length; ++i)
            {
                if(materials[i] == string.Empty)
                {
                    continue;
                }
                var datas = materials[i].Split(',');
                if (datas.Length < 3)
                {
                    continue;
                }

                var xmldid = int.Parse(datas[1]);
                var number = int.Parse(datas[2]);
                long own = 0;

                // Silver is shown on its own label rather than in a slot, and offset drops by one
                // so the next material takes the slot index this entry would have used. With
                // "9,0,1000|3,501,2", the item at entry 1 fills slot 0.
                if (datas[0] == "9") // 银币
                {
                    own = userValue.silver;
                    mSilverCost.text = "消耗銀幣:     " + number;

                    if(own < number)
                    {
                        mTips = "銀幣不足";
                    }
                    offset--;
                }
                else if (datas[0] == "3") // 道具
                {
                    XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(xmldid);
                    // The owned count is the number of backup treasures with this id.
                    own = globalModel.GetBackupTreasuresByID(xmldid, 0).Count;

                    Color c = own >= number ? ColorConfig.Green : ColorConfig.Red;
                    mMaterials[i + offset].SetIcon(xmlItem.head_icon, xmlItem.quality, xmlItem.major_type);
                    mMaterials[i + offset].SetNumber(own + "/" + number, c);
                    mMaterials[i + offset].SetActive(true);
                    mMaterials[i + offset].SetItem(xmldid, xmlItem.major_type);
                    
                    if (own < number)
                    {
                        mTips = "材料不足";
                    }
                }
                else if (datas[0] == "6")
                {
                    DirectValue model = globalModel.GetDirectByID(xmldid);
                    XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(xmldid);
                    if(model != null)
                    {
                        own = model.num;
                    }
                    Color c = own >= number ? ColorConfig.Green : ColorConfig.Red;
                    mMaterials[i + offset].SetIcon(xml.head_icon, xml.quality, xml.major_type);
                    mMaterials[i + offset].SetNumber(own + "/" + number, c);
                    mMaterials[i + offset].SetActive(true);
                    mMaterials[i + offset].SetItem(xmldid, xml.major_type);

                    if (own < number)
                    {
                        mTips = "材料不足";
                    }
                }
            }

            // A self cost of "1,count" asks for copies of the same hero. Owned copies come from
            // GetHeroesCountByID with the hero id and htid, and are shown in the last material
            // slot.
            var material2s = material2.Split(',');
            if (material2s.Length > 1 && material2s[0] == "1")
            {
                int ownMat2 = globalModel.GetHeroesCountByID(mData.hero_id, mData.htid);
                int matNum2 = int.Parse(material2s[1]);

                Color c = ownMat2 >= matNum2 ? ColorConfig.Green : ColorConfig.Red;
                mMaterials[mMaterials.Length - 1].SetIcon(heroCfg.head_icon, heroCfg.quality, heroCfg.major_type);
                mMaterials[mMaterials.Length - 1].SetNumber(ownMat2 + "/" + matNum2, c);
                mMaterials[mMaterials.Length - 1].SetActive(true);
                mMaterials[mMaterials.Length - 1].SetItem(heroCfg.id, heroCfg.major_type);

                if (ownMat2 < int.Parse(material2s[1]))
                {
                    mTips = "材料不足";
                }
            }

            // Later checks overwrite earlier ones, so the max relive message wins over the level
            // requirement, which wins over any shortage of silver or materials.
            if (mData.hero_level < level_limit)
            {
                mTips = level_limit+"級才能繼續進階";
            }

            if (mData.relive_level >= Config.Relive)
            {
                mTips = "此英雄已進階至最高等級";
            }

            // Repositions the grid so that only the active slots are laid out.
            mMaterialGrid.Reposition();
        }
    }

    private void InitView()
    {
        // Content

        UISprite bgSprite = UnityHelper.GetSprite(transform, "Background");
        bgSprite.height = (int) Config.RealHeight;

        // Scale and offsets grow linearly with screen height from an 852 base. At 852 the scale is
        // 0.8 and the card sits at y 270. At 1136 the scale is about 0.999, the card about y 295,
        // the attributes about y -55 and the silver about y -295.
        float scale = (Config.RealHeight - 852)*0.0007f+0.8f;

        Transform content = transform.Find("Content");
        content.localScale = new Vector3(scale, scale, 0f);

        Transform cardTrans = content.Find("Card");
        float cardPos = (Config.RealHeight - 852)*0.088f+270;
        cardTrans.localPosition = new Vector3(0f, cardPos, 0f);

        cardPos = -(Config.RealHeight-852)*0.0352f-45;
        Transform attributeTrans = content.Find("Attribute");
        attributeTrans.localPosition = new Vector3(0f, cardPos, 0f);

        cardPos = -(Config.RealHeight - 852) * 0.1584f - 250;
        Transform SilverTrans = content.Find("Silver");
        SilverTrans.localPosition = new Vector3(0f, cardPos, 0f);
    }

    private void InitComponent()
    {
        GameObject content = UnityHelper.GetObject(transform, "Content");

        // Attribute

        mSourceAttribute = UnityHelper.Get<PartHeroPopup.HeroReliveAttribute>(content, "Attribute/Source");
        mTargetAttribute = UnityHelper.Get<PartHeroPopup.HeroReliveAttribute>(content, "Attribute/Target");
        mSilverCost = UnityHelper.GetLabel(content, "Silver/Label");

        mMaterialGrid = UnityHelper.Get<UIGrid>(content, "Attribute/Materials/Grid");
        
        // The slots are the HeroReliveMaterial children under the grid, in GetComponentsInChildren
        // order; the last slot is used for the hero-copy cost.
        mMaterials = mMaterialGrid.GetComponentsInChildren<PartHeroPopup.HeroReliveMaterial>();

        // Card

        Transform cardTrans = content.transform.Find("Card");
        mSourceCard = CreateBodyRender(cardTrans.transform, new Vector3(-170, 0, 0));
        mTargetCard = CreateBodyRender(cardTrans.transform, new Vector3(170, 0, 0));

        // Button

        UIButton btnPreview = UnityHelper.GetButton(content, "Attribute/Materials/Preview");
        UIButton btnRelive = UnityHelper.GetButton(transform, "Border/Bottom/Relive");
        UIButton btnBack = UnityHelper.GetButton(transform, "Border/Bottom/Back");

        EventDelegate.Add(btnPreview.onClick, OnClickPreview);
        EventDelegate.Add(btnRelive.onClick, OnRelive);
        EventDelegate.Add(btnBack.onClick, OnBack);
    }

    /// <summary>
    /// Creates a body render at 0.6 scale under the card node; the source card goes at x -170 and
    /// the target card at x 170.
    /// </summary>
    private UIHeroBodyRender CreateBodyRender(Transform parent, Vector3 pos)
    {
        GameObject layout = AssetManager.LoadAtControls("HeroBodyRender");
        GameObject instance = UnityEngine.Object.Instantiate(layout) as GameObject;

        instance.transform.parent = parent;
        instance.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
        instance.transform.localPosition = pos;

        return instance.GetComponent<UIHeroBodyRender>();
    }

    private void OnClickPreview()
    {
        HeroReliveMaterialPopup.Show(mData.hero_id);
    }

    /// <summary>
    /// 点击突破
    /// </summary>
    private void OnRelive()
    {
        AudioManager.PlayButtonSound();

        // Any blocking reason is shown instead of calling the handler. A successful click calls
        // the handler but doesn't close the panel here.
        if (mTips != string.Empty)
        {
            LabelAlert.Show(mTips, null);
            return;
        }

        if (Handler != null)
        {
            Handler(mData);
        }
    }

    private void OnBack()
    {
        AudioManager.PlayButtonSound();

        Close();
    }

    private void Open()
    {
        PopupManager.AddPopup(gameObject, true, false, null);
    }

    private void Close()
    {
        if (Handler != null)
        {
            // The handler receives null on close, while a relive click passes the hero.
            Handler(null);
        }

        Handler = null;
        mData = null;
        mInstance = null;

        PopupManager.RemovePopup(gameObject, true);
    }

    /// <summary>
    /// 突破
    /// </summary>
    public static void Show(HeroValue value, EventHandler handler = null)
    {
        XmlHero heroCfg = XmlModel.Get<XmlHero>(value.hero_id);
        // By precedence, a hero is refused when awake_consume is 0, or when it is not on (is_on
        // not 1) and its config quality is below 4.
        if (heroCfg.awake_consume == 0 || value.is_on != 1 && heroCfg.quality < 4)
        {
            LabelAlert.Show("此英雄不能進階", null);
            return;
        }

        // A hero at the relive cap is refused before any panel is created.
        if(value.relive_level >= Config.Relive)
        {
            LabelAlert.Show("此英雄已進階至最高等級", null);
            return;
        }

        if (mInstance == null)
        {
            GameObject layout = AssetManager.LoadAtControls("HeroRelivePopup");
            GameObject instance = UnityEngine.Object.Instantiate(layout) as GameObject;
            mInstance = instance.GetComponent<HeroRelivePopup>();
            mInstance.Open();
        }

        mInstance.Handler = handler;
        mInstance.Data = value;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// 重置
    /// </summary>
    public static void Reset(HeroValue value)
    {
        // Refreshes an open panel with new hero data, and does nothing when no panel is open.
        if (mInstance != null)
        {
            mInstance.Data = value;
            mInstance.InvalidNow();
        }
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
