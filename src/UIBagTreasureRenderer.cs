/*
 * Draws one bag treasure row from its TreasureValue and sends its three taps to the list's
 * handler. Start finds the sprites and labels and hooks the item, strengthen and refine objects to
 * Raise, which plays the button sound and passes its event type with the current data. CommitData
 * looks up the treasure's XML row and fills the icon, quality frame, name colour, name, level and
 * refine.
 */
using UnityEngine;

/// <summary>
/// Treasure row of the bag. Data is a TreasureValue: icon, name, level and refine level. A tap on
/// the item raises CLICK_TREASURE; the strengthen and refine buttons raise "TreasureStrengthen" and
/// "TreasureRefine", each with the treasure.
/// </summary>
public class UIBagTreasureRenderer : UIItemRenderer
{
    private UISprite mIcon;
    private UISprite mColor;
    private UILabel mName;
    private UILabel mLevel;
    private UILabel mRefine;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mName = UnityHelper.GetLabel(transform, "Name");
        mLevel = UnityHelper.GetLabel(transform, "Attribute/Level");
        mRefine = UnityHelper.GetLabel(transform, "Attribute/Refine");
        // The payload is read from mData at tap time, so a row given new data reports the new
        // treasure.
        UIEventListener.Get(UnityHelper.GetObject(transform, "Item")).onClick = delegate(GameObject go) { Raise(BagEventType.CLICK_TREASURE); };
        UIEventListener.Get(UnityHelper.GetObject(transform, "ButtonStrengthen")).onClick = delegate(GameObject go) { Raise("TreasureStrengthen"); };
        UIEventListener.Get(UnityHelper.GetObject(transform, "ButtonRefine")).onClick = delegate(GameObject go) { Raise("TreasureRefine"); };
        base.Start();
    }

    protected override void CommitData()
    {
        TreasureValue value = mData as TreasureValue;
        // Null data or an unknown item_id stops the commit, leaving the previous content shown.
        XmlItemTreasure xml = value != null ? XmlModel.Get<XmlItemTreasure>(value.item_id) : null;
        if (xml == null)
        {
            return;
        }
        mIcon.spriteName = xml.head_icon;
        // For example, quality 3 gives the frame sprite "frame_color_3".
        mColor.spriteName = "frame_color_" + xml.quality;
        mName.color = ColorConfig.GetColor(xml.quality);
        mName.text = xml.name;
        mLevel.text = "等級: " + value.level;
        mRefine.text = "精煉: " + value.refine;
    }

    private void Raise(string type)
    {
        AudioManager.PlayButtonSound();
        // Without a handler, a tap only plays the sound.
        if (eventHandler != null)
        {
            eventHandler(type, mData);
        }
    }
}
