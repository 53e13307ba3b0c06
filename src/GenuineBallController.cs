/*
 * Renderer whose data is an effect name string; CommitData loads the UIAtlas at that name's UI
 * effects path onto the ball sprite.
 */
using UnityEngine;

public class GenuineBallController : UIItemRenderer
{
	UISprite mBody;

	protected override void Start ()
	{
		mBody = UnityHelper.GetSprite (transform, "GenuineBall");	
		
		base.Start ();
	}
	

	protected override void CommitData()
	{
		base.CommitData ();

		string mAtlsa = (string)mData;
		string iconPath = AssetURI.GetUIEffectsPath(mAtlsa);
		UIAtlas rAtlas = AssetManager.Load<UIAtlas>(iconPath);
		mBody.atlas = rAtlas;
		mBody.MakePixelPerfect ();
	}

}
