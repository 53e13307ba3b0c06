/*
 * Renders one fashion item row from a CopyEquipDressValue and its XmlDress table entry. Click
 * handlers are added in Start after Initialize, so an override of Initialize does not drop them.
 * The item button reports Show_dress_item, while the dress button opens the Dress module directly.
 * Up to seven base stats are spread over three labels by three builders that share mDttributeIndex
 * and must run in the order One, Two, Three, as CommitData does.
 */
using UnityEngine;
/// <summary>
/// 时装选项
/// </summary>
public class UIFashionItemRenderer : UIItemRenderer
{
    private UISprite mColor;//颜色
    private UISprite mBorder;//边框
    private UISprite mIcon;//图标
    private UILabel mName;//名称
    private UILabel mLevel;//等级
    private UILabel mLAttribute;//左部属性
    private UILabel mCAttribute;//左部属性
    private UILabel mRAttribute;//右部属性
    private UILabel mQuality;//真值
    private UISprite mQualification;//品质
    private UILabel mSetupTips;//装备Tips
    private UIButton mButtonItem;//选项按钮
    protected UIButton mDressBtn;//穿戴按钮
    protected UILabel mDressLabel;//按钮label
    /// <summary>
    /// Running stat count shared by the three attribute builders.
    /// </summary>
    private int mDttributeIndex;//属性排序

    protected override void Start()
    {
        Initialize();
        EventDelegate.Add(mDressBtn.onClick, () => OnDress());
        EventDelegate.Add(mButtonItem.onClick, () => OnShowItem());
        base.Start();
    }
    #region 继承方法

    protected virtual void Initialize()
    {
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mName = UnityHelper.Get<UILabel>(transform, "Name");
        // The level label sits directly at Level here, not under Level/Label.
        mLevel = UnityHelper.Get<UILabel>(transform, "Level");
        mLAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/LLabel");
        mCAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/CLabel");
        mRAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/RLabel");
        mQuality = UnityHelper.Get<UILabel>(transform, "Quality/Label");
        mQualification = UnityHelper.Get<UISprite>(transform, "Qualification/Grade");
        mSetupTips = UnityHelper.Get<UILabel>(transform, "SetupTips");
        mButtonItem = UnityHelper.Get<UIButton>(transform, "Item");
        mDressBtn = UnityHelper.Get<UIButton>(transform, "DressBtn");
        mDressLabel = mDressBtn.GetComponentInChildren<UILabel>();
    }


    protected override void CommitData()
    {
        if (mData != null)
        {
            CopyEquipDressValue value = mData as CopyEquipDressValue;
            XmlModel xmlModel = ModelManager.GetModel<XmlModel>();
            XmlDress xmlItem = xmlModel.GetXmlItem<XmlDress>(value.item_id);
            mIcon.spriteName = xmlItem.head_icon;
            mColor.spriteName = "frame_color_" + xmlItem.quality;
            mBorder.spriteName = "item_frame_" + xmlItem.quality;
            mName.color = ColorConfig.GetColor(xmlItem.quality);
            mName.text = xmlItem.name;
            mQuality.text = xmlItem.quality.ToString();
            mLevel.text = value.level.ToString();
            mLAttribute.text = GetAttributeStringOne(xmlItem);
            mCAttribute.text = GetAttributeStringTwo(xmlItem);
            mRAttribute.text = GetAttributeStringThree(xmlItem);
            mQualification.spriteName = "qualification_" + xmlItem.qualifications;
            if (value.hpos > 0)
            {
                GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
                HeroValue hero = globalModel.GetHeroByHPos(value.hpos);
                if (hero != null)
                {
                    // The text changes only when a hero is found; the label is shown either way.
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
    /// 穿戴时装
    /// </summary>
    /// <returns></returns>
    private void OnDress()
    {
        AudioManager.PlayButtonSound();
        // Opens the dress module without passing this row's data.
        ModuleManager.Show(CtrlNames.Dress);
    }

    private void OnShowItem()
    {
        AudioManager.PlayButtonSound();
        eventHandler(ClickEventString.Show_dress_item, mData);
    }

    /// <summary>
    /// This lists the first three positive stats and counts all of them in mDttributeIndex;
    /// GetAttributeStringTwo and GetAttributeStringThree read that count.
    /// </summary>
    public string GetAttributeStringOne(XmlDress value)
    {
        string attribute = string.Empty;
        mDttributeIndex = 0;
        // Example: with physical, strength, magic, hp and attack positive, the first three are
        // listed and the count ends at 5.
        if (value.base_physical > 0)
        {
            if (mDttributeIndex < 3) attribute += "體力+" + value.base_physical + "\n";
            mDttributeIndex++;
        }
        if (value.base_strength > 0)
        {
            if (mDttributeIndex < 3) attribute += "力量+" + value.base_strength + "\n";
            mDttributeIndex++;
        }
        if (value.base_magic > 0)
        {
            if (mDttributeIndex < 3) attribute += "法力+" + value.base_magic + "\n";
            mDttributeIndex++;
        }
        if (value.base_hp > 0)
        {
            if (mDttributeIndex < 3) attribute += "生命+" + value.base_hp + "\n";
            mDttributeIndex++;
        }
        if (value.base_magic_defend > 0)
        {
            if (mDttributeIndex < 3) attribute += "法防+" + value.base_magic_defend + "\n";
            mDttributeIndex++;
        }
        if (value.base_physical_defend > 0)
        {
            if (mDttributeIndex < 3) attribute += "物防+" + value.base_physical_defend + "\n";
            mDttributeIndex++;
        }
        if (value.base_attack > 0)
        {
            if (mDttributeIndex < 3) attribute += "攻擊力+" + value.base_attack + "\n";
            mDttributeIndex++;
        }
        return attribute;
    }

    /// <summary>
    /// With more than three stats, this lists the fourth to sixth ones; the count ends at the total,
    /// which GetAttributeStringThree then checks against 7.
    /// </summary>
    public string GetAttributeStringTwo(XmlDress value)
    {
        string attribute = string.Empty;
        if (mDttributeIndex < 3)
        {
            return attribute;
        }
        // Restarts the count from the three fields that only the first column can hold, so each
        // later stat's count equals its zero-based rank. Example: physical, hp, magic defence,
        // physical defence and attack positive give a start of 1. Hp and magic defence take ranks
        // 1 and 2 and are skipped, while physical defence and attack take ranks 3 and 4 and are
        // written.
        mDttributeIndex = (value.base_physical > 0 ? 1 : 0) + (value.base_strength > 0 ? 1 : 0) + (value.base_magic > 0 ? 1 : 0);
        if (value.base_hp > 0)
        {
            // Only ranks 3 to 5, the fourth to sixth stats, are written here.
            if (mDttributeIndex >= 3 && mDttributeIndex < 6) attribute += "生命+" + value.base_hp + "\n";
            mDttributeIndex++;
        }
        if (value.base_magic_defend > 0)
        {
            if (mDttributeIndex >= 3 && mDttributeIndex < 6) attribute += "法防+" + value.base_magic_defend + "\n";
            mDttributeIndex++;
        }
        if (value.base_physical_defend > 0)
        {
            if (mDttributeIndex >= 3 && mDttributeIndex < 6) attribute += "物防+" + value.base_physical_defend + "\n";
            mDttributeIndex++;
        }
        if (value.base_attack > 0)
        {
            if (mDttributeIndex >= 3 && mDttributeIndex < 6) attribute += "攻擊力+" + value.base_attack + "\n";
            mDttributeIndex++;
        }
        return attribute;
    }
    /// <summary>
    /// Attack appears here only when the running count has reached 7.
    /// </summary>
    public string GetAttributeStringThree(XmlDress value)
    {
        string attribute = string.Empty;
        if (mDttributeIndex < 7)
        {
            return attribute;
        }
        // A count of 7 needs all seven stats positive, and attack is then the seventh.
        if (value.base_attack > 0)
        {
            attribute += "攻擊力+" + value.base_attack + "\n";
            mDttributeIndex++;
        }
        return attribute;
    }
    #endregion
}
