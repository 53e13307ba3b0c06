/*
 * When the data is an XmlHero, it loads the hero's body texture at natural size and then scales it
 * to 0.8.
 */
using UnityEngine;

public class UIBossHalfBodyRender : UIItemRenderer
{
	private UITexture mBody;
	
	protected override void Start()
	{
		mBody = UnityHelper.Get<UITexture>(transform, "Body");
		base.Start();
	}
	
	protected override void CommitData()
	{
		XmlHero item = mData as XmlHero;
		if (item != null)
		{
			mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(item.body_img));
			mBody.MakePixelPerfect();
			mBody.transform.localScale = new Vector3(0.8f, 0.8f, 0);
		}
	}
}
