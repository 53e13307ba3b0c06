/*
 * Shows a read-only view of one stone in a single shared popup: its name, wash count and each wash
 * attribute graded by colour against its max. It takes no handler; Confirm and Close only destroy
 * it, and Show passes uiBlackClose: true to PopupManager.
 */
using UnityEngine;
using System;

public class StoneRewardPopup : UIScriptBehaviour {

	private static StoneRewardPopup mInstance = null;
	
	private UILabel mName;
	private UILabel mAttribute;
	private UIStoneIconRender mRender;
	
	protected override void Start() {
		mName = UnityHelper.GetLabel(transform, "Popup/Name");
		mAttribute = UnityHelper.GetLabel(transform, "Popup/Attribute");
		mRender = UnityHelper.Get<UIStoneIconRender>(transform, "Popup/IconRender");

		var btnConfirm = UnityHelper.GetButton(transform, "Popup/Confirm");
		var btnClose = UnityHelper.GetButton(transform, "Popup/Close");

		EventDelegate.Add(btnConfirm.onClick, OnClickClose);
		EventDelegate.Add(btnClose.onClick, OnClickClose);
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
			// The +N after the name is the number of wash attributes.
			mName.text = ColorConfig.GetColorStr(staticData.quality) + staticData.name + "[ffff00]+" + stone.wash_add.Length;
			var position = mName.transform.localPosition;
			position.x += mName.width/2;

			var str = string.Empty;
			for (int i = 0; i < stone.wash_add.Length; i++) {
				var type = stone.wash_add[i].type;
				// As in the refine popup, each value is divided by cu, and a max containing % is
				// compared against percent times 100.
				var percent = stone.wash_add[i].value/stone.wash_add[i].cu;
				var numType = XmlModel.Get<XmlNumericBaseCell>(type);
				if(numType == null) {
					continue;
				}
				if(str != string.Empty) {
					str += "\n";
				}
				var maxValue = GetMaxString(type, staticData.stat_max);
				str += GetColorString(maxValue.Contains("%") ? percent*100 : percent, maxValue.Replace("%", string.Empty));
				str += numType.display_st + "+" + ( numType.num_type == 2 ? percent*100 : (numType.num_type == 3 ? percent*100 : percent));
				if((numType.num_type == 2 || numType.num_type == 3)) {
					str += "%";
				}
				if(maxValue != string.Empty) {
					str += " [00ff00](最大" + maxValue + ")[-]";
				}
			}
			mAttribute.text = str;
		}
	}

	/// <summary>
	/// Returns the max text of the first matching type,max pair in the |-separated stat_max, or an
	/// empty string, which also suppresses the green max note.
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
	/// Grades value/max into colour levels 2 to 6 in 25% steps; a zero or unparsable max gives
	/// level 2.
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

	private void OnClickClose() {
		Destroy(gameObject);
	}

	public static void Show(StoneValue value) {
		if(mInstance == null) {
			var obj = AssetManager.LoadAtModule("StoneRewardPopup", "Stone");
			var go = Instantiate(obj) as GameObject;
			PopupManager.AddPopup(go, uiBlackClose: true);
			// Reused while alive; a destroyed popup compares equal to null under Unity's equality,
			// so a new one is built.
			mInstance = go.GetComponent<StoneRewardPopup>();
		}
		mInstance.Data = value;
	}

	public static void Hide() {
		if(mInstance != null) {
			mInstance.OnClickClose();
			mInstance = null;
		}
	}	
}
