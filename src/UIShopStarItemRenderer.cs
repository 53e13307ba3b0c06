/*
 * Shows a star on an item cell, either at once or after a delay with a grow-in effect and a sound.
 * mData carries the delay in seconds, with -1 meaning no delay, and the pending timer is dropped
 * on destroy or by RemoveEffects.
 */
using UnityEngine;

public class UIShopStarItemRenderer : UIItemRenderer
{
    private UISprite mStar;

    protected override void Start()
    {
        mStar = UnityHelper.GetSprite(transform, "Star");
        mStar.gameObject.SetActive(false);
        base.Start();
    }

    private void OnDestroy()
    {
        // A new delegate to the same method on the same object compares equal, so the pending call
        // is found and removed.
        UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(StarEffects));
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // mData must be a boxed float; unboxing it as float from any other numeric type
            // throws.
            if ((float)mData != -1f)
            {
                UpdateManager.GetInstance().DelayCall(new VoidEventHandler(StarEffects), (float)mData);
            }
            else
            {
                mStar.gameObject.SetActive(true);
            }
        }
    }

    protected void StarEffects()
    {
        mStar.transform.localScale = new Vector3(2f, 2f, 1f);
        mStar.gameObject.SetActive(true);
        AudioManager.GetInstance().PlaySound("zhaojiang_xingxing");
        TweenScale.Begin(mStar.gameObject, 0.3f, Vector3.one);
    }

    public void RemoveEffects()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(StarEffects));
        mStar.transform.localScale = Vector3.one;
        mStar.gameObject.SetActive(true);
    }
}
