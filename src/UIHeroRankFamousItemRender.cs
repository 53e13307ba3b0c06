/*
 * Renders one famous champion entry. It shows the hero body image when the hero id is found in
 * XmlHero, plus the server name, power and nickname.
 */
using UnityEngine;

/// <summary>
/// 武道會知名擂主列表項目
/// </summary>
public class UIHeroRankFamousItemRender : UIItemRenderer 
{
	private UITexture mBody;
	private UILabel mLblServer;
	private UILabel mLblName;
	private UILabel mLblPower;
	
	protected override void Start()
	{
		mBody = UnityHelper.Get<UITexture>(transform, "Body");
		mLblServer = UnityHelper.GetLabel(transform, "Server");
		mLblName = UnityHelper.GetLabel(transform, "Name");
		mLblPower = UnityHelper.GetLabel(transform, "Power");
		base.Start();
	}
	
	///<summary>
	///显示数据
	///<summary>
	protected override void CommitData()
	{
		if (mData == null || !(mData is HeroRankFamousItemValue))
		{
			return;
		}		
		
		HeroRankFamousItemValue data = mData as HeroRankFamousItemValue;
		
		// An unknown hero id leaves the texture unchanged, which in a reused row is the previous
		// entry's image.
		XmlHero xmlHero  = XmlModel.Get<XmlHero>(data.info.heroid);
		if(xmlHero != null)
		{
			mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
		}
		
		mLblServer.text = "伺服器: " + data.serverName;
		mLblPower.text = "戰力: " + data.info.power;
		// The family tag is added only when familyName is non-empty.
		mLblName.text = (data.info.familyName != null && data.info.familyName != string.Empty ? data.info.nickname + "[FFCC33] [" + data.info.familyName + "]" : data.info.nickname);
	}
}
