/*
 * Draws one formation slot for a genuine item, which can be locked, empty or holding an item.
 * CommitData reads a FormationGenuineItemValue in two passes. The first sets the item sprite, its
 * animation, its name and either the lock-level digits or the level badge. The second then decides
 * whether the add marker replaces the level badge. A click passes the current data to the event
 * handler as "ClickGenuine".
 */
using UnityEngine;

public class UIFormationGenuineItemRenderer : UIItemRenderer
{
    public UISprite locked;
    public UISprite genuine;
    public UISprite genuineBorder;
    public UISprite genuineBg;
    public UISprite[] lvs;
    public UIGrid lvGrid;
    public UISprite open;
    public UISpriteAnimation genuineMC;
    public UISprite lvBg;
    public UILabel lv;
    public GameObject addition;
    public UILabel geunineName;

    void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("ClickGenuine", mData);
        }
    }

    protected override void CommitData()
    {
        // A null mData gives a null value and nothing is redrawn, but data of another type throws
        // InvalidCastException here.
        FormationGenuineItemValue value = (FormationGenuineItemValue)mData;

        if (value != null)
        {
            if (value.genuine != null)
            {
                // The animation is paused while its atlas and name prefix are swapped, then
                // restarted below, so it never plays frames from the previous item's icon.
                genuineMC.Pause();
                addition.SetActive(false);
                XmlZhenqi zhenqi = XmlModel.Get<XmlZhenqi>(value.genuine.item_id);
                string path = AssetURI.GetUIEffectsPath(zhenqi.head_icon);
                UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
                genuine.atlas = atlas;
                // Frame 1 of the effect atlas is shown as the still image, and the animation's
                // frames share the same head_icon prefix.
                genuine.spriteName = zhenqi.head_icon + "_1";
                genuine.MakePixelPerfect();
                genuineMC.namePrefix = zhenqi.head_icon;
                genuineMC.Play();
                // The colour prefix for the quality is closed by the NGUI "[-]" tag, so the colour
                // does not run past the name.
                geunineName.text = ColorConfig.QulityStr[zhenqi.quality] + zhenqi.name + "[-]";
            }
            else
            {
                genuine.spriteName = string.Empty;
                genuine.atlas = null;
                geunineName.text = string.Empty;
            }
            
            locked.gameObject.SetActive(value.isLock);
            genuine.gameObject.SetActive(!value.isLock);
            if (value.isLock)
            {
                // The lock level is shown as one sprite per decimal digit. For example, lockLevel
                // 35 gives chars '3' and '5', so lvs[0] shows sprite "3", lvs[1] shows "5", and
                // any further lvs are hidden.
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
                lvBg.gameObject.SetActive(false);
                geunineName.text = string.Empty;
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    lvs[i].gameObject.SetActive(false);
                }
                open.gameObject.SetActive(false);
                lvBg.gameObject.SetActive(true);

                if (value.genuine != null)
                {
                    lv.text = value.genuine.level.ToString();
                }
                else
                {
                    lv.text = string.Empty;
                }
            }
            // This runs after every branch, so the grid re-lays out whichever digit sprites are
            // now active.
            lvGrid.repositionNow = true;
        }

        if (value == null)
        {
            return;
        }

        // This override runs after the first pass. For an unlocked empty slot it hides the level
        // badge that the unlocked branch just switched on and shows the add marker instead.
        if (value.isEmpty && !value.isLock)
        {
            addition.SetActive(true);
            lvBg.gameObject.SetActive(false);
            geunineName.text = string.Empty;
        }
        else
        {
            addition.SetActive(false);
            if (!value.isLock)
            {
                lvBg.gameObject.SetActive(true);
            }
            else
            {
                geunineName.text = string.Empty;
            }
        }
    }
}
