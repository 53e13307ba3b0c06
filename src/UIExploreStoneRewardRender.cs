/*
 * Shows one stone reward. It looks up the stone's XmlFushi row by item_id, derives the icon, frame
 * colour and border sprites from the suit, minor type, washed-attribute count and level, then
 * lights one star sprite per star.
 */
using UnityEngine;

public class UIExploreStoneRewardRender : UIItemRenderer
{
    private UISprite mFrameColor;
    private UISprite mFrameBorder;
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mLevel;
    private UIGrid mGrid;
	
	protected override void Start()
	{
        mFrameColor = UnityHelper.GetSprite(transform, "Color");
        mFrameBorder = UnityHelper.GetSprite(transform, "Border");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mLevel = UnityHelper.GetLabel(transform, "Level");
        mGrid = UnityHelper.Get<UIGrid>(transform, "Quality");

		base.Start();
	}
	
	protected override void CommitData()
	{
        StoneValue value = mData as StoneValue;
        if (value != null)
        {
            XmlFushi fsXml = XmlModel.Get<XmlFushi>(value.item_id);

            // Type is suit divided by 10 and floored, so suit 23 gives 2.
            int type = Mathf.FloorToInt(fsXml.suit / 10f);
            int wash = value.wash_add.Length >= 5 ? 5 : value.wash_add.Length;

            // The icon index is minor_type plus 6 per band: the band is the wash count capped at 5
            // minus one, or 5 at level 30 and above. E.g. suit 23, minor_type 2 and 3 washes give
            // fushi_2_14. Zero washes give band -1 and frame 0.
            mIcon.spriteName = string.Format("fushi_{0}_{1}", type, fsXml.minor_type + (value.level >= 30 ? 5 : (wash - 1)) * 6);
            mFrameColor.spriteName = "frame_color_" + (value.level >= 30 ? 6 : wash);
            mFrameBorder.spriteName = "item_frame_" + (value.level >= 30 ? 6 : wash);

            mName.text = fsXml.name;
            mName.color = ColorConfig.GetColor(fsXml.star);

            mLevel.text = "Lv." + value.level;

            for (int i = 1; i <= 6; i++)
            {
                UnityHelper.GetObject(mGrid, "Sprite" + i).SetActive(false);
            }
            
            for (int i = 1; i <= fsXml.star; i++)
            {
                UnityHelper.GetObject(mGrid, "Sprite" + i).SetActive(true);
            }

            mGrid.Reposition();
        }
	}
}
