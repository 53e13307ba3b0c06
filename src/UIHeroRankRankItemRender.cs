/*
 * Renders one row of the arena ranking list from an OpenArenaTopValue. It shows the name, power,
 * score, rank, body image and up to five hero icons. The icon slots are built in Start the same
 * way as in the challenge row renderer.
 */
using System;
using UnityEngine;
/// <summary>
/// 武道会挑战列表项目
/// </summary>
public class UIHeroRankRankItemRender : UIItemRenderer 
{
	private UILabel mLblName;
	private UILabel mLblPower;
	private UILabel mLblReward;
	private UILabel mLblRank;

	private UITexture mBody;
	
	private GameObject mHeroCanvas;
	
	private UIGrid mHeroGrid;
	
	private UIGoodsItemRenderer[] mHeroArr;
	
	protected override void Start()
	{
		mLblName = UnityHelper.GetLabel(transform, "Name");
		mLblPower = UnityHelper.GetLabel(transform, "Power");
		mLblReward = UnityHelper.GetLabel(transform, "Reward");
		mLblRank = UnityHelper.GetLabel(transform, "Rank");
		mBody = UnityHelper.Get<UITexture>(transform, "Body");
		mHeroCanvas = UnityHelper.GetObject(transform, "Hero");
		mHeroGrid = UnityHelper.Get<UIGrid>(transform,"Hero");
		
		// Five icon children named HeroImage1 to HeroImage5 are created hidden under Hero. The
		// second loop relies on these exact names.
		GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
		for (int i = 0 ; i < 5 ; i++)
		{
			GameObject item = Instantiate(prefab) as GameObject;
			item.transform.parent = mHeroCanvas.transform;
			item.name = "HeroImage" + (i + 1);
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			UILabel lbl = UnityHelper.GetLabel(item, "Name");
			lbl.gameObject.SetActive(false);
			item.SetActive(false);
		}
		mHeroGrid.repositionNow = true;
		mHeroArr = new UIGoodsItemRenderer[5];
		// Slot index i−1 receives the child HeroImage i.
		for(int i = 1; i < 6 ; i++)
		{
			mHeroArr.SetValue(UnityHelper.Get<UIGoodsItemRenderer>(transform,"Hero/HeroImage" + (i)),i-1);
		}
		
		base.Start();
	}
	
	///<summary>
	///显示数据
	///<summary>
	protected override void CommitData()
	{
		if (mData == null || !(mData is OpenArenaTopValue))
		{
			return;
		}		
		
		OpenArenaTopValue data = mData as OpenArenaTopValue;
		mLblName.text = (data.fname != null && data.fname != string.Empty ? data.nickname + "[FFCC33] [" + data.fname + "]" : data.nickname);
		mLblPower.text = "戰力: " + ColorConfig.RedString + StringHelper.FormatNumber(data.pnum);
		mLblReward.text = "積分: " + ColorConfig.YellowString + data.score;
		// "[-]" ends the yellow colour before the green rank number.
		mLblRank.text = ColorConfig.YellowString + "排名: " + "[-]" + ColorConfig.GreenString + data.rank;
		
		XmlHero xmlHero  = XmlModel.Get<XmlHero>(data.hero_id);
		if(xmlHero != null)
		{
			mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
		}
		
		// Reading starts at index 1, so element 0 is skipped. Missing or empty entries hide their
		// slot, and a non-numeric entry makes int.Parse throw.
		string[] strHero = data.herolist.Split(',');
		for(int i = 1 ; i < mHeroArr.Length+1 ; i++)
		{
			if(i < strHero.Length && strHero[i] != null && strHero[i] != string.Empty)
			{
				mHeroArr[i-1].gameObject.SetActive(true);
				ResourceValue value = new ResourceValue();
				value.id = int.Parse(strHero[i]);
				value.ctype = "hero";
				mHeroArr[i-1].Data = value.ToValue();
			}
			else
			{
				mHeroArr[i-1].gameObject.SetActive(false);
			}
		}
	}
}
