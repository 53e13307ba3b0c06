/*
 * Shows one shared confirmation popup for spending silver to call a crew member who has already
 * been called. Show creates the popup from its module prefab on first use and registers it with
 * PopupManager. It then assigns the member as Data, and CommitData fills the hero icon, nickname
 * and price from that member. Confirming sends the member's user_id through
 * GrabPearlModel.DoGrabTeamBuyRequest, and either button closes the popup.
 */
using System;
using UnityEngine;

public class GrabTeamBuyPopup : UIScriptBehaviour
{
	private UIButton mBtnClose;
	private UIButton mBntReturn;
	private UIButton mBtnBuy;
	private UILabel mLblPrice;
	private UIGoodsItemRenderer mItem;
	private UILabel mName;

	/// <summary>
	/// The one instance that Show reuses; a new one is created only while this is null.
	/// </summary>
	private static GrabTeamBuyPopup mInstance = null;

	protected override void Start()
	{
		this.mBtnClose = UnityHelper.GetButton(base.transform, "Background/Canvas/BtnClose");
        EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(OnClickClose));

		this.mBntReturn = UnityHelper.GetButton(base.transform, "Background/Canvas/BtnReturn");
        EventDelegate.Add(this.mBntReturn.onClick, new EventDelegate.Callback(OnClickClose));
		UILabel lbRetun = UnityHelper.GetLabel(this.mBntReturn.transform, "Label");
		lbRetun.text = "取消";
		lbRetun.MakePixelPerfect();

		this.mBtnBuy = UnityHelper.GetButton(base.transform, "Background/Canvas/BtnBuy");
        EventDelegate.Add(this.mBtnBuy.onClick, new EventDelegate.Callback(OnClickBuy));
		UILabel lbOK = UnityHelper.GetLabel(this.mBtnBuy.transform, "Label");
		lbOK.text = "確定";
		lbOK.MakePixelPerfect();

		UILabel lblTittle = UnityHelper.GetLabel(base.transform, "Background/Canvas/Tittle/Label");
		lblTittle.text = "[ffff00]銀幣召喚";
		lblTittle.MakePixelPerfect();

		UILabel lblTip = UnityHelper.GetLabel(base.transform, "Background/Canvas/Bg/Label");
		lblTip.text = "[ffff00]召喚玩家:";
		lblTip.MakePixelPerfect();

		UILabel lblPrompt = UnityHelper.GetLabel(base.transform, "Background/Canvas/Bg/LabelPrice");
		lblPrompt.text = "[ffff00]消耗銀幣:";
		lblPrompt.MakePixelPerfect();

		this.mLblPrice = UnityHelper.GetLabel(lblPrompt.transform, "Sprite/Label");
		this.mLblPrice.text = string.Empty;
		this.mLblPrice.MakePixelPerfect();

		GameObject bg = UnityHelper.GetObject(base.transform, "Background/Canvas/Bg");

		// The hero icon is built at runtime from the shared GoodsItemRenderer prefab and parented
		// under Bg. mName is looked up inside that copy, so CommitData needs the mItem and mName
		// set here.
		GameObject goodsItem = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject go = GameObject.Instantiate(goodsItem) as GameObject;
		go.transform.parent = bg.transform;
		go.transform.localPosition = new Vector3(0, 17.5f);
		go.transform.localScale = Vector3.one;
		this.mItem = go.GetComponent<UIGoodsItemRenderer>();
		this.mName = UnityHelper.GetLabel(this.mItem, "Name");

		base.Start();
	}

	private void OnClickBuy()
	{
		MyCrewInfoValue value = (MyCrewInfoValue)this.mData;
		GrabPearlModel model = ModelManager.GetModel<GrabPearlModel>();

		ASObject data = new ASObject();
		data["cuser_id"] = value.user_id;
		// The request carries only cuser_id, and the popup closes right after sending it without
		// waiting for a reply.
		model.DoGrabTeamBuyRequest(data);

		this.Close();
	}

	private void OnClickClose()
	{
		this.Close();
	}

	protected override void CommitData()
	{
		if(this.mData != null)
		{
			MyCrewInfoValue value = (MyCrewInfoValue)this.mData;

			ResourceValue resValue = new ResourceValue();
			resValue.id = value.img_id;
			resValue.ctype = "hero";
			this.mItem.Data = resValue.ToValue();

			this.mName.gameObject.SetActive(false);
			// The name is hidden, then given its text and shown again 0.1 seconds later through
			// UIDelayCall. The delegate captures value, so it uses the member from this call.
			UIDelayCall.Begin(this.gameObject, 0.1f, delegate()
			{
				this.mName.text = value.nick_name;
				this.mName.MakePixelPerfect();
				this.mName.gameObject.SetActive(true);
			});

			// Price is battle_num divided by 20 and rounded up: battle_num 1234 gives 61.7 and
			// shows 62, while 40 gives exactly 2.
			float data = value.battle_num / 20f;
			decimal price = Math.Ceiling(Convert.ToDecimal(data));

			this.mLblPrice.text = price.ToString();
			this.mLblPrice.MakePixelPerfect();
		}
	}

	public static GrabTeamBuyPopup Show(object data)
	{
		if (mInstance == null)
		{
			GameObject go = AssetManager.LoadAtModule("GrabTeamBuyPopup", "GrabPearl");
			go = GameObject.Instantiate(go) as GameObject;
			mInstance = go.GetComponent<GrabTeamBuyPopup>();

			mInstance.Open();
		}

		// Data is set on every call, so calling Show while the popup exists swaps in the new
		// member without creating a second popup.
		mInstance.Data = data;
		return mInstance;
	}

	public void Open()
	{
		PopupManager.AddPopup(this.gameObject, false, false, null);
	}

	public void Close()
	{
		PopupManager.RemovePopup(this.gameObject, true);
	}
}
