/*
 * Shows a short-lived popup for a change in power, with a direction arrow, a green or red color
 * and the size of the change. Show loads the prefab, parents it under the given transform or the
 * first UIRoot, stores the value and calls Begin straight away. Begin fades the label in, holds it
 * for one second, fades it out over one second and then destroys the popup through End and Close.
 */
using UnityEngine;

public class CityGetPowerAlert : DisableBehaviour
{
    private UIAnimation mAnimation;
    private UILabel mLabel;
    private UILabel mTitle;
    private long mPower;
    private UISprite mSprArrow;

    private bool mIsInit;

    protected override void Start()
    {
        mAnimation = UnityHelper.Get<UIAnimation>(transform, "Animation");
        mLabel = UnityHelper.GetLabel(transform, "Label");
        mSprArrow = UnityHelper.GetSprite(mLabel, "Sprite");
        mTitle = UnityHelper.GetLabel(mLabel, "Label");
        mIsInit = true;
        base.Start();
    }

    /// <summary>
    /// Show calls this right after Instantiate, before Unity has run Start, so the component
    /// references are looked up here when mIsInit is still false.
    /// </summary>
    private void Begin()
    {
        if (!mIsInit)
        {
            mAnimation = UnityHelper.Get<UIAnimation>(transform, "Animation");
            mLabel = UnityHelper.GetLabel(transform, "Label");
            mSprArrow = UnityHelper.GetSprite(mLabel, "Sprite");
            mTitle = UnityHelper.GetLabel(mLabel, "Label");
            mIsInit = true;
        }

        // A power of zero counts as a loss and gets red and the down arrow.
        var lolor = (mPower > 0) ? ColorConfig.Green : ColorConfig.Red;
        mTitle.color = lolor;
        mLabel.color = lolor;

        mSprArrow.spriteName = (mPower > 0) ? "up_arrow" : "down_arrow";
        // The minus sign is removed because the arrow and color already show the direction, so
        // -250 displays as "250".
        mLabel.text = mPower.ToString().Replace("-", string.Empty);

        TweenAlpha.Begin(mLabel.gameObject, 0.1f, 1);

        UIDelayCall.Begin(mLabel.gameObject, 1, () =>
        {
            var tween = TweenAlpha.Begin(mLabel.gameObject, 1, 0);
            EventDelegate.Add(tween.onFinished, () =>
            {
                End();
            });
        });
    }

    private void End()
    {
        Close();
    }

    public void Close()
    {
        mLabel.alpha = 0;
        Destroy(gameObject);
    }

    public static void Show(long power, Transform parent = null)
    {
        var go = AssetManager.LoadAtModule("CityGetPowerAlert", "City");
        // If the prefab does not load, nothing is shown.
        if (go == null) return;
        if (parent == null && UIRoot.list.Count > 0)
        {
            parent = UIRoot.list[0].transform;
        }

        var window = Instantiate(go) as GameObject;
        window.transform.parent = parent;
        // The popup sits 70 units below the parent's origin.
        window.transform.localPosition = new Vector3(0, -70);
        window.transform.localScale = Vector3.one;

        var panel = window.GetComponent<UIPanel>();
        // A high depth keeps the popup above other panels.
        panel.depth = 999;

        var alert = window.GetComponent<CityGetPowerAlert>();
        // This must be set before Begin, which reads it to choose the color, the arrow and the
        // text.
        alert.mPower = power;
        alert.Begin();
    }

}
