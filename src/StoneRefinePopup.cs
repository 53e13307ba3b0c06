/*
 * Lets the player choose which wash attributes of a stone to lock before refining it, showing each
 * attribute, the lock toggles and the matching cost. Each locker sprite stands for the attribute
 * at the same index and switches between the lock and unlock sprite names. The lock count picks
 * the price from casting_cost, and the locked indices form the lock string. Refine sends DoRefine
 * with that string and the stone's etid through onTrigger and leaves the popup open.
 */
using UnityEngine;
using System;

public class StoneRefinePopup : UIScriptBehaviour {

	private static StoneRefinePopup mInstance = null;
	
	private UILabel mName;
	private UILabel mAttribute;
	private UILabel mCost;
	private UIStoneIconRender mRender;
	/// <summary>
	/// Locker sprites in child order; index i belongs to wash_add[i].
	/// </summary>
	private UISprite[] mLocker;
	
	protected override void Start() {
		mName = UnityHelper.GetLabel(transform, "Name");
		mAttribute = UnityHelper.GetLabel(transform, "Attribute");
		mCost = UnityHelper.GetLabel(transform, "Cost/Value");
		mRender = UnityHelper.Get<UIStoneIconRender>(transform, "IconRender");
		// 獲取鎖定按鈕
		var locker = UnityHelper.GetObject(transform, "Locker");
		mLocker = locker.GetComponentsInChildren<UISprite>();
		for (int i = 0; i < mLocker.Length; i++) {
			UIEventListener.Get(mLocker[i].gameObject).onClick = OnClickLocker;
		}

		var btnRefine = UnityHelper.GetButton(transform, "Refine");
		var btnClose = UnityHelper.GetButton(transform, "Close");

		EventDelegate.Add(btnRefine.onClick, OnClickRefine);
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
			mName.text = ColorConfig.GetColorStr(staticData.quality) + staticData.name + "[ffff00]+" + stone.wash_add.Length;
			var position = mName.transform.localPosition;
			position.x += mName.width/2;

			for (int i = 0; i < mLocker.Length; i++) {
				// One locker is shown per attribute; hidden lockers are ignored by the lock count
				// and the lock string.
				mLocker[i].gameObject.SetActive(i < stone.wash_add.Length);
			}

			var str = string.Empty;

			// 解析精鑄屬性
			for (int i = 0; i < stone.wash_add.Length; i++) {
				var type = stone.wash_add[i].type;
				// Each attribute shows value divided by cu; when the max text carries %, the
				// colour grade compares percent times 100 with it.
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
				// num_type 2 and 3 both show percent times 100 with %; the max, when found, is
				// appended in green.
				str += numType.display_st + "+" + ( numType.num_type == 2 ? percent*100 : (numType.num_type == 3 ? percent*100 : percent));
				if((numType.num_type == 2 || numType.num_type == 3)) {
					str += "%";
				}
				if(maxValue != string.Empty) {
					str += " [00ff00](最大" + maxValue + ")[-]";
				}
			}
			mAttribute.text = str;
			mCost.text = GetCostPrice().ToString();
		}
	}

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

	private int GetLockCount() {
		int count = 0;
		for (int i = 0; i < mLocker.Length; i++) {
			if(mLocker[i].gameObject.activeSelf && mLocker[i].spriteName == "lock") {
				count++;
			}
		}
		return count;
	}

	private string GetLockString() {
		var str = string.Empty;
		for (int i = 0; i < mLocker.Length; i++) {
			if(mLocker[i].gameObject.activeSelf && mLocker[i].spriteName == "lock") {
				// Locked positions are written 1-based and joined with no separator: lockers 0 and
				// 2 locked give "13".
				str += (i+1);
			}
		}
		return str;
	}

	private int GetCostPrice() {
		int lockCount = GetLockCount();
		var stone = mData as StoneValue;
		var staticData = XmlModel.Get<XmlFushi>(stone.item_id);
		// casting_cost is a |-list of lockCount,cost pairs; the first pair whose count equals the
		// current lock count gives the price, and no match gives 0.
		var castingCost = staticData.casting_cost.Split('|');
		for (int i = 0; i < castingCost.Length; i++) {
			var lockCost = castingCost[i].Split(',');
			var lock0 = int.Parse(lockCost[0]);
			if(lockCount == lock0) {
				return int.Parse(lockCost[1]);
			}
		}
		return 0;
	}

	private void OnClickLocker(GameObject go) {
		var sprite = go.GetComponent<UISprite>();
		if(sprite.spriteName == "unlock") {
			var stone = mData as StoneValue;
			var lockCount = GetLockCount();
			// At least one attribute must stay unlocked: with three attributes and one locked, a
			// second lock passes (2 < 3), but a third is refused (3 >= 3).
			if(lockCount+1 >= stone.wash_add.Length) {
				LabelAlert.Show("請至少解鎖一項精鑄屬性");
				return;
			}
			sprite.spriteName = "lock";
		} else {
			sprite.spriteName = "unlock";
		}
		// The price depends on the lock count, so it is refreshed after each accepted toggle.
		mCost.text = GetCostPrice().ToString();
	}

	private void OnClickRefine() {
		var stone = mData as StoneValue;
		var param = new ASObject();
		param["lock"] = GetLockString();
		// The lock and etid keys are the ones the package controller's OnTypeEvent reads.
		param["etid"] = stone.etid;
		if(onTrigger != null) {
			onTrigger.Invoke("DoRefine", param);
		}
	}

	private void OnClickClose() {
		Destroy(gameObject);
	}

	public static void Show(StoneValue value, TypeEventHandler handler = null) {
		if(mInstance == null) {
			var obj = AssetManager.LoadAtModule("StoneRefinePopup", "Stone");
			var go = Instantiate(obj) as GameObject;
			PopupManager.AddPopup(go);
			mInstance = go.GetComponent<StoneRefinePopup>();
		}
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
