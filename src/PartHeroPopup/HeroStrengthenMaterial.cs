/*
 * Shows the chosen hero material's head icon with frames based on its quality, or hides the item
 * when the hero is null.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroStrengthenMaterial : MonoBehaviour
	{
		public GameObject heroItem;
		public UISprite itemColor;
		public UISprite itemFrame;
		public UISprite itemIcon;
		
		public void SetHero(HeroValue value)
		{
			heroItem.SetActive(value != null);
			if (value != null)
			{
				XmlHero xmlData = XmlModel.Get<XmlHero>(value.hero_id);
				
				UIAtlas atlas = AssetManager.LoadAtCommon("HeadIcon", typeof(UIAtlas)) as UIAtlas;
				// Sprite names are built from the quality; for example, quality 4 gives
				// "frame_color_4" and "hero_frame_4".
				itemColor.spriteName = "frame_color_" + xmlData.quality;
				itemFrame.spriteName = "hero_frame_" + xmlData.quality;
				itemIcon.atlas = atlas;
				itemIcon.spriteName = xmlData.head_icon;
			}
		}
	}
}
