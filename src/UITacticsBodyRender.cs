/// <summary>
/// UITacticsBodyRender.cs
/// 陣法身體渲染
/// </summary>
using UnityEngine;

public class UITacticsBodyRender : UIItemRenderer
{
    /// <summary>
    /// Child sprites in GetComponentsInChildren order. Part i, counted from 1, gets the sprite
    /// named body_img_i, and swing_type numbers index into this array.
    /// </summary>
    private UISprite[] mParts;
    /// <summary>
    /// True once Rotate has started tweens for the current data. CommitData clears it so Rotate can
    /// start them again.
    /// </summary>
    private bool mIsRotate;

    protected override void Start()
    {
        mParts = GetComponentsInChildren<UISprite>();
        base.Start();
    }

    /// <summary>
    /// Forwards a click to the list's handler as a "Click" event carrying this tactic.
    /// </summary>
    void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("Click", mData);
        }
    }

    protected override void CommitData()
    {
        TacticsValue tactics = mData as TacticsValue;
        if (tactics != null)
        {
            XmlFormation xml = XmlModel.Get<XmlFormation>(tactics.fid);
            if (xml == null)
            {
                return;
            }

            string path = AssetURI.GetTacticsPath(xml.body_img);
            UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
            // Combined tactics draw white and spin; uncombined ones are grey and still.
            Color color = tactics.combine == 1 ? Color.white : Color.gray;

            for (int i = 1; i <= mParts.Length; i++)
            {
                mParts[i - 1].atlas = atlas;
                mParts[i - 1].spriteName = xml.body_img + "_" + i;
                mParts[i - 1].MakePixelPerfect();
                // Rotation is reset and any tween on the part disabled, so a spin from earlier
                // data stops before the new data is drawn.
                mParts[i - 1].transform.localRotation = Quaternion.identity;
                mParts[i - 1].color = color;
                UITweener tweener = mParts[i - 1].GetComponent<UITweener>();
                if (tweener != null)
                {
                    tweener.enabled = false;
                }
            }

            mIsRotate = false;
            if (tactics.combine == 1)
            {
                Rotate();
            }
        }
    }

    // 旋转动画
    void Rotate()
    {
        // The guard keeps repeated calls, such as the one from Animate on an already spinning
        // body, from stacking tweens.
        if (mIsRotate)
        {
            return;
        }
        mIsRotate = true;

        TacticsValue tactics = mData as TacticsValue;
        XmlFormation xml = XmlModel.Get<XmlFormation>(tactics.fid);
        // swing_type holds "part,direction" entries separated by '|', with 1-based part numbers.
        // "2,-1" spins the second part one full turn in the negative direction every 20 s,
        // looping. Entries with fewer than two fields, or with a part past the array end, are
        // skipped.
        string[] group = xml.swing_type.Split('|');
        for (int i = 0; i < group.Length; i++)
        {
            string[] s = group[i].Split(',');
            if (s.Length < 2)
            {
                continue;
            }

            int idx = int.Parse(s[0]) - 1;
            int dir = int.Parse(s[1]);

            if (idx >= mParts.Length)
            {
                continue;
            }

            TweenRotation rotation = UITweener.Begin<TweenRotation>(mParts[idx].gameObject, 20.0f);
            rotation.from = new Vector3(0, 0, 0);
            rotation.to = new Vector3(0, 0, 360 * dir);
            rotation.style = UITweener.Style.Loop;
        }
    }

    #region Public

    // 动画
    public void Animate()
    {
        // Lights every part white before the burst, whatever the combine state.
        for (int i = 0; i < mParts.Length; i++)
        {
            mParts[i].color = Color.white;
        }

        // Two copies of the first part, parented to it, grow from zero scale to 1.3 and 1.6 while
        // fading in. Each copy then fades out over 0.5 s and is destroyed.
        GameObject smallObj = mParts[0].gameObject;
        GameObject copy1 = (GameObject)Instantiate(smallObj);
        copy1.transform.parent = smallObj.transform; 
        copy1.transform.localScale = Vector3.zero;
        copy1.transform.localPosition = smallObj.transform.localPosition;

        GameObject copy2 = (GameObject)Instantiate(smallObj);
        copy2.transform.parent = smallObj.transform;
        copy2.transform.localScale = Vector3.zero;
        copy2.transform.localPosition = smallObj.transform.localPosition;

        TweenAlpha.Begin(copy1.gameObject, 1.0f, 0.8f);
        TweenScale t1 = TweenScale.Begin(copy1, 1.0f, new Vector3(1.3f, 1.3f, 1));
        t1.method = UITweener.Method.EaseOut;
        EventDelegate.Add(t1.onFinished, delegate()
        {
            TweenAlpha t = TweenAlpha.Begin(copy1, 0.5f, 0f);
            EventDelegate.Add(t.onFinished, delegate()
            {
                Destroy(copy1);
            });
        });

        TweenAlpha.Begin(copy2.gameObject, 1.0f, 0.6f);
        TweenScale t2 = TweenScale.Begin(copy2, 1.0f, new Vector3(1.6f, 1.6f, 1));
        t2.method = UITweener.Method.EaseOut;
        EventDelegate.Add(t2.onFinished, delegate()
        {
            // The spin starts only when the larger copy's scale tween finishes.
            Rotate();
            TweenAlpha t = TweenAlpha.Begin(copy2, 0.5f, 0f);
            EventDelegate.Add(t.onFinished, delegate()
            {
                Destroy(copy2);
            });
        });
    }

    #endregion
}
