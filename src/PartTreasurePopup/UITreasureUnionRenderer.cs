/*
 * Draws one hero row of a treasure's union list. Quality sets the head frame sprites and the name
 * colour, and the head icon comes from the HeadIcon atlas. A flag sprite can be shown under a
 * given sprite name or hidden.
 */
using System;
using UnityEngine;

namespace PartTreasurePopup
{
    public class UITreasureUnionRenderer : MonoBehaviour
    {
        public UISprite headColor;
        public UISprite headBorder;
        public UISprite headIcon;
        public UILabel heroName;
        public UILabel unionName;
        public UILabel unionDescription;
        public UISprite flag;

        public void SetHeadQuality(Int32 value)
        {
            // For example, quality 4 gives item_frame_4 and frame_color_4.
            headBorder.spriteName = "item_frame_" + value;
            headColor.spriteName = "frame_color_" + value;
            heroName.color = ColorConfig.GetColor(value);
        }

        public void SetHeadIcon(string value)
        {
            GameObject atlasObj = AssetManager.LoadAtCommon("HeadIcon");
            headIcon.atlas = atlasObj.GetComponent<UIAtlas>();
            headIcon.spriteName = value;
        }

        public void SetHeroName(string value)
        {
            heroName.text = value;
        }

        public void SetUnionName(string value)
        {
            unionName.text = value;
        }

        public void SetUnionDescription(string value)
        {
            unionDescription.text = value;
        }

        public void SetFlag(bool enable, string value)
        {
            flag.gameObject.SetActive(enable);
            // The sprite name is applied only when the flag is shown, and MakePixelPerfect then
            // sizes the flag to that sprite.
            if (enable)
            {
                flag.spriteName = value;
                flag.MakePixelPerfect();
            }
        }
    }
}
