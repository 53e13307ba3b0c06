/*
 * Confirm panel for resetting the catch count. Show and Hide toggle the panel; Confirm raises
 * click_reset_catch_confirm through onTrigger, and the listener sends any request. CommitData
 * builds the texts from the list's reset_num and the VIP config for the user's level.
 */
using UnityEngine;

public class UIGhostResetCatchPanel : UIScriptBehaviour {

	private UILabel mDesc1;
	private UILabel mDesc2;
	private UILabel mDesc3;
	private UIButton mCancel;
	private UIButton mConfirm;
	private UIAddSpriteAtLabel mAddSprite;

	protected override void Start () {
		InitView();
		InitEvent();
		base.Start();
	}

	private void InitView() {
		mDesc1 = UnityHelper.GetLabel(transform, "Description/Desc1");
		mDesc2 = UnityHelper.GetLabel(transform, "Description/Desc2");
		mDesc3 = UnityHelper.GetLabel(transform, "Description/Desc3");
		mCancel = UnityHelper.GetButton(transform, "Cancel");
		mConfirm = UnityHelper.GetButton(transform, "Confirm");
		mAddSprite = mDesc2.GetComponent<UIAddSpriteAtLabel>();
	}

	private void InitEvent() {
		EventDelegate.Add(mCancel.onClick, OnClickCancel);
		EventDelegate.Add(mConfirm.onClick, OnClickConfirm);
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		OnClickCancel();
	}

	private void OnClickCancel() {
		gameObject.SetActive(false);
	}

	private void OnClickConfirm() {
		if (onTrigger != null) {
			onTrigger("click_reset_catch_confirm", true);
		}
	}

	protected override void CommitData() {
		GhostListValue vo = (GhostListValue)mData;
		XmlVip xml = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
		if (vo != null) {
			if (xml.ghost_reload_limit == 0) {
				mDesc1.text = "[00ff00]重置可再次領取抓怪人獎勵[-]";
				mDesc2.text = "提高vip等級能增加次數";
				mDesc3.text = "[ffff00]您是VIP" + GlobalModel.GetUser().vip_lv + "的玩家,今天還可重置：[-][00ff00]" + (xml.ghost_reload_limit - vo.reset_num) + "次[-]";
			} else {
				// The cost string holds one '|' entry per reset; the second comma field of an
				// entry is the price shown.
				string[] forNumArr = xml.ghost_reload_cost.Split('|');
				string[] forNum = null;
				// Once reset_num has reached the limit, the entry indexed reset_num - 1 is used.
				// Example: limit 3 with reset_num 3 reads entry 2, and reset_num 1 reads entry 1.
				if (vo.reset_num >= xml.ghost_reload_limit) {
					forNum = forNumArr[vo.reset_num - 1].Split(',');
				} else {
					forNum = forNumArr[vo.reset_num].Split(',');
				}
				mDesc1.text = "[00ff00]重置可再次領取抓怪人獎勵[-]";
				if (xml.ghost_reload_limit == vo.reset_num) {
					mDesc2.text = "本日重置次數已用完,提高vip等級能增加次數";
				} else {
					mDesc2.text = "是否花費 {daoju_05}[FFFF00]" + forNum[1] + "[-]進行重置?";
				}
				mDesc3.text = "[ffff00]您是VIP" + GlobalModel.GetUser().vip_lv + "的玩家,今天還可重置：[-][00ff00]" + (xml.ghost_reload_limit - vo.reset_num) + "次[-]";
				// Refreshed after Desc2 is set so that the sprite component processes the new
				// text.
				mAddSprite.Refresh();
			}
		}
	}
}
