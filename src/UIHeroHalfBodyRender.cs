/*
 * Item renderer that shows a hero's half-body image, name and god marker for an XmlHero set as its
 * data. Start caches the child widgets by name before base.Start, so CommitData finds them ready.
 */
using UnityEngine;

public class UIHeroHalfBodyRender : UIItemRenderer
{
    UITexture mBody = null;
    UILabel mName = null;
    GameObject mGod = null;
    UILabel mLblRelive = null;
    UISprite mSprAss = null;

    protected override void Start()
    {
        mBody = UnityHelper.Get<UITexture>(transform, "Body");
        mName = UnityHelper.GetLabel(transform, "Name");
        mGod = UnityHelper.GetObject(transform, "God");
        mLblRelive = UnityHelper.GetLabel(transform, "Relive");
        mSprAss = UnityHelper.GetSprite(transform, "Icon");

        base.Start();
    }

    protected override void CommitData()
    {
		XmlHero data = mData as XmlHero;

        if (data != null)
        {
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(data.body_img));
            mName.text = data.name;
            // The god marker is visible only when if_god equals 1.
            mGod.SetActive(data.if_god == 1);
        }
    }
}
