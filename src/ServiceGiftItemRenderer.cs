/*
 * Builds each list row by cloning the level-gift row layout under itself and removing the clone's
 * own LevelGiftItemRenderer. It then restyles the clone's background and title before InitView
 * binds the widgets.
 */
using UnityEngine;

public class ServiceGiftItemRenderer : LevelGiftItemRenderer
{
    protected override void Start()
    {
        GameObject skeleton = AssetManager.LoadAtModule("LevleGiftItemRenderer", "LevelGift");
        GameObject go = Instantiate(skeleton) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        Destroy(go.GetComponent<LevelGiftItemRenderer>());

        UISprite bg = UnityHelper.GetSprite(go, "Background");
        bg.spriteName = "cell_bg1";
        UISprite tit = UnityHelper.GetSprite(go, "Tittle");
        tit.width = 200;
        InitView(go.transform);
        mIsStart = true;
        enabled = false;
        Validate();
    }
}
