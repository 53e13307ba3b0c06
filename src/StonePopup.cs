/*
 * Shows one stone's details in a single shared popup: colour-graded wash attributes, suit bonuses
 * and action buttons. Show creates or reuses the instance and sets mIsCheck, Data and onTrigger.
 * The buttons only raise ShowUpgrade, DropStone or ShowListPopup through onTrigger and then close.
 * With isCheck true, only Confirm is shown, giving a view-only popup.
 */
using UnityEngine;
using System;

public class StonePopup : UIScriptBehaviour {

	/// <summary>
	/// After Destroy, Unity's overloaded equality makes this reference compare equal to null, so
	/// the next Show builds a new popup.
	/// </summary>
	private static StonePopup mInstance = null;
	
	private UILabel mName;
	private UILabel mAttribute;
	private UILabel mAttribute2;
	private UILabel mSuitAttribute;
	private UIStoneIconRender mRender;
	private UILabel mLevel;
	private bool mIsCheck;

	protected override void Start() {
		mName = UnityHelper.GetLabel(transform, "Name");
		mAttribute = UnityHelper.GetLabel(transform, "Attribute");
		mAttribute2 = UnityHelper.GetLabel(transform, "Attribute2");
		mSuitAttribute = UnityHelper.GetLabel(transform, "SuitAttribute");
		mRender = UnityHelper.Get<UIStoneIconRender>(transform, "IconRender");
		mLevel = UnityHelper.GetLabel(transform, "IconRender/Level");
		
		var btnUpgrade = UnityHelper.GetButton(transform, "Upgrade");
		var btnDrop = UnityHelper.GetButton(transform, "Drop");
		var btnReplace = UnityHelper.GetButton(transform, "Replace");
		var btnConfirm = UnityHelper.GetButton(transform, "Confirm");
		var btnClose = UnityHelper.GetButton(transform, "Close");

		EventDelegate.Add(btnUpgrade.onClick, OnClickUpgrade);
		EventDelegate.Add(btnDrop.onClick, OnClickDrop);
		EventDelegate.Add(btnReplace.onClick, OnClickReplace);
		EventDelegate.Add(btnConfirm.onClick, OnClickClose);
		EventDelegate.Add(btnClose.onClick, OnClickClose);

		// Show sets mIsCheck right after Instantiate, and Unity calls Start later, before the
		// object's first frame, so the value is already in place here.
		btnUpgrade.gameObject.SetActive(!mIsCheck);
		btnDrop.gameObject.SetActive(!mIsCheck);
		btnReplace.gameObject.SetActive(!mIsCheck);
		btnConfirm.gameObject.SetActive(mIsCheck);
		base.Start();
	}

	protected override void CommitData() {
		var stone = mData as StoneValue;
		if(stone != null) {
			var staticData = XmlModel.Get<XmlFushi>(stone.item_id);
			if(staticData == null) {
				return;
			}
			mRender.Data = stone;
			mName.text = ColorConfig.GetColorStr(staticData.star) + staticData.name;
			mLevel.text = stone.level.ToString();
			var position = mName.transform.localPosition;
			position.x += mName.width/2;

			var str = string.Empty;
			// The first wash entry goes to mAttribute and the rest to mAttribute2; entries whose
			// type has no XmlNumericBaseCell are left out.
			var numButton = XmlModel.Get<XmlNumericBaseCell>(stone.wash_add[0].type);
			if(numButton != null) {
				if(str != string.Empty) {
					str += "\n";
				}
				var maxValue = GetMaxString(stone.wash_add[0].type, staticData.stat_max);
				str += GetColorString(stone.wash_add[0].value, maxValue.Replace("%", string.Empty));
				// num_type 2 shows the value times 100 and num_type 3 the value over 10, both with
				// %: 0.05 of type 2 reads +5%, and 50 of type 3 reads +5%. Other types show the
				// raw value.
				str += numButton.display_st + "+" + (numButton.num_type == 2 ? stone.wash_add[0].value*100 : (numButton.num_type == 3 ? stone.wash_add[0].value/10 : stone.wash_add[0].value));
				if((numButton.num_type == 2 || numButton.num_type == 3)) {
					str += "%";
				}
				mAttribute.text = str;
			}

			str = string.Empty;
			for (int i = 1; i < stone.wash_add.Length; i++) {
				var type = stone.wash_add[i].type;
				var numType = XmlModel.Get<XmlNumericBaseCell>(type);
				if(numType == null) {
					continue;
				}
				if(str != string.Empty) {
					str += "\n";
				}
				var maxValue = GetMaxString(type, staticData.stat_max);
				str += GetColorString(stone.wash_add[i].value, maxValue.Replace("%", string.Empty));
				str += numType.display_st + "+" + (numType.num_type == 2 ? stone.wash_add[i].value*100 : (numType.num_type == 3 ? stone.wash_add[i].value/10 : stone.wash_add[i].value));
				if((numType.num_type == 2 || numType.num_type == 3)) {
					str += "%";
				}
			}
			mAttribute2.text = str;

			var fushiSet = XmlModel.Get<XmlFushiSet>(staticData.suit);
			// suit_desc holds the bonuses separated by |; the first is labelled 2件套, the second
			// 4件套, and every later one 6件套.
			var suitDesc = fushiSet.suit_desc.Split('|');
			str = string.Empty;
			for (int i = 0; i < suitDesc.Length; i++) {
				if(str != string.Empty) {
					str += "\n";
				}
				if(i == 0) {
					str += "2件套:";
				} else if(i == 1) {
					str += "4件套:";
				} else {
					str += "6件套:";
				}
				str += suitDesc[i];
			}
			mSuitAttribute.text = str;
		}
	}

	/// <summary>
	/// stat_max is a |-separated list of type,max pairs. The max text of the first pair whose type
	/// matches is returned, so "101,50|102,10%" with type 102 gives "10%". Pairs with fewer than
	/// two parts are skipped, and no match returns an empty string.
	/// </summary>
	private string GetMaxString(int type, string maxArgs) {
		var maxAttrs = maxArgs.Split('|');
		for (int i = 0; i < maxAttrs.Length; i++) {
			var attr = maxAttrs[i].Split(',');
			if(attr.Length < 2) {
				continue;
			}
			var attrType = int.Parse(attr[0]);
			if(attrType == type) {
				return attr[1];
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Grades value against max: below 25% gives colour level 2, below 50% gives 3, below 75% gives
	/// 4, below 100% gives 5, otherwise 6. Value 30 against max 40 is 0.75, so level 5. An empty or
	/// unparsable max leaves 0 and gives level 2.
	/// </summary>
	private string GetColorString(float value, string maxStr) {
		float maxValue = 0;
		float.TryParse(maxStr, out maxValue);
		if(maxValue == 0) {
			return ColorConfig.GetColorStr(2);
		}
		var percent = value/maxValue;
		if(percent < 0.25f) {
			return ColorConfig.GetColorStr(2);
		} else if(percent < 0.5f) {
			return ColorConfig.GetColorStr(3);
		} else if(percent < 0.75f) {
			return ColorConfig.GetColorStr(4);
		} else if(percent < 1) {
			return ColorConfig.GetColorStr(5);
		} else {
			return ColorConfig.GetColorStr(6);
		}
	}

	private void OnClickUpgrade() {
		var stone = mData as StoneValue;
		// Level 30 is the cap; a capped stone shows an alert and the popup stays open.
		if(stone.level >= 30) {
			LabelAlert.Show("該符石已滿級，無法進行強化");
			return;
		}
		if(onTrigger != null) {
			onTrigger.Invoke("ShowUpgrade", mData);
		}
		OnClickClose();
	}

	private void OnClickDrop() {
		if(onTrigger != null) {
			onTrigger.Invoke("DropStone", mData);
		}
		OnClickClose();
	}

	private void OnClickReplace() {
		if(onTrigger != null) {
			onTrigger.Invoke("ShowListPopup", mData);
		}
		OnClickClose();
	}

	private void OnClickClose() {
		Destroy(gameObject);
	}

	public static void Show(StoneValue value, bool isCheck = false, TypeEventHandler handler = null) {
		if(mInstance == null) {
			var obj = AssetManager.LoadAtModule("StonePopup", "Stone");
			var go = Instantiate(obj) as GameObject;
			PopupManager.AddPopup(go);
			mInstance = go.GetComponent<StonePopup>();
		}
		mInstance.mIsCheck = isCheck;
		mInstance.Data = value;
		mInstance.onTrigger = handler;
	}

	public static void Hide() {
		if(mInstance != null) {
			mInstance.OnClickClose();
			mInstance = null;
		}
	}	
}
