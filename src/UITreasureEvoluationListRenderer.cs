/*
 * Draws one treasure row in the evolution choice list and reports when the player picks it.
 * CommitData reads the TreasureValue and its XML entry to fill icon, frame, name colour, level,
 * quality, attributes and type badge, and shows the name of the hero wearing it. The evolve button
 * raises CHOOSE_TREASURE_EVOLUATION with the row's data to the list owner, and tapping the icon
 * opens the treasure detail popup.
 */
using System;
using UnityEngine;

/// <summary>
/// 选择进化列表渲染组件
/// </summary>
public class UITreasureEvoluationListRenderer : UIItemRenderer
{
    UISprite mColor;
    UISprite mBorder;
    UISprite mIcon;
    GameObject mNew;
    UILabel mName;
    UISprite mType;
    UILabel mLevel;
    UILabel mBaseAttribute;
    UILabel mRefineAttribute;
    UILabel mQuality;
    UISprite mQualification;
    UILabel mSetupTips;
    UIButton mButtonEvoluation;

    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mNew = UnityHelper.GetObject(transform, "Item/New");
        mName = UnityHelper.GetLabel(transform, "Name");
        mType = UnityHelper.GetSprite(transform, "Type");
        mLevel = UnityHelper.GetLabel(transform, "Level/Label");
        mBaseAttribute = UnityHelper.GetLabel(transform, "Attribute/Base");
        mRefineAttribute = UnityHelper.GetLabel(transform, "Attribute/Refine");
        mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
        mQualification = UnityHelper.GetSprite(transform, "Qualification/Sprite");
        mSetupTips = UnityHelper.GetLabel(transform, "SetupTips");
        mButtonEvoluation = UnityHelper.GetButton(transform, "ButtonEvoluation");
        UILabel label = UnityHelper.GetLabel(mButtonEvoluation, "Label");
        label.text = "進化";
        EventDelegate.Add(mButtonEvoluation.onClick, OnEvoluation);

        // Tapping the icon opens the detail popup instead of selecting the row; only the evolve
        // button reports a choice.
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickTreasure;
        base.Start();
    }

    void OnEvoluation()
    {
        if (eventHandler != null)
        {
            eventHandler(TreasureEvoluationEventType.CHOOSE_TREASURE_EVOLUATION, mData);
        }
    }

    void OnClickTreasure(GameObject go)
    {
        TreasurePopup.Show(mData as TreasureValue, "Confirm");
    }

    protected override void CommitData()
    {
        TreasureValue value = (TreasureValue)mData;
        if (value != null)
        {
            XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
            mIcon.spriteName = xml.head_icon;
            // Frame sprites follow the quality value; quality 5 gives "frame_color_5" and
            // "item_frame_5".
            mColor.spriteName = "frame_color_" + xml.quality;
            mBorder.spriteName = "item_frame_" + xml.quality;
            mNew.SetActive(value.isNew);
            mName.color = ColorConfig.GetColor(xml.quality);
            mName.text = xml.name;
            mQuality.text = xml.quality.ToString();
            mLevel.text = value.level.ToString();
            mBaseAttribute.text = TreasureHelper.GetBaseAttributeString(value);
            mQualification.spriteName = "qualification_" + xml.qualifications;
            // Resizes the qualification sprite to match its sprite's pixel size, since each
            // qualification image may differ in size.
            mQualification.MakePixelPerfect();
            // Refine level 0 leaves the refine line blank; 3 shows "精煉等級 +3".
            if (value.refine == 0)
            {
                mRefineAttribute.text = string.Empty;
            }
            else
            {
                mRefineAttribute.text = "精煉等級 +" + value.refine;
            }

            int treasuerType = xml.minor_type;
            // Minor types above 7 are shifted down by 3 to pick the badge sprite: 8 becomes 5, and
            // 10 becomes 7, which, like type 7 itself, hides the badge.
            if (treasuerType > 7)
            {
                treasuerType -= 3;
            }

            mType.gameObject.SetActive(treasuerType != 7);
            mType.spriteName = "equiptype_" + treasuerType;

            // A positive hpos marks a treasure worn by a hero, looked up by that position to show
            // "@" plus the hero's name.
            if (value.hpos > 0)
            {
                GlobalModel mGlobalModel = ModelManager.GetModel<GlobalModel>();
                HeroValue hero = mGlobalModel.GetHeroByHPos(value.hpos);
                if (hero != null)
                {
                    mSetupTips.text = "@" + hero.hero_name;
                }
                mSetupTips.gameObject.SetActive(true);
            }
            else
            {
                mSetupTips.gameObject.SetActive(false);
            }
        }
    }
}
