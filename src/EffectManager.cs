/*
 * Builds short-lived NGUI visuals under a given parent. These are sprite-frame animations whose
 * atlas comes from the UI effects path, a named sprite that pops in and fades out before
 * destroying itself, and a full-screen touch blocker. Each method creates a fresh GameObject on
 * the parent's layer at the parent's local origin, so the camera that draws the parent also draws
 * it.
 */
using UnityEngine;

/// <summary>
/// EffectManager
/// </summary>
public class EffectManager
{
    /// <summary>
    /// Sprite and animation share one object and draw inside whatever panel already encloses the
    /// parent; the caller gets the UIAnimation back to configure it further.
    /// </summary>
    public static UIAnimation Show(string name, string prefix, Transform parent)
    {
        string path = AssetURI.GetUIEffectsPath(name);
        UIAtlas atlas = AssetManager.Load<UIAtlas>(path);

        GameObject effect = new GameObject();
        effect.layer = parent.gameObject.layer;
        effect.transform.parent = parent;
        effect.transform.localScale = Vector3.one;
        effect.transform.localPosition = Vector3.zero;
        effect.name = "EffectAnimation";

        UISprite sprite = effect.AddComponent<UISprite>();
        sprite.atlas = atlas;

        UIAnimation script = effect.AddComponent<UIAnimation>();
        script.prefix = prefix;

        return script;
    }

    public static UIAnimation Show(string name, string prefix, int depth, Transform parent)
    {
        string path = AssetURI.GetUIEffectsPath(name);
        UIAtlas atlas = AssetManager.Load<UIAtlas>(path);

        GameObject effect = new GameObject();
        effect.layer = parent.gameObject.layer;
        effect.transform.parent = parent;
        effect.transform.localScale = Vector3.one;
        effect.transform.localPosition = Vector3.zero;
        effect.name = "EffectAnimation";

        // A dedicated UIPanel lets depth order this effect against other panels; the sprite goes
        // on a child widget added through NGUITools.AddWidget.
        UIPanel panel = effect.AddComponent<UIPanel>();
        panel.depth = depth;

        UISprite sprite = NGUITools.AddWidget<UISprite>(effect);
        sprite.atlas = atlas;

        UIAnimation script = sprite.gameObject.AddComponent<UIAnimation>();
        script.prefix = prefix;

        return script;
    }

    /// <summary>
    /// 显示名称
    /// </summary>
    /// <param name="name"></param>
    public static void ShowName(string name, Transform parent, int depth)
    {
        // Loads the atlas named "Controls" from the Common module folder.
        UIAtlas atlas = AssetManager.LoadAtCommon("Controls", typeof(UIAtlas)) as UIAtlas;

        GameObject go = new GameObject();
        go.layer = parent.gameObject.layer;
        go.transform.parent = parent;
        go.transform.localScale = new Vector3(3, 3, 1);
        go.transform.localPosition = Vector3.zero;
        go.name = "NameEffect";

        UIPanel panel = go.AddComponent<UIPanel>();
        panel.depth = depth;

        var sprite = NGUITools.AddWidget<UISprite>(go);
        sprite.atlas = atlas;
        sprite.spriteName = name;
        sprite.MakePixelPerfect();

        // Sequence: shrink from the 3x start scale to 0.8 in 0.15s, bounce back to 1 in 0.1s, wait
        // 1s, fade alpha to 0 over 0.5s, then destroy the object. The true argument registers the
        // outer callback as one-shot.
        TweenScale tween = TweenScale.Begin(go, 0.15f, new Vector3(0.8f, 0.8f, 1));
        EventDelegate.Add(tween.onFinished, () =>
        {
            tween = TweenScale.Begin(go, 0.1f, Vector3.one);
            tween.method = UITweener.Method.BounceIn;
            EventDelegate.Add(tween.onFinished, () =>
            {
                TweenAlpha alphaTween = TweenAlpha.Begin(go, 0.5f, 0f);
                alphaTween.delay = 1f;
                EventDelegate.Add(alphaTween.onFinished, () =>
                {
                    GameObject.Destroy(go);
                }
                );
            }
            );
        }
        , true);
    }

    /// <summary>
    /// 锁定屏幕
    /// </summary>
    public static GameObject LockScreen(Transform parent)
    {
        GameObject go = new GameObject();
        go.layer = parent.gameObject.layer;
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.name = "ScreenLocker";

        UIPanel panel = go.AddComponent<UIPanel>();
        // Depth 999 lifts the locker's panel above ordinary panels. The screen-sized BoxCollider
        // takes every touch until the caller destroys the returned object.
        panel.depth = 999;

        BoxCollider collider = go.AddComponent<BoxCollider>();
        collider.size = new Vector3(Config.RealWidth, Config.RealHeight, 0);

        NGUITools.AddWidget<UIWidget>(go);

        return go;
    }
}
