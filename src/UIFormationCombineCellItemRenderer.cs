/*
 * Shows one hero as a body picture with a quality-colored name. Clicking it opens HeroPopup, and
 * every popup result is passed back through eventHandler as "DropSearch".
 */
using UnityEngine;

public class UIFormationCombineCellItemRenderer : UIItemRenderer {
	private UITexture mBody;
	private UILabel mLblName;
	
	protected override void Start () {
		mBody=UnityHelper.Get<UITexture>(this.transform,"Body");
		mLblName=UnityHelper.GetLabel(this.transform,"Name");
		
		UIEventListener.Get(this.gameObject).onClick=OnClickBody;
		
		base.Start ();
	}
	
	protected override void CommitData () {
		HeroValue vv=mData as HeroValue;
		XmlHero hero = XmlModel.Get<XmlHero>(vv.hero_id);
        mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
        mBody.height = 238;
        mBody.width = 238;
		// The user's own hero shows the user's nickname instead of the hero's configured name.
		if(vv.hero_id!=GlobalModel.GetUser().hero_id)
		{
			mLblName.text=ColorConfig.QulityStr[hero.quality]+hero.name;
		}
		else
		{
			mLblName.text=ColorConfig.QulityStr[hero.quality]+GlobalModel.GetUser().nickname;
		}
		
		
		base.CommitData ();
	}
	
	private void OnClickBody(object data)
	{
		HeroValue val=mData as HeroValue;
	    // The user's own hero offers only "Back". Other heroes also offer "DropSearch".
	    HeroPopup.Show(val, val.hero_id==GlobalModel.GetUser().hero_id?"Back":"DropSearch|Back", OnClickItemResult);
	}
	
	private void OnClickItemResult(string type,object data)
	{
		if(eventHandler!=null)
		{
			// The result type is ignored. Every result is forwarded as "DropSearch" with the
			// popup's data.
			eventHandler("DropSearch",data);
		}
	}
}
