/*
 * Fills one hero card: CommitData looks up the hero by hero_id, loads its body texture, and sets
 * the name, coloured by quality, and the level.
 */
using UnityEngine;

public class DaoHengBodyItemRendererController : UIItemRenderer
{
	UITexture mBody;
	UILabel mLblLevel;
	UILabel mlblName;

	protected override void Start()
	{
		mBody = UnityHelper.Get<UITexture>(transform, "Body");
		mLblLevel = UnityHelper.GetLabel(transform, "LevelIcon/LabelLevel");
		mlblName = UnityHelper.GetLabel(transform, "LabelName");

		base.Start();
	}

	
	protected override void CommitData()
	{
		DaoHengHeroValue value = (DaoHengHeroValue)mData;
		// A null value leaves the card unchanged.
		if (value != null) {

			XmlHero hero=XmlModel.Get<XmlHero>(value.hero_id);

			mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));

			mlblName.text = hero.name;
			mlblName.color=ColorConfig.GetColor(hero.quality);
			// MakePixelPerfect resizes each label to fit its new text.
			mlblName.MakePixelPerfect();

			mLblLevel.text = value.daoheng_lv.ToString();
			mLblLevel.MakePixelPerfect();
		}
	}
}
