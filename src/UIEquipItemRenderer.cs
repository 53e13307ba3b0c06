/*
 * Fills one row of an equipment list from a CopyEquipValue. Icon, frames and name colour come from
 * the XmlItemArm table entry for item_id, while level, refine, evolve level and wearer come from
 * the value itself. Initialize finds the child widgets by path and wires the icon, strengthen and
 * refine clicks to eventHandler with ClickEventString codes. Stat text is split over two labels:
 * GetLeftAttributeString writes up to two lines and leaves a stop marker in mDttributeIndex, which
 * GetRightAttributeString then reads, so the left builder must run first. The bottom label shows
 * refinement progress as a percentage of a per-level maximum built from comma-separated limit
 * strings.
 */
using UnityEngine;

//装备装备选项
public class UIEquipItemRenderer : UIItemRenderer
{
    private UISprite mColor;//颜色
    private UISprite mBorder;//边框
    private UISprite mIcon;//图标
    private GameObject mNew;//新
    private UILabel mName;//名称
    private UILabel mLevel;//等级
    private UILabel mLAttribute;//左部属性
    private UILabel mRAttribute;//右部属性
    private UILabel mBAttribute;//底部属性
    private UILabel mQuality;//真值
    private UISprite mQualification;//品质
    private UILabel mQualificationTitle;
    private UILabel mSetupTips;//装备Tips
    private UIButton mButtonStrengthen;//强化按钮
    private UIButton mButtonRefine;//精炼按钮
    private UISprite mType;//类型
    private GameObject mEffect;//动画
    private UISprite mForgeQuality;//品质展示
    private UILabel mLblRefine;//精练等级
    /// <summary>
    /// Shared by the two stat builders. After GetLeftAttributeString it holds 2, 3 or 4 when the
    /// left column stopped after attack, physical defence or magic defence. Otherwise it holds the
    /// number of stats listed, which is then 0 or 1.
    /// </summary>
    private int mDttributeIndex;//属性排序
    protected override void Start()
    {
        // Lookups run before base.Start, so every field is assigned by the time the base class
        // starts.
        Initialize();
        base.Start();
    }
    #region 继承方法

    /// <summary>
    /// Virtual, so a derived renderer can replace these lookups.
    /// </summary>
    protected virtual void Initialize()
    {
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mEffect = UnityHelper.GetObject(transform, "Item/Effect");
        mNew = UnityHelper.GetObject(transform, "Item/New");
        mName = UnityHelper.Get<UILabel>(transform, "Name");
        mLevel = UnityHelper.Get<UILabel>(transform, "Level/Label");
        mLAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/LLabel");
        mRAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/RLabel");
        mBAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/BLabel");
        mQuality = UnityHelper.Get<UILabel>(transform, "Quality/Label");
        mQualification = UnityHelper.Get<UISprite>(transform, "Qualification/Sprite");
        mQualificationTitle = UnityHelper.Get<UILabel>(transform, "Qualification/Title");
        mSetupTips = UnityHelper.Get<UILabel>(transform, "SetupTips");
        mButtonStrengthen = UnityHelper.Get<UIButton>(transform, "ButtonStrengthen");
        mButtonRefine = UnityHelper.Get<UIButton>(transform, "ButtonRefine");
        mType = UnityHelper.GetSprite(transform, "Type");
        mForgeQuality = UnityHelper.GetSprite(transform, "ForgeFlag");
        // The forge flag is fixed at 40x40 here; CommitData only swaps its sprite name afterwards.
        mForgeQuality.width = mForgeQuality.height = 40;
        mLblRefine = UnityHelper.GetLabel(transform, "RefineLevel");
        EventDelegate.Add(mButtonStrengthen.onClick, () => OnStrengthen());
        EventDelegate.Add(mButtonRefine.onClick, () => OnSuccinct());
        // The buttons use NGUI EventDelegate lists, while the icon uses a UIEventListener whose
        // onClick passes the clicked GameObject.
        UIEventListener l = UIEventListener.Get(mIcon.gameObject);
        l.onClick = OnShowItem;
    }

    private void OnShowItem(GameObject go)
    {
        AudioManager.PlayButtonSound();
        // The whole row data is forwarded with Show_equip_item, and nothing is sent when no
        // handler is attached.
        if (eventHandler != null)
        {
            eventHandler(ClickEventString.Show_equip_item, mData);
        }
    }

    /// <summary>
    /// 打开强化窗口
    /// </summary>
    void OnStrengthen()
    {
        AudioManager.PlayButtonSound();
        this.eventHandler(ClickEventString.Open_strengthen_win, mData);
    }

    /// <summary>
    /// 打开精炼窗口
    /// </summary>
    void OnSuccinct()
    {
        AudioManager.PlayButtonSound();
        // The refine window receives the EquipValue from GetEquipValue, not the CopyEquipValue
        // wrapper that strengthen sends, so mData has to be a CopyEquipValue here.
        this.eventHandler(ClickEventString.Open_succinct_win, (mData as CopyEquipValue).GetEquipValue());
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlModel xmlModel = ModelManager.GetModel<XmlModel>();
            // Any other data type leaves every widget as it was.
            if (mData is CopyEquipValue)
            {
                CopyEquipValue value = mData as CopyEquipValue;

                XmlItemArm xmlItem = xmlModel.GetXmlItem<XmlItemArm>(value.item_id);
              
                mEffect.SetActive(false);
                mNew.SetActive(value.isNew);
                mIcon.spriteName = xmlItem.head_icon;
                mColor.spriteName = "frame_color_" + xmlItem.quality;
                mBorder.spriteName = "item_frame_" + xmlItem.quality;
                mName.color = ColorConfig.GetColor(xmlItem.quality);
                mName.text = xmlItem.name;
                mQuality.text = "[FFFFFF]" + xmlItem.quality.ToString();
                mLevel.text = value.level.ToString();
                // Left must be built before right, because it sets mDttributeIndex, which the
                // right builder reads.
                mLAttribute.text = "[FFFFFF]" + GetLeftAttributeString(EquipHelper.CalculateAttribute(value.GetEquipValue()), value.property_add);
                mRAttribute.text = "[FFFFFF]" + GetRightAttributeString(EquipHelper.CalculateAttribute(value.GetEquipValue()), value.property_add);
          
                mBAttribute.text = "[FFFFFF]" + GetBomAttributeString(value.property_add, value.GetEquipValue());
          
                mQualification.spriteName = "qualification_" + xmlItem.qualifications;
                mQualification.MakePixelPerfect();
                mQualificationTitle.text = "[FFFFFF]品";
                mType.spriteName = "equiptype_" + xmlItem.minor_type;
                // The flag is visible only when evolve_lv is above zero; for example, evolve_lv 3
                // selects sprite forge_quality_3.
                mForgeQuality.gameObject.SetActive(value.evolve_lv > 0);
                mForgeQuality.spriteName = "forge_quality_" + value.evolve_lv;
                // A positive hpos is looked up as a hero position. The tip label then appears and
                // both buttons move down: strengthen from y -50 to -62 and refine from -110 to
                // -117.
                if (value.hpos > 0)
                {
                    GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
                    HeroValue hero = globalModel.GetHeroByHPos(value.hpos);
                    if (hero != null)
                    {
                        // The text changes only when a hero is found; the label is shown either
                        // way.
                        mSetupTips.text = "@" + hero.hero_name;
                    }
                    mSetupTips.gameObject.SetActive(true);
                    mButtonStrengthen.transform.localPosition = new Vector3(235.5f, -62, 0);
                    mButtonRefine.transform.localPosition = new Vector3(235.5f, -117, 0);
                }
                else
                {
                    mSetupTips.gameObject.SetActive(false);
                    mButtonStrengthen.transform.localPosition = new Vector3(235.5f, -50, 0);
                    mButtonRefine.transform.localPosition = new Vector3(235.5f, -110, 0);
                }
                // Both buttons are clickable only when hero_id is positive.
                mButtonStrengthen.isEnabled = value.hero_id > 0;
                mButtonRefine.isEnabled = value.hero_id > 0;
                // A refine of 0 or below clears the label, and refine 5 shows +5.
                mLblRefine.text = value.refine > 0 ? ("+" + value.refine) : string.Empty;
            }
        }
    }

    /// <summary>
    /// Writes at most two lines, in the order life, attack, physical defence, magic defence. It
    /// skips non-positive stats and rounds each value to the nearest int; add is not read. Example:
    /// hp 120.4, damage 0, phyDefend 30.6 gives 生命 +120 and 物防 +31 with marker 3.
    /// </summary>
    public string GetLeftAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string attribute = string.Empty;
        mDttributeIndex = 0;
        if (value.hp > 0)
        {
            attribute += "生命: +" + Mathf.RoundToInt(value.hp) + "\n";
            mDttributeIndex++;
        }
        if (value.damage > 0)
        {
            attribute += "攻擊: +" + Mathf.RoundToInt(value.damage) + "\n";
            mDttributeIndex++;
            // Reaching two lines ends the column here; the value stored is a position marker, not
            // a count.
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 2;
                return attribute;
            }
        }
        if (value.phyDefend > 0)
        {
            attribute += "物防: +" + Mathf.RoundToInt(value.phyDefend) + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 3;
                return attribute;
            }
        }
        if (value.magDefend > 0)
        {
            attribute += "法防: +" + Mathf.RoundToInt(value.magDefend) + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 4;
                return attribute;
            }
        }
        return attribute;
    }

    /// <summary>
    /// Shows the defence stats the left column did not reach: physical only if the marker is below
    /// 3, magic only if it is below 4. Example: marker 2 (life and attack on the left) puts both
    /// defences here, while marker 3 puts only magic defence here.
    /// </summary>
    public string GetRightAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string attribute = string.Empty;
        // Marker 0 means the left column found no positive stat.
        if (mDttributeIndex < 1)
        {
            return attribute;
        }
        if (value.phyDefend > 0 && mDttributeIndex<3)
        {
            attribute += "物防: +" + Mathf.RoundToInt( value.phyDefend) +"\n";
        }
        if (value.magDefend > 0 && mDttributeIndex < 4)
        {
            attribute += "法防: +" + Mathf.RoundToInt(value.magDefend) + "\n";
        }
        return attribute;
    }

    /// <summary>
    /// Returns empty when the arm cannot be refined (forge_able 0). Otherwise it sums the six bonus
    /// fields of add and shows them as a percentage of GetMax for the item's level. Example: sum 30
    /// and max 200 give 15, shown as 洗練程度:15%.
    /// </summary>
    public string GetBomAttributeString(AttributeAddValue add, EquipValue item)
    {
         string attribute = string.Empty;
         
         if (XmlModel.Get<XmlItemArm>(item.item_id).forge_able == 0)//不可洗练
         {
             return attribute;
         }
         
         float attributrValue = add.attack_add + add.attack_area + add.def_reduce + add.hp_area + add.mag_def + add.phy_def;

         float index =attributrValue/ GetMax(XmlModel.Get<XmlItemArm>(item.item_id),item.level)*100;

         // Any share between 0 and 1 shows as 1%, and a share just under 100 shows as 99%, so the
         // truncating cast never shows 0% for real progress or 100% before it is reached. A share
         // of zero or less shows nothing.
         if (index > 0 && index < 1)
         {
             index = 1;
         }
         else if (index > 99 && index < 100)
         {
             index = 99;
         }
         else if (index <= 0)
         {
             return attribute;
         }
         attribute = "洗練程度:"+ (int)index + "%";
         return attribute;
    }

    /// <summary>
    /// Parses three comma-separated integers a,b,c and returns b + c * (level / a) using integer
    /// division. Example: "10,50,5" at level 25 gives 50 + 5*2 = 60. Without limit text the stat
    /// contributes 0.
    /// </summary>
    private int ComputingSuccinctCeiling(string ceiling, int level)
    {
        if (ceiling == string.Empty)
        {
            return 0;
        }
        string[] ceilString = ceiling.Split(',');
        return int.Parse(ceilString[1]) + int.Parse(ceilString[2]) * (level / int.Parse(ceilString[0]));
    }

    /// <summary>
    /// 最高洗练
    /// </summary>
    /// <param name="item"></param>
    /// <param name="lv"></param>
    /// <returns></returns>
    private int GetMax(XmlItemArm item, int lv)
    {
        // The maximum is the sum of six stat ceilings at level lv, one for each of the six bonus
        // fields summed in GetBomAttributeString.
        int result = ComputingSuccinctCeiling(item.forge_hp_limit, lv)
                    + ComputingSuccinctCeiling(item.forge_atk_limit, lv)
                    + ComputingSuccinctCeiling(item.forge_magic_defend_limit, lv)
                    + ComputingSuccinctCeiling(item.forge_physical_defend_limit, lv)
                    + ComputingSuccinctCeiling(item.forge_atklast_limit, lv)
                    + ComputingSuccinctCeiling(item.forge_deflast_limit, lv);
        return result;
    }
    #endregion
}
