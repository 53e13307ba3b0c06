/*
 * Shows one strengthen material slot. A null treasure hides the item; otherwise the quality frame
 * and icon are drawn from the XML treasure entry for its item id.
 */
using UnityEngine;

namespace PartTreasurePopup
{
    public class TreasureStrengthenMaterial : MonoBehaviour
    {
        public GameObject treasureItem;
        public UISprite itemColor;
        public UISprite itemFrame;
        public UISprite itemIcon;

        public void SetTreasure(TreasureValue value)
        {
            treasureItem.SetActive(value != null);
            if (value != null)
            {
                XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(value.item_id);
                UIAtlas atlas = AssetManager.LoadAtCommon("TreasureIcon", typeof(UIAtlas)) as UIAtlas;

                // Sprite names follow the quality; for example quality 3 gives frame_color_3 and
                // item_frame_3.
                itemColor.spriteName = "frame_color_" + xmlTreasure.quality;
                itemFrame.spriteName = "item_frame_" + xmlTreasure.quality;
                itemIcon.atlas = atlas;
                itemIcon.spriteName = xmlTreasure.head_icon;
            }
        }
    }
}
