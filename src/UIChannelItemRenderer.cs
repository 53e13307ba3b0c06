/*
 * Draws one channel entry from its data (name, flag sprite, selected or normal look) and reports
 * clicks as "Selected" with that data.
 */
using UnityEngine;

public class UIChannelItemRenderer : UIItemRenderer
{
    public GameObject normal;
    public GameObject select;

    public UILabel label;
    public UISprite sprite;

    protected override void CommitData()
    {
        ChannelValue data = (ChannelValue)mData;
        // Null data leaves the previous visuals in place.
        if (data != null)
        {
            label.text = data.name;
            normal.SetActive(!data.isSelected);
            select.SetActive(data.isSelected);
            // The sprite name is "flag_" plus the flag value, sized to native pixels.
            sprite.spriteName = "flag_" + data.flag;
            sprite.MakePixelPerfect();
        }
    }

    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("Selected", mData);
        }
    }
}
