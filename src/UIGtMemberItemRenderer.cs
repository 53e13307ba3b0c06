/*
 * Row for one crew member in the team window. CommitData shows the hero icon, name and battle_num.
 * Depending on have_call, it shows either the selection toggle or the already-called label with
 * the silver buy button. Toggling writes selected and raises Selected_teammate. The buy button
 * opens GrabTeamBuyPopup for this member, and the line-up button opens CheckFormationPopup with
 * the member's user_id.
 */
using UnityEngine;

public class UIGtMemberItemRenderer : UIItemRenderer {

	private UIGoodsItemRenderer mGoods;
	private UILabel mName;
	private UILabel mFightLabel;
	private UIButton mLineUpBtn;//布阵
	private UIToggle mCheckToggle;
	private UILabel mConveneLabel;
	private UIGrid mGrid;
	private UIButton mBtnBuy;

	protected override void Start ()
	{
		this.mGoods = UnityHelper.Get<UIGoodsItemRenderer>(this.transform , "GoodsItemRenderer");
		this.mName = UnityHelper.GetLabel(this.transform , "Name");
		this.mName.transform.localPosition = new Vector3(-134,this.mName.transform.localPosition.y);
		this.mFightLabel = UnityHelper.GetLabel(this.transform , "FightLabel");
		this.mConveneLabel = UnityHelper.GetLabel(this.transform , "ConveneLabel");
		this.mConveneLabel.text = "已召集過";
		this.mCheckToggle = UnityHelper.Get<UIToggle>(this.transform , "CheckToggle");
		EventDelegate.Add(this.mCheckToggle.onChange, OnCheckChange);

		this.mGrid = UnityHelper.Get<UIGrid>(this.transform , "Grid");
		this.mLineUpBtn = UnityHelper.GetButton(this.mGrid.transform , "LineUpBtn");
		EventDelegate.Add(this.mLineUpBtn.onClick, OnLineUp);

		this.mBtnBuy = UnityHelper.GetButton(this.mGrid.transform , "BtnBuy");
		EventDelegate.Add(this.mBtnBuy.onClick, this.OnClickBuy);

		// Hidden until CommitData finds a member with have_call set.
		this.mBtnBuy.gameObject.SetActive(false);
		UILabel lbBuy =UnityHelper.GetLabel(this.mBtnBuy.transform, "Label");
		lbBuy.fontSize = 18;
		lbBuy.text = "銀幣召集";
		lbBuy.MakePixelPerfect();
		base.Start ();
	}

	private void OnClickBuy()
	{
		GrabTeamBuyPopup.Show(this.mData);
	}

	protected override void CommitData()
	{
		if(this.mData != null)
		{
			MyCrewInfoValue value = this.mData as MyCrewInfoValue;

			ResourceValue resValue = new ResourceValue();
			resValue.id = value.img_id;
			resValue.ctype = "hero";
			this.mGoods.Data = resValue.ToValue();

			this.mName.text = value.nick_name;
			this.mFightLabel.text = value.battle_num.ToString();
			// have_call swaps the toggle for the label and buy button, so only members not yet
			// called can be ticked.
			this.mCheckToggle.gameObject.SetActive(!value.have_call);
			this.mConveneLabel.gameObject.SetActive(value.have_call);
			this.mBtnBuy.gameObject.SetActive(value.have_call);
			// The toggle mirrors selected, where 1 means ticked; setting it here can fire onChange
			// and so run OnCheckChange.
			this.mCheckToggle.value = value.selected == 1;
			this.mGrid.repositionNow = true;
		}
	}

	private void OnLineUp()
	{
		AudioManager.PlayButtonSound();
		MyCrewInfoValue value = this.mData as MyCrewInfoValue;
		CheckFormationPopup.Show(value.user_id);
	}

	private void OnCheckChange()
	{
		MyCrewInfoValue value = this.mData as MyCrewInfoValue;
		// Nothing is raised while no member is bound.
		if(value == null)
			return;

		if(this.mCheckToggle.value)
		{
			value.selected = 1;
		}
		else
		{
			value.selected = 0;
		}

		this.eventHandler("Selected_teammate", value);
	}
}
