/*
 * Displays a treasure card: a frame chosen by quality, a body image, a qualification badge and a
 * row of stars. Setting Data stores the TreasureValue and calls InvalidNow. CommitData looks up
 * item_id in XmlModel and draws nothing when no entry exists.
 */
using UnityEngine;

public class UITreasureBodyRender : UIAutoCommitBehaviour
{
    UITexture mFrame = null;
    UITexture mBody = null;

    UISprite mQualification = null;

    UIGrid mGrid = null;
    UISprite[] mStars = null;

    TreasureValue mData = null;

    protected override void Start()
    {
        mFrame = UnityHelper.Get<UITexture>(transform, "Frame");
        mBody = UnityHelper.Get<UITexture>(transform, "Body");

        mQualification = UnityHelper.GetSprite(transform, "Qualification");

        mGrid = UnityHelper.Get<UIGrid>(transform, "Stars");
        mStars = mGrid.GetComponentsInChildren<UISprite>();

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlItemTreasure value = XmlModel.Get<XmlItemTreasure>(mData.item_id);

            if (value == null)
            {
                return;
            }

            mFrame.mainTexture = AssetManager.Load<Texture>(AssetURI.GetCardFramePath("item_" + value.quality));
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTreasureBodyPath(value.body_img));

            mQualification.spriteName = "qualification_" + value.qualifications;
            mQualification.MakePixelPerfect();

            // Shows the first quality stars and hides the rest: with quality 3 and five stars,
            // indices 0 to 2 show. Reposition then lays the grid out again.
            for (int i = 0; i < mStars.Length; i++)
            {
                mStars[i].gameObject.SetActive(i < value.quality);
            }

            mGrid.Reposition();
        }
    }

    public TreasureValue Data
    {
        set
        {
            mData = value;
            InvalidNow();
        }
        get { return mData; }
    }
}
