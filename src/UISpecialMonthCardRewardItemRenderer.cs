/*
 * Renders one reward row of a special month card, either a level reward or a day reward depending
 * on the XML type. Start adds a goods renderer at x 110, hides its name, and makes its number
 * transparent, so the row's own Number label shows the amount. CommitData enables the button only
 * when status is 1, and reads the gift as "bid,id,num". A click plays the button sound and raises
 * "OnClickGet" with the row value.
 */
using UnityEngine;

public class UISpecialMonthCardRewardItemRenderer : UIItemRenderer
{
	private UILabel mLabelGrowthName;
	private UILabel mLabelGrowthDesc;
	private UILabel mLabelItemNumber;
	private UILabel mLabelButtonGet;
	private UIButton mButtonGet;
	private UIGoodsItemRenderer mItem;
	private GameObject atlas;
	private GameObject atlasBg;
	protected override void  Start ()
	{
		GameObject prefab = AssetManager.LoadAtModule ("GoodsItemRenderer", "Controls");
		GameObject go = Instantiate (prefab) as GameObject;
		go.transform.parent = gameObject.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3 (110, 0, 0);
		mItem = go.GetComponent<UIGoodsItemRenderer> ();
		UILabel lable = UnityHelper.GetLabel (mItem, "Name");
		lable.gameObject.SetActive (false);
		UILabel lable2 = UnityHelper.GetLabel (mItem, "Number");
		// Alpha 0 hides the number while keeping it active, and the row's own Number label shows
		// the count instead.
		lable2.alpha = 0f;
		mLabelItemNumber = UnityHelper.GetLabel (transform, "Number");	
		mLabelGrowthName = UnityHelper.Get<UILabel> (transform, "Title/Label");
		mLabelGrowthDesc = UnityHelper.Get<UILabel> (transform, "Description");
		mButtonGet = UnityHelper.Get<UIButton> (transform, "GetReward");
		mLabelButtonGet = UnityHelper.GetLabel (mButtonGet, "Label");
		EventDelegate.Add (mButtonGet.onClick, OnClickGet);
		base.Start ();
	}
	
	void  OnClickGet ()
	{
		AudioManager.PlayButtonSound ();
		eventHandler ("OnClickGet", mData);
	}
	
	protected override void  CommitData ()
	{
		SpecialMonthCardItemValue data = (SpecialMonthCardItemValue)mData;
		if (data != null) {
			// Status 1 enables the button. Status 2 shows the claimed text on a disabled button,
			// and any other status shows the claim text but stays disabled.
			mButtonGet.isEnabled = data.status == 1;
			if (data.status == 2) {
				mLabelButtonGet.text = "已領取";
			} else {
				mLabelButtonGet.text = "領取";	
			}
			if (data.xml is XmlMonthBallLv) {
						
				ResourceValue res = new ResourceValue ();
				// The gift is split on commas: "3,1001,5" gives bid 3, id 1001 and num 5, and the
				// number label then shows 5. Fewer than three parts or a non-numeric part throws.
				res.bid = int.Parse ((data.xml as XmlMonthBallLv).gift.Split(',') [0]);
				res.id = int.Parse ((data.xml as XmlMonthBallLv).gift.Split(',') [1]);
				res.num = int.Parse ((data.xml as XmlMonthBallLv).gift.Split(',') [2]);
						
				mItem.Data = res.ToValueByBID ();
				mLabelItemNumber.text = res.num.ToString ();
				mLabelGrowthName.text = "[990066]" + (data.xml as XmlMonthBallLv).lv + "級獎勵[-]";	
				mLabelGrowthDesc.text = "[993300]達到" + (data.xml as XmlMonthBallLv).lv + "級即可領取[-]";
						
			} else if (data.xml is XmlMonthBallDay) {
						
				ResourceValue res = new ResourceValue ();
				res.bid = int.Parse ((data.xml as XmlMonthBallDay).gift.Split(',') [0]);
				res.id = int.Parse ((data.xml as XmlMonthBallDay).gift.Split(',') [1]);
				res.num = int.Parse ((data.xml as XmlMonthBallDay).gift.Split(',') [2]);
						
				mItem.Data = res.ToValueByBID ();
				mLabelItemNumber.text = res.num.ToString ();
				mLabelGrowthName.text = "[990066]" + (data.xml as XmlMonthBallDay).day + "天獎勵[-]";	
				mLabelGrowthDesc.text = "[993300]第" + (data.xml as XmlMonthBallDay).day + "天即可領取[-]";
			}
		}
	}
}
