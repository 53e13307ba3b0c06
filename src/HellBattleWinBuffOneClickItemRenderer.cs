/*
 * A single buff option tile that shows the option's display name from the numeric table, its
 * percentage and its star cost, plus a selected marker and an overlay when enable is non-zero. A
 * tap on the tile reports ClickBuffSelect to the owning row. A tap on the overlay shows an alert
 * chosen by enable code 1 or 2.
 */
using UnityEngine;

public class HellBattleWinBuffOneClickItemRenderer : UIItemRenderer
{
	private UILabel			mLbl;
	private	UISprite		mTips;
	private UISprite		mOverlay;
	private UILabel			mStar;
	
	protected override void Start()
	{
		mLbl = UnityHelper.GetLabel(transform, "Label");
		mLbl.text = string.Empty;
		mTips=UnityHelper.GetSprite(transform,"Tips");
		mOverlay = UnityHelper.GetSprite(transform, "Overlay");
		
		mStar=UnityHelper.GetLabel(transform,"LabelStar/Sprite/Label");
		mStar.text=string.Empty;

		UIEventListener.Get(gameObject).onClick = OnClickBuffSelect;
		UIEventListener.Get(mOverlay.gameObject).onClick = OnClickBuffOverlay;

		base.Start();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			HellBattleWinBuffVO mTmp = (HellBattleWinBuffVO)mData;
			XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(mTmp.type);
			
			// A value of 5 renders as the name followed by a line reading +5%.
			mLbl.text = "[f8e406]" + num.display_st +"\n[01fd30]+"+mTmp.value+"%";
			mLbl.MakePixelPerfect();
			
			mStar.text=mTmp.star.ToString();
			mStar.MakePixelPerfect();
			
			mTips.gameObject.SetActive(mTmp.isSelect);
			// Any non-zero enable shows the overlay, but only codes 1 and 2 have an alert message.
			mOverlay.gameObject.SetActive(mTmp.enable != 0);
		}
	}
	
	private void OnClickBuffSelect(GameObject go)
	{
		// The tile's own data is sent, and the row compares it by star cost.
		if(eventHandler!=null)eventHandler("ClickBuffSelect",mData);
	}
	
	private void OnClickBuffOverlay(GameObject go)
	{
		HellBattleWinBuffVO vo=(HellBattleWinBuffVO)mData;
		if(vo.enable==1)
		{
			LabelAlert.Show("沒有足夠星數啟用加成");
		}else if(vo.enable==2)
		{
			LabelAlert.Show("請先啟用前面的關卡加成");
		}
	}
}
