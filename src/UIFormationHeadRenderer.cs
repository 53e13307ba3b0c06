/*
 * Draws one hero head in a formation list from a FormationItemValue. CommitData first hides every
 * overlay and then turns back on only what the slot's state needs. The states are locked with
 * digit sprites for the unlock level, empty with an add marker, partner, or hero with quality
 * frame, icon and red dot. A selected slot is drawn slightly smaller and highlighted. Start must
 * find the level label and red-dot sprite before CommitData uses them, and clicks report the data
 * as "ClickHead".
 */
using UnityEngine;

public class UIFormationHeadRenderer : UIItemRenderer
{
    public UISprite highlight;
    public UISprite icon;
    public UISprite border;
    public UISprite iconBg;
    public UILabel lockerLabel;
    public GameObject locker;
    public GameObject addition;
    public GameObject partner;
    public UISprite[] lvs;
    public UIGrid lvGrid;
    public UISprite open;
    private UILabel mLblLevel;
    private UISprite mSprRedDot;

    void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("ClickHead", mData);
        }
    }

    protected override void Start()
    {
        // Both children are looked up before base.Start, and CommitData dereferences them with no
        // null check.
        mLblLevel = UnityHelper.GetLabel(transform, "Level");
        mSprRedDot = UnityHelper.GetSprite(transform, "RedDot");
        base.Start();
    }

    protected override void CommitData()
    {
        FormationItemValue value = (FormationItemValue)mData;

        if (value != null)
        {
            // Every overlay is switched off first, so a recycled renderer shows nothing left from
            // its previous data. The branches below only switch on what the new state needs.
            locker.SetActive(false);
            addition.SetActive(false);
            partner.SetActive(false);
            icon.gameObject.SetActive(false);
            mSprRedDot.gameObject.SetActive(false);
            highlight.gameObject.SetActive(value.isSelected);
            mLblLevel.gameObject.SetActive(!value.isEmpty);
            // The level text needs both a non-empty slot and a hero. An empty slot, or one without
            // a hero, gets a blank label.
            mLblLevel.text = !value.isEmpty && null != value.hero ? value.hero.hero_level.ToString() : "";

            if (value.isSelected)
            {
                // A selected slot is shrunk by about ten pixels per part: the border goes from
                // 98x96 to 88x86, the icon from 85 to 76 and the background from 100 to 90.
                border.height = 86;
                border.width = 88;
                icon.height = 76;
                icon.width = 76;
                iconBg.height = 90;
                iconBg.width = 90;
            }
            else
            {
                border.height = 96;
                border.width = 98;
                icon.height = 85;
                icon.width = 85;
                iconBg.height = 100;
                iconBg.width = 100;
            }

            // Both shared atlases are fetched for every commit. The border always uses the
            // Controls atlas, and the hero icon uses HeadIcon.
            GameObject headIconAtalsObj = AssetManager.LoadAtCommon("HeadIcon");
            GameObject controlsAtalsObj = AssetManager.LoadAtCommon("Controls");

            UIAtlas iconAtals = headIconAtalsObj.GetComponent<UIAtlas>();
            UIAtlas controlsAtals = controlsAtalsObj.GetComponent<UIAtlas>();
            border.atlas = controlsAtals;
            if (value.isLock)
            {
                locker.SetActive(true);
                // Each digit of the lock level becomes one sprite. For example, lockLevel 120
                // turns on lvs[0..2] with sprites "1", "2" and "0".
                char[] chars = value.lockLevel.ToString().ToCharArray();
                for (int i = 0; i < chars.Length; i++)
                {
                    lvs[i].gameObject.SetActive(true);
                    lvs[i].spriteName = chars[i].ToString();
                }
                for (int i = chars.Length; i < lvs.Length; i++)
                {
                    lvs[i].gameObject.SetActive(false);
                }
                open.gameObject.SetActive(true);
                // Locked, empty and partner slots all use the plain frame 1. Only a hero slot
                // picks its frame by quality.
                border.spriteName = "hero_frame_1";
                lvGrid.repositionNow = true;
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    lvs[i].gameObject.SetActive(false);
                }
                open.gameObject.SetActive(false);
                // The grid is repositioned here too, so hiding the digits also lays them out
                // again.
                lvGrid.repositionNow = true;

                if (value.isEmpty)
                {
                    addition.SetActive(true);
                    icon.gameObject.SetActive(false);
                    iconBg.gameObject.SetActive(false);
                    border.spriteName = "hero_frame_1";
                }
                else
                {
                    if (value.isPartner)
                    {
                        partner.SetActive(true);
                        border.spriteName = "hero_frame_1";
                    }
                    else
                    {
                        XmlHero hero = XmlModel.Get<XmlHero>(value.hero.hero_id);
                        // Hero quality selects both sprites. For example, quality 4 gives border
                        // "hero_frame_4" and background "frame_color_4".
                        border.spriteName = "hero_frame_" + hero.quality;

                        iconBg.atlas = controlsAtals;
                        iconBg.spriteName = "frame_color_" + hero.quality;
                        iconBg.gameObject.SetActive(true);

                        icon.atlas = iconAtals;
                        // With VIP display off and a positive TextureType, a variant icon is
                        // chosen. For example, TextureType 2 turns head_icon "h01" into "h01_2".
                        // Otherwise the base icon name is used.
                        if (!Config.IsShowVip && Config.TextureType > 0)
                        {
                            icon.spriteName = hero.head_icon + "_" + Config.TextureType;
                        }
                        else
                        {
                            icon.spriteName = hero.head_icon;
                        }
                        icon.gameObject.SetActive(true);

                        // The red dot shows if any of the four reminder flags is set.
                        mSprRedDot.gameObject.SetActive(value.isEquipRedDot || value.isLevelUpRedDot || value.isReliveRedDot || value.isFriendShipRedDot);
                    }
                }
            }
        }
    }
}
