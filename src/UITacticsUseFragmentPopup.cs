/*
 * Popup for choosing how many fragments to use. CommitData shows the owned count and name, and it
 * sets the upper bound from the owned count and Need. OnChange keeps the typed amount within
 * bounds, and the buttons step it by 1 or 10. Confirm reports the amount as "use_fragment" through
 * onTrigger and then hides the popup.
 */
using UnityEngine;

/// <summary>
/// 陣法使用碎片彈出框
/// </summary>
public class UITacticsUseFragmentPopup : UIScriptBehaviour
{
	// 擁有碎片的數量
	UILabel mNumber;

	// 碎片名稱
	UILabel mName;

	// 輸入框
	UIInput mInput;

	// 最大數量
	int mMax = 0;

	// 需求數量
	int mNeed = 0;

	/// <summary>
	/// Set Need before the data is committed, since CommitData reads it to compute mMax.
	/// </summary>
	public int Need {
		set {
			mNeed = value;
		}
	}

	protected override void Start ()
	{
		mNumber = UnityHelper.GetLabel (transform, "Form/Number");
		mName = UnityHelper.GetLabel (transform, "Form/Name");
		mInput = UnityHelper.Get<UIInput> (transform, "Form/Input");
		UIButton reduceButton = UnityHelper.GetButton (transform, "Form/Reduce");
		UIButton reduce10Button = UnityHelper.GetButton (transform, "Form/Reduce10");
		UIButton increaseButton = UnityHelper.GetButton (transform, "Form/Increase");
		UIButton increase10Button = UnityHelper.GetButton (transform, "Form/Increase10");
		UIButton confirm = UnityHelper.GetButton (transform, "Confirm");
		UIButton cancel = UnityHelper.GetButton (transform, "Cancel");
		UIButton closeButton = UnityHelper.GetButton (transform, "Close");

		EventDelegate.Add (mInput.onChange, OnChange);
		EventDelegate.Add (reduceButton.onClick, OnReduce);
		EventDelegate.Add (reduce10Button.onClick, OnReduce10);
		EventDelegate.Add (increaseButton.onClick, OnIncrease);
		EventDelegate.Add (increase10Button.onClick, OnIncrease10);
		EventDelegate.Add (confirm.onClick, OnConfirm);
		EventDelegate.Add (cancel.onClick, OnCancel);
		EventDelegate.Add (closeButton.onClick, OnClose);

		base.Start ();
	}

	protected override void CommitData ()
	{
		TacticsFragmentValue data = mData as TacticsFragmentValue;
		if (data != null) {
			XmlFormationFragment fragmentData = XmlModel.Get<XmlFormationFragment> (data.item_id);
			mNumber.text = "共擁有 [ffff00]" + data.num + "[-] 個";
			mName.text = fragmentData.name;
			mInput.value = "1";
			// The upper bound is the smaller of owned and needed, and never below 0; owning 7 with
			// 5 needed gives 5.
			mMax = Mathf.Max (0, Mathf.Min (data.num, mNeed));
		}
	}

	/// <summary>
	/// Text that does not parse becomes 0 and is then raised to 1, so "abc" turns into "1". "9"
	/// with mMax 5 becomes "5". When mMax is 0 the result is still 1.
	/// </summary>
	private void OnChange ()
	{
		int p = 0;
		int.TryParse (mInput.value, out p);
		mInput.value = Mathf.Max (Mathf.Min (p, mMax), 1).ToString ();
	}

	/// <summary>
	/// 執行減少1數量操作
	/// </summary>
	private void OnReduce ()
	{
		int value = int.Parse (mInput.value);
		value--;
		mInput.value = value.ToString ();
	}

	/// <summary>
	/// 執行減少10數量操作
	/// </summary>
	private void OnReduce10 ()
	{
		int value = int.Parse (mInput.value);
		value -= 10;
		mInput.value = value.ToString ();
	}

	/// <summary>
	/// 執行添加1數量操作
	/// </summary>
	private void OnIncrease ()
	{
		int value = int.Parse (mInput.value);
		value++;
		mInput.value = value.ToString ();
	}

	/// <summary>
	/// 執行添加10數量操作
	/// </summary>
	private void OnIncrease10 ()
	{
		int value = int.Parse (mInput.value);
		value += 10;
		mInput.value = value.ToString ();
	}

	/// <summary>
	/// 確認執行事件
	/// </summary>
	private void OnConfirm ()
	{
		int value = int.Parse (mInput.value);
		if (onTrigger != null) {
			// The parsed amount is sent before the popup hides.
			onTrigger ("use_fragment", value);
		}
		OnClose ();
	}

	/// <summary>
	/// 取消執行事件
	/// </summary>
	private void OnCancel ()
	{
		OnClose ();
	}

	/// <summary>
	/// 關閉
	/// </summary>
	private void OnClose ()
	{
		// The popup is deactivated rather than destroyed, so it can be shown again with new data.
		gameObject.SetActive (false);
	}
}
