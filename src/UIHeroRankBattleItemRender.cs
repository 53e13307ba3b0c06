/*
 * Renders one opponent in the arena challenge list. It shows the name, power, and either a score
 * reward or a rank, plus a body image and up to five hero icons. Start builds the five icon slots
 * at runtime, and CommitData fills them from a HeroRankBattleItemValue. The challenge button
 * forwards the row's data to the list's eventHandler as "OnClickBattle".
 */
using System;
using UnityEngine;

/// <summary>
/// 武道會挑戰列表項目
/// </summary>
public class UIHeroRankBattleItemRender : UIItemRenderer 
{
	private UILabel mLblName;
	private UILabel mLblPower;
	private UILabel mLblReward;
	
	private UISprite mSprStatus;
	private UIButton mBtnBattle;
	
	private UITexture mBody;
	
	private UISprite mSprOverlay;
	
	private GameObject mHeroCanvas;
	
	private UIGrid mHeroGrid;
	
	private UIGoodsItemRenderer[] mHeroArr;
	
	protected override void Start()
	{
		mLblName = UnityHelper.GetLabel(transform, "Name");
		mLblPower = UnityHelper.GetLabel(transform, "Power");
		mLblReward = UnityHelper.GetLabel(transform, "Reward");
		mSprStatus = UnityHelper.GetSprite(transform, "Status");
		mBtnBattle = UnityHelper.GetButton(transform, "Battle");
		mBody = UnityHelper.Get<UITexture>(transform, "Body");
		mSprOverlay = UnityHelper.GetSprite(transform, "Overlay");
		mHeroCanvas = UnityHelper.GetObject(transform, "Hero");
		
		mHeroGrid = UnityHelper.Get<UIGrid>(transform,"Hero");
		
		// Creates five icon instances named HeroImage1 to HeroImage5 under Hero. The lookup loop
		// below finds them again by exactly these names. They start hidden with their name labels
		// off.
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

		// Slot index i−1 holds the child named HeroImage i.
		mHeroArr = new UIGoodsItemRenderer[5];
		for(int i = 1; i < 6 ; i++)
		{
			mHeroArr.SetValue(UnityHelper.Get<UIGoodsItemRenderer>(transform,"Hero/HeroImage" + (i)),i-1);
		}
		
		//挑战
		EventDelegate.Add(mBtnBattle.onClick, OnClickBattle);
		
		base.Start();
	}
	
	///<summary>
	///显示数据
	///<summary>
	protected override void CommitData()
	{
		if (mData == null || !(mData is HeroRankBattleItemValue))
		{
			return;
		}		
		
		HeroRankBattleItemValue data = mData as HeroRankBattleItemValue;
		// The family name is appended in a coloured bracket only when it is non-empty, for example
		// "Nick[FFCC33] [Guild]".
		mLblName.text = (data.enemy.fname != null && data.enemy.fname != string.Empty ? data.enemy.nickname + "[FFCC33] [" + data.enemy.fname + "]" : data.enemy.nickname);
		mLblPower.text = "戰力: " + ColorConfig.RedString + StringHelper.FormatNumber(data.enemy.pnum);
		mLblReward.text = (data.battleType == 1) ? "擊敗獲得: " + data.enemy.score + "積分" : "排名: " + data.enemy.rank;
		
		XmlHero xmlHero  = XmlModel.Get<XmlHero>(data.enemy.hero_id);
		if(xmlHero != null)
		{
			mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
		}
		
		// Entries are read from index 1, so element 0 is never shown. With "x,101,102", slots 1
		// and 2 show heroes 101 and 102 and slots 3 to 5 are hidden. A non-numeric entry makes
		// int.Parse throw.
		string[] strHero = data.enemy.herolist.Split(',');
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
		
		// When isf is 1 the status sprite and overlay are shown and the button hidden. The button
		// appears only when isf is 0 and the row is not the player's own.
		mSprStatus.gameObject.SetActive(data.enemy.isf == 1);
		mBtnBattle.gameObject.SetActive(data.enemy.isf == 0 && !data.isMySelf);
		mSprOverlay.gameObject.SetActive(data.enemy.isf == 1);	
	}
	
	//单击挑战
	private void OnClickBattle()
	{
		if (eventHandler != null)
		{
			eventHandler("OnClickBattle", mData);
		}
	}
}
