/*
 * Renders one selectable row in the equipment-selling list from a CopyEquipValue and its
 * XmlItemArm entry. The check toggle stores its state back in the data's priceValue, which
 * CommitData reads to restore the toggle. It also sends a SellItemValue with Click_check that
 * describes the item and its price. Stats are split over two labels through mDttributeIndex, but
 * here the left column may hold three or more lines and the bonus fields def_reduce and attack_add
 * can also appear.
 */
using UnityEngine;

/// <summary>
/// 装备出售项
/// </summary>
public class UIEquipSellItemRenderer : UIItemRenderer
{
    private UISprite mColor;//颜色
    private UISprite mBorder;//边框
    private UISprite mIcon;//图标
    private UILabel mName;//名称
    private UILabel mLevel;//等级
    private UILabel mLAttribute;//左部属性
    private UILabel mRAttribute;//右部属性
    private UILabel mQuality;//真值
    private UISprite mQualification;//品质
    private UILabel mSetupTips;//装备Tips
    protected UIToggle mCheckToggle;//是否选择
    protected UILabel mCheckLabel;
    private UISprite mType;//类型
    private GameObject mEffect;//动画
    /// <summary>
    /// Set by GetLeftAttributeString and read by GetRightAttributeString. A value of 3 to 6 marks
    /// where the left column stopped, and smaller values mean it listed everything.
    /// </summary>
    private int mDttributeIndex;//属性排序

    protected override void Start()
    {
        Initialize();
        base.Start();
        
    }
    #region 继承方法

    protected virtual void Initialize()
    {
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mEffect = UnityHelper.GetObject(transform, "Item/Effect");
        mName = UnityHelper.Get<UILabel>(transform, "Name");
        mLevel = UnityHelper.Get<UILabel>(transform, "Level/Label");
        mLAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/LLabel");
        mRAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/RLabel");
        mQuality = UnityHelper.Get<UILabel>(transform, "Quality/Label");
        mQualification = UnityHelper.Get<UISprite>(transform, "Qualification/Sprite");
        mSetupTips = UnityHelper.Get<UILabel>(transform, "SetupTips");
        mCheckToggle = UnityHelper.Get<UIToggle>(transform, "CheckToggle");
        mCheckLabel = mCheckToggle.GetComponentInChildren<UILabel>();
        mType = UnityHelper.GetSprite(transform, "Type");
        // Fires on every change of the toggle state.
        EventDelegate.Add(mCheckToggle.onChange, () => OnCheckChange());

    }

    void OnCheckChange()
    {
        CopyEquipValue newVale = mData as CopyEquipValue;
        SellItemValue value = new SellItemValue();
        newVale.priceValue = mCheckToggle.value;
        value.value = mCheckToggle.value;
        value.itid = newVale.etid;
        value.num = newVale.num;

        value.sellPrice = XmlModel.Get<XmlItemArm>(newVale.item_id).sell_num + newVale.sellPrice;
        value.sellType = XmlModel.Get<XmlItemArm>(newVale.item_id).major_type;
        eventHandler(ClickEventString.Click_check, value);
    }


    protected override void CommitData()
    {
        // Other data types leave the row unchanged.
        if (mData != null && mData is CopyEquipValue)
        {
            CopyEquipValue value = mData as CopyEquipValue;
            XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(value.item_id);
            mEffect.SetActive(false);
            mCheckToggle.value = value.priceValue;
            mIcon.spriteName = xmlItem.head_icon;
            mColor.spriteName = "frame_color_" + xmlItem.quality;
            mBorder.spriteName = "item_frame_" + xmlItem.quality;
            mName.color = ColorConfig.GetColor(xmlItem.quality);
            mName.text = xmlItem.name;
            mQuality.text = "[FFFFFF]" + xmlItem.quality.ToString();
            mLevel.text = value.level.ToString();
            mLAttribute.text = "[FFFFFF]" + GetLeftAttributeString(EquipHelper.CalculateAttribute(value.GetEquipValue()), value.property_add);
            mRAttribute.text = "[FFFFFF]" + GetRightAttributeString(EquipHelper.CalculateAttribute(value.GetEquipValue()), value.property_add);
            mQualification.spriteName = "qualification_" + xmlItem.qualifications;
            mType.spriteName = "equiptype_" + xmlItem.minor_type;
            mCheckLabel.text = (XmlModel.Get<XmlItemArm>(value.item_id).sell_num + value.sellPrice).ToString();
            if (value.hpos > 0)
            {
                GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
                HeroValue hero = globalModel.GetHeroByHPos(value.hpos);
                if (hero != null)
                {
                    mSetupTips.text = "@ " + hero.hero_name;
                }
                mSetupTips.gameObject.SetActive(true);

            }
            else
            {
                mSetupTips.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Lists hp and damage without stopping. It then stops at physical or magic defence, with
    /// marker 3 or 4, once two or more core stats are listed. def_reduce and attack_add are
    /// appended but not counted, and they stop with marker 5 or 6 only when two core stats were
    /// already listed. Values are printed unrounded. Example: hp, damage, phyDefend and magDefend
    /// all positive give three left lines and marker 3.
    /// </summary>
    public string GetLeftAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string attribute = string.Empty;
        mDttributeIndex = 0;
        if (value.hp > 0)
        {
            attribute += "生命: +" + value.hp + "\n";
            mDttributeIndex++;
        }
        if (value.damage > 0)
        {
            attribute += "攻擊: +" + value.damage + "\n";
            mDttributeIndex++;
        }
        if (value.phyDefend > 0)
        {
            attribute += "物防: +" + value.phyDefend + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 3;
                return attribute;
            }
        }
        if (value.magDefend > 0)
        {
            attribute += "法防: +" + value.magDefend + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 4;
                return attribute;
            }
        }
        if (add.def_reduce > 0)
        {
            attribute += "最終免傷: +" + add.def_reduce + "\n";
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 5;
                return attribute;
            }
        }
        if (add.attack_add > 0)
        {
            attribute += "最終傷害: +" + add.attack_add + "\n";
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 6;
                return attribute;
            }
        }
        return attribute;
    }
    public string GetRightAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string attribute = string.Empty;
        // A marker below 3 means the left column already holds every stat.
        if (mDttributeIndex < 3)
        {
            return attribute;
        }
        // Each line appears only if the left column stopped before reaching it.
        if (value.magDefend > 0 && mDttributeIndex < 4)
        {
            attribute += "法防: +" + value.magDefend + "\n";
        }
        if (add.def_reduce > 0 && mDttributeIndex < 5)
        {
            attribute += "最終免傷: +" + add.def_reduce + "\n";
        }
        if (add.attack_add > 0 && mDttributeIndex < 6)
        {
            attribute += "最終傷害: +" + add.attack_add + "\n";
        }
        return attribute;
    }
    #endregion
}
