/*
 * Singleton popup that shows the player's VIP level, how much more to top up for the next level,
 * and a VIP level's reward package as a grid of goods icons. Show creates and opens the single
 * instance on first use, and always calls InvalidNow. CommitData rebuilds the text and the grid
 * from GlobalModel's user and the XmlVipLevel table. Recharge closes this popup and opens
 * RechargePopup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoneyAlert : UIAutoCommitBehaviour {
	private UILabel mLblTittle;

	private UILabel mLblPoint;
	private UILabel mLblVipPoint;
	private UILabel mLblVip;
	private UILabel mLblNowVip;
	private UILabel mLblVipDesc;
	private UILabel mLblNextVip;
	private UILabel mLblItem;
	private UILabel mLblName;
	private UIGrid mGrid;
	private List<GameObject> mGame;

	private UIButton mBtnClose;
	private UIButton mBtnRecharge;

	private UILabel mLblItemNullDesc;

	private static MoneyAlert mInstance = null;
	protected override void Start() {
		UISprite box = UnityHelper.GetSprite(transform, "BoxCollider");
		box.height = (int)Config.RealHeight;
		box.transform.localPosition = Vector3.zero;
		
		Transform popup = UnityHelper.Get<Transform>(transform, "Popup");
		popup.localPosition = Vector3.zero;
		mLblTittle = UnityHelper.GetLabel(transform, "Popup/Background/LabelTittle");

		mLblPoint = UnityHelper.GetLabel(transform, "Popup/Background/LabelPoint");
		mLblVipPoint = UnityHelper.GetLabel(mLblPoint, "LabelVipPoint");
		mLblVip = UnityHelper.GetLabel(transform, "Popup/Background/LabelVIP");
		mLblNowVip = UnityHelper.GetLabel(mLblVip, "Label");
		mLblVipDesc = UnityHelper.GetLabel(transform, "Popup/Background/LabelVipDesc");
		mLblNextVip = UnityHelper.GetLabel(mLblVipDesc,"Label");

		mLblItem = UnityHelper.GetLabel(transform, "Popup/Background/Item/ItemTittle/LabelVip");
		mLblName = UnityHelper.GetLabel(transform, "Popup/Background/Item/ItemTittle/Label");
		mGrid = UnityHelper.Get<UIGrid>(transform, "Popup/Background/Item/ScorllView/Grid");
		mGame = new List<GameObject>();

		mBtnClose = UnityHelper.GetButton(transform, "Popup/Background/BtnClose");
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);

		mBtnRecharge = UnityHelper.GetButton(transform, "Popup/Background/BtnRecharge");
		EventDelegate.Add(mBtnRecharge.onClick, OnClickRecharge);

		mLblItemNullDesc = UnityHelper.GetLabel(transform,"Popup/Background/Label");
		mLblItemNullDesc.text = "暫未開放";
		mLblItemNullDesc.MakePixelPerfect();
		mLblItemNullDesc.gameObject.SetActive(false);
		
		base.Start();
	}

	private void OnClickRecharge() {
		Close();
		RechargePopup.Show(1);
	}

	private void OnClickClose() {
		Close();
	}

	protected override void CommitData() {
		base.CommitData();
		UserValue value = GlobalModel.GetUser();
		XmlVipLevel xml = XmlModel.Get<XmlVipLevel>(value.vip_lv);
		List<XmlVipLevel> vips = XmlModel.GetAll<XmlVipLevel>();
		int curVip = 0;
		// A vip_lv at or above vips.Count - 1 counts as the maximum. For example, with 11 rows,
		// level 10 or higher takes this branch and the next-level labels are cleared. curVip is
		// vip_lv + 1 on both paths.
		if(value.vip_lv >= vips.Count - 1) {
			curVip = value.vip_lv + 1;
			mLblPoint.text = "您的VIP等級已經達到最高";
			mLblPoint.MakePixelPerfect();
			mLblVipPoint.text = string.Empty;
			mLblVipDesc.text = string.Empty;
			mLblNextVip.text = string.Empty;
		}
		else {
			curVip = value.vip_lv + 1;
			mLblPoint.text = "再儲值";
			mLblPoint.MakePixelPerfect();
			// The remaining top-up is the next level's need_charge minus vip_point. For example,
			// 500 and 320 display 180.
			mLblVipPoint.text = XmlModel.Get<XmlVipLevel>(value.vip_lv + 1).need_charge - value.vip_point + "元寶,";
			mLblVipPoint.MakePixelPerfect();
			mLblVipPoint.transform.localPosition = new Vector3(mLblPoint.width + 5,mLblVipPoint.transform.localPosition.y);
			mLblVipDesc.text = "您將成為";
			mLblVipDesc.MakePixelPerfect();
			// The sentence is chained left to right from the point label's position and widths,
			// with fixed gaps, so it reads as one line.
			mLblVipDesc.transform.localPosition = new Vector3(mLblPoint.transform.localPosition.x + mLblVipPoint.width + mLblPoint.width + 15,mLblVipDesc.transform.localPosition.y,0);
			mLblNextVip.text = "VIP" + (value.vip_lv + 1);
			mLblNextVip.MakePixelPerfect();
			mLblNextVip.transform.localPosition = new Vector3(mLblVipDesc.width + 5,mLblNextVip.transform.localPosition.y,0);
		}
		mLblVip.text = "您當前的VIP等級：";
		mLblVip.MakePixelPerfect();
		mLblNowVip.text = "VIP" + value.vip_lv;
		mLblNowVip.MakePixelPerfect();
		mLblNowVip.transform.localPosition = new Vector3(mLblVip.width + 5,mLblNowVip.transform.localPosition.y);

		mLblTittle.text = "您的元寶不足";
		mLblTittle.MakePixelPerfect();

		// curVip - 1 equals vip_lv. At level 0 or below, the current row's reward_name_desc is
		// centred; otherwise "VIP" plus the next level and a fixed package name are left-aligned.
		if(curVip - 1 <= 0) {
			mLblItem.text = xml.reward_name_desc;
			mLblItem.pivot = UIWidget.Pivot.Center;
			mLblItem.transform.localPosition = new Vector3(-10,0);
			mLblName.text = string.Empty;
		}
		else {
			mLblItem.text = "VIP" + curVip;
			mLblItem.pivot = UIWidget.Pivot.Left;
			mLblItem.transform.localPosition = new Vector3(-100,0);
			mLblName.text = "尊貴禮包";
		}
		mLblItem.MakePixelPerfect();
		mLblName.MakePixelPerfect();
		// The name label starts 10 units past the item label's left-aligned right edge. For
		// example, x -100 and width 80 put it at -10.
		mLblName.transform.localPosition = new Vector3(mLblItem.transform.localPosition.x + mLblItem.width + 10,mLblName.transform.localPosition.y);

		ArrayList datas = new ArrayList();
		// rewards_desc holds '|'-separated "bid,id,num" entries. With one entry or none, only the
		// placeholder label is shown and no icons are built.
		string[] skills = xml.rewards_desc.Split('|');
		if(skills.Length > 1) {
			mLblItemNullDesc.gameObject.SetActive(false);
			for(int i = 0;i< skills.Length;i++) {
				string[] reward = skills[i].Split(',');
				
				ResourceValue val = new ResourceValue();
				val.bid = int.Parse(reward[0]);
				val.id = int.Parse(reward[1]);
				val.num = int.Parse(reward[2]);
				// Maps bid to the ctype string the goods renderer uses. A bid outside 1 to 12
				// leaves ctype unset.
				switch(val.bid) {
				case 1:
					val.ctype = "item";
					break;
				case 2:
					val.ctype = "item_freagment";
					break;
				case 3:
					val.ctype = "treasure";
					break;
				case 4:
					val.ctype = "treasure_freagment";
					break;
				case 5:
					val.ctype = "dress";
					break;
				case 6:
					val.ctype = "item_consume";
					break;
				case 7:
					val.ctype = "hero";
					break;
				case 8:
					val.ctype = "hero_fragment";
					break;
				case 9:
					val.ctype = "resource";
					break;
				case 10:
					val.ctype = "star_gift";
					break;
				case 11:
					val.ctype = "box";
					break;
				case 12:
					val.ctype = "genuine_energy";
					break;
				}
				datas.Add(val.ToValue());
			}
		}
		else {
			mLblItemNullDesc.gameObject.SetActive(true);
		}

		// Icons from the previous commit are destroyed first, so repeated Shows replace the grid
		// instead of stacking icons onto it.
		for(int i = 0; i < mGame.Count; i ++) {
			Destroy(mGame[i].gameObject);
		}
		mGame.Clear();
		
		for(int i = 0; i < datas.Count; i ++) {
			GameObject obj = AssetManager.LoadAtControls("GoodsItemRenderer");
			GameObject go = Instantiate(obj) as GameObject;
			go.transform.parent = mGrid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			UIGoodsItemRenderer renderer = go.GetComponent<UIGoodsItemRenderer>();
			renderer.Data = datas[i];
			mGame.Add(go);
		}
		
		// Asks UIGrid to lay out the new children.
		mGrid.repositionNow = true;
	}

	public static void Show() {
		if(mInstance == null) {
			
			GameObject obj = AssetManager.LoadAtControls("MoneyAlert");
			GameObject go = Instantiate(obj) as GameObject;
			mInstance = go.GetComponent<MoneyAlert>();
			mInstance.Open();
		}
		// Runs even for an existing instance, so every Show refreshes the data.
		mInstance.InvalidNow();
	}

	public	void Open ()
	{
		PopupManager.AddPopup(gameObject, false, false);
	}
	
	public	void Close ()
	{
		PopupManager.RemovePopup(gameObject);
	}
}
