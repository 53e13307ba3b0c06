/*
 * Renders one row of the forge equipment list: icon, quality frame, name, level, aptitude, type,
 * attribute columns and the hero wearing the item. CommitData looks up the item's XML entry and
 * fills the row. GetLeftAttributeString and GetRightAttributeString split the base attributes
 * across two labels and must run in that order, because they share mDttributeIndex. The Setup
 * button raises "ChooseForgeEquip" with the row's data, and tapping the icon frame opens the
 * equipment detail popup.
 */
using UnityEngine;
using System;

public class UIForgeEquipListItemRenderer : UIItemRenderer
{
    #region 成员变量
    private UISprite mEquipIcon;
    private UISprite mEquipBorder;
    private UISprite mEquipIconBg;
    private UILabel  mLevel;
    private UILabel  mEquipName;
    private UISprite mQualification;
    private UILabel mQuality;
    private UILabel mLineupTips;
    private UILabel mAttributeLeft;
    private UILabel mAttributeRight;
    private UILabel mAttributeExtra;
    private UIButton mChoose;
    private UISprite mType;
    /// <summary>
    /// GetLeftAttributeString writes this. A value of 0 or 1 is the line count when fewer than two
    /// lines were found. A value of 2, 3 or 4 means the left column got two lines and stopped at
    /// attack, physical defence or magic defence.
    /// </summary>
    private int mDttributeIndex;
    #endregion

    /// <summary>
    /// When no handler is attached nothing happens, not even the button sound.
    /// </summary>
    private void OnChooseEquip()
    {
        if (eventHandler != null)
        {
            AudioManager.PlayButtonSound();
            eventHandler("ChooseForgeEquip",mData);
        }
    }

    #region 基础函数
    protected override void Start()
    {
        Initialize();

        base.Start();
    }

    protected virtual void Initialize()
    {
        mEquipIcon       = UnityHelper.GetSprite(transform, "EquipBorder/Icon");
        mEquipBorder     = UnityHelper.GetSprite(transform, "EquipBorder");
        mEquipIconBg     = UnityHelper.GetSprite(transform, "EquipBorder/IconBg");            
        mLevel           = UnityHelper.GetLabel(transform, "Level");
        mEquipName       = UnityHelper.GetLabel(transform, "Name");
        mQualification   = UnityHelper.GetSprite(transform, "Qualification/Label");
        mType            = UnityHelper.GetSprite(transform, "Type/Icon");
        mQuality         = UnityHelper.GetLabel(transform, "Quality/Label");
        mLineupTips      = UnityHelper.GetLabel(transform, "LineupTips");
        mAttributeLeft   = UnityHelper.GetLabel(transform, "AttributeLeft");
        mAttributeRight = UnityHelper.GetLabel(transform, "AttributeRight");
        // This finds the same "AttributeRight" label, so the extra text set later is added below
        // the right column.
        mAttributeExtra = UnityHelper.GetLabel(transform, "AttributeRight");
        mChoose     = UnityHelper.GetButton(transform, "Setup");
        EventDelegate.Add(mChoose.onClick, OnChooseEquip);

        UIEventListener.Get(mEquipBorder.gameObject).onClick = OnClickEquip;
    }



    protected override void CommitData()
    {
        EquipValue value = mData as EquipValue;
        if (value != null)
        {
            XmlItemArm xmlItemArm = XmlModel.Get<XmlItemArm>(value.item_id);
            if (xmlItemArm != null)
            {
                GameObject EquipIconPrefab = AssetManager.LoadAtCommon("EquipIcon");
                GameObject ControlsPrefab  = AssetManager.LoadAtCommon("Controls");
                UIAtlas EquipIconAtlas     = EquipIconPrefab.GetComponent<UIAtlas>();
                UIAtlas ControlsAtlas      = ControlsPrefab.GetComponent<UIAtlas>();
              
                mEquipIcon.atlas = EquipIconAtlas;
                mEquipIcon.spriteName = xmlItemArm.head_icon;

                mEquipBorder.atlas = ControlsAtlas;
                // Frame and background sprites are named by quality, so quality 4 uses
                // "item_frame_4" and "frame_color_4" from the controls atlas.
                mEquipBorder.spriteName = "item_frame_" + xmlItemArm.quality;

                mEquipIconBg.atlas = ControlsAtlas;
                mEquipIconBg.spriteName = "frame_color_" + xmlItemArm.quality;

                mQuality.text = "[4A190A]" + xmlItemArm.quality.ToString();

                mEquipName.color = ColorConfig.GetColor(xmlItemArm.quality);

                mEquipName.text        = xmlItemArm.name;
                mLevel.text            = value.level.ToString();
                mQualification.spriteName      = "qualification_" + xmlItemArm.qualifications;
                mQualification.MakePixelPerfect();
                // Example: if hp, attack and both defences are positive, the left column shows hp
                // and attack (index 2) and the right column shows both defences. If attack is 0,
                // the left column shows hp and physical defence (index 3) and the right column
                // shows magic defence only.
                mAttributeLeft.text = "[4A190A]" + GetLeftAttributeString(
                    EquipHelper.CalculateAttribute(value), value.property_add);
                mAttributeRight.text = "[4A190A]" + GetRightAttributeString(
                    EquipHelper.CalculateAttribute(value), value.property_add);
                 // The right label was reassigned just above, so this += appends to the fresh
                 // right text and does not pile up across commits.
                 mAttributeExtra.text += EquipHelper.GetForgeAttributeString(value);
                 mType.spriteName = "equiptype_" + xmlItemArm.minor_type;

                // A positive hpos means the equipment is in a lineup. The tag is shown even if no
                // hero is found at that position, and then keeps its previous text.
                if (value.hpos > 0)
                {
                    GlobalModel gmodel = ModelManager.GetModel<GlobalModel>();
                    HeroValue hero = gmodel.GetHeroByHPos(value.hpos);
                    if (hero != null)
                    {
                        mLineupTips.text = "@" + hero.hero_name;
                    }
                    mLineupTips.gameObject.SetActive(true);
                }
                else
                {
                    mLineupTips.gameObject.SetActive(false);
                }


            }
        }
    }

    /// <summary>
    /// Walks hp, attack, physical defence and magic defence in that order, taking positive values
    /// until two lines are collected.
    /// </summary>
    public string GetLeftAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string attributeString = string.Empty;
        mDttributeIndex = 0;
        if (value.hp > 0)
        {
            attributeString += "生命: +" + value.hp + "\n";
            mDttributeIndex++;

        }

      
        if (value.damage > 0)
        {
            attributeString += "攻擊: +" + value.damage + "\n";

            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 2;
                return attributeString;
            }
        }

        if (value.phyDefend > 0)
        {
            attributeString += "物防: +" + value.phyDefend + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 3;
                return attributeString;
            }
        }
        if (value.magDefend > 0)
        {
            attributeString += "法防: +" + value.magDefend + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 4;
                return attributeString;

            }
        }
        return attributeString;
    }
    /// <summary>
    /// 得到右边属性
    /// </summary>
    /// <param name="value"></param>
    /// <param name="add"></param>
    /// <returns></returns>
    public string GetRightAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string attributeString = string.Empty;
        // With an index below 1 the right column stays empty. Otherwise physical defence is added
        // while the index is under 3 and magic defence while it is under 4; the left method sets 3
        // and 4 after writing those lines.
        if (mDttributeIndex < 1)
        {
            return attributeString;
        }
        if (value.phyDefend > 0 && mDttributeIndex < 3)
        {
            attributeString += "物防: +" + value.phyDefend + "\n";
        }
        if (value.magDefend > 0 && mDttributeIndex < 4)
        {
            attributeString += "法防: +" + value.magDefend + "\n";
        }
        return attributeString;
    }

    #endregion
    private void OnClickEquip(GameObject go)
    {
        EquipPopup.Show(mData as EquipValue, "Back", null, EquipPopup.Type.Owner);
    }
    
}
