/*
 * Shows one refine material as a quality frame, an icon from the TreasureIcon atlas and a count.
 * Once SetItem has stored an id, clicking the object opens the treasure popup for that id with a
 * "Confirm" button.
 */
using System;
using UnityEngine;

namespace PartTreasurePopup
{
    public class TreasureRefineMaterial : MonoBehaviour
    {
        public UISprite color;
        public UISprite border;
        public UISprite icon;
        public UILabel number;
        private TreasureValue mData;

        public void SetIcon(string value, Int32 quality)
        {
            // Frame sprite names are built from the quality; for example quality 4 gives
            // frame_color_4 and item_frame_4.
            UIAtlas atlas = AssetManager.LoadAtCommon("TreasureIcon").GetComponent<UIAtlas>();

            color.spriteName = "frame_color_" + quality;
            border.spriteName = "item_frame_" + quality;
            icon.atlas = atlas;
            icon.spriteName = value;
        }

        public void SetNumber(string value, Color color)
        {
            number.text = value;
            number.color = color;
        }

        public void SetItem(int id)
        {
            mData = new TreasureValue();
            mData.item_id = id;

            UIEventListener.Get(gameObject).onClick = OnClickItem;
        }

        void OnClickItem(GameObject go)
        {
            TreasurePopup.Show(mData, "Confirm", null);
        }
    }
}
