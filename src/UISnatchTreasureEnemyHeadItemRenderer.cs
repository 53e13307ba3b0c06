/*
 * Shows one enemy hero's head from a hero id string. An empty string or an id of zero leaves the
 * sprites unchanged. Otherwise the hero XML sets the icon, and its quality picks the border and
 * background sprites.
 */
using UnityEngine;

public class UISnatchTreasureEnemyHeadItemRenderer : UIItemRenderer
{
	public UISprite icon;
	public UISprite border;
	public UISprite iconBg;

	protected override void  CommitData ()
	{
		if ((string)mData == string.Empty)
			return;
		int id = int.Parse ((string)mData);
		if (id != 0) {
			XmlHero hero = XmlModel.Get<XmlHero> (id);
			GameObject icons = AssetManager.LoadAtCommon ("HeadIcon");
			GameObject control = AssetManager.LoadAtCommon ("Controls");
			UIAtlas iconAtlas = icons.GetComponent<UIAtlas> ();
			icon.atlas = iconAtlas;
			icon.spriteName = hero.head_icon;
			
			border.atlas = control.GetComponent<UIAtlas> ();
			border.spriteName = "item_frame_" + hero.quality;
			
			iconBg.atlas = control.GetComponent<UIAtlas> ();
			iconBg.spriteName = "frame_color_" + hero.quality;
		}
	}
}
