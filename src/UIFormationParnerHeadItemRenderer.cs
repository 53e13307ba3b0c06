/*
 * Fills one partner head with its hero's icon and quality frames, and shades it when that partner
 * is not on line.
 */
using UnityEngine;

public class UIFormationParnerHeadItemRenderer : UIItemRenderer {

    public UISprite shadow;

    public UISprite head;

    public UISprite background;

    public UISprite headBg;

    protected override void CommitData() {
        ParnerHeadItemValue val = (ParnerHeadItemValue)mData;
        // Null data or a null hero leaves every sprite as it was, so a reused head keeps its
        // previous look.
        if (val != null && val.hero != null) {
            GameObject goHeadIcon = AssetManager.LoadAtCommon("HeadIcon");
            GameObject goControl = AssetManager.LoadAtCommon("Controls");
            head.atlas = goHeadIcon.GetComponent<UIAtlas>();
            if (!Config.IsShowVip && (Config.TextureType > 0)) {
                head.spriteName = val.hero.head_icon + "_" + Config.TextureType;
            } else {
                head.spriteName = val.hero.head_icon;
            }
            background.atlas = goControl.GetComponent<UIAtlas>();
            background.spriteName = "hero_frame_" + val.hero.quality;
            headBg.atlas = goControl.GetComponent<UIAtlas>();
            headBg.spriteName = "frame_color_" + val.hero.quality;
            // The shadow is the inverse of isOnLine: it is hidden when the partner is on line.
            shadow.gameObject.SetActive(!val.isOnLine);
        }
        
    }

}
