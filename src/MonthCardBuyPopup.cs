/*
 * Singleton popup that shows a reward item list with confirm and close buttons. The
 * List<ResourceValue> overload of Show converts each entry with ToValue into a ListCollection and
 * hands it to the ListCollection overload. That overload creates and opens the prefab on first
 * use, stores the data, both label strings and the handler, then calls InvalidNow so CommitData
 * writes them into the labels and list. Confirm passes the stored data to the handler before
 * closing. Close clears the static instance, so the next Show builds a new popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MonthCardBuyPopup : UIAutoCommitBehaviour
{
	private UIButton mClose;
	private UIButton mConfirm;
	private UILabel mHavePayLabel;
	private UILabel mNeedGoldLabel;
    private UILabel mSpendLabel;
	private UIListContent mList;
	private ArrayList Data;
    public EventHandler handler;
    public string havePayStr;
    public string needGoldStr;
	
	protected override void Start() {
		mClose = UnityHelper.GetButton(transform, "Popup/Background/Close");
		mConfirm = UnityHelper.GetButton(transform, "Popup/Confirm");
		mHavePayLabel = UnityHelper.GetLabel(transform, "Popup/NeedGoldLabel/HavePayLabel");
        mNeedGoldLabel = UnityHelper.GetLabel(transform, "Popup/NeedGoldLabel/NeedGoldLabel");
        mSpendLabel = UnityHelper.GetLabel(transform, "Popup/SpendLabel");
        // The spend label gets fixed text here, and CommitData never changes it.
        mSpendLabel.text = "花費:30";
		mList = UnityHelper.Get<UIListContent>(transform, "Popup/RewardInfo/ScrollView/ListContent");

        mList.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
		
		EventDelegate.Add(mClose.onClick, OnClose);
		EventDelegate.Add(mConfirm.onClick, OnConfirm);
		
		base.Start();
	}
	
	protected override void CommitData() {
		if (Data != null) {
            // An empty string, the Show default, keeps the text the label already has.
            if (havePayStr != string.Empty)
            {
                mHavePayLabel.text = havePayStr;
            }
            if (needGoldStr != string.Empty)
            {
                mNeedGoldLabel.text = needGoldStr;
            }

			// Show stores a ListCollection in this ArrayList field, so the cast gives back that
			// same list.
			mList.DataProvider = Data as ListCollection;
		}
	}

	private void OnConfirm() {
		AudioManager.PlayButtonSound();
        if (handler != null)
        {
            // The handler receives the data list before Close sets Data to null.
            handler.Invoke(Data);
        }
		Close();
	}

	private void OnClose() {
		AudioManager.PlayButtonSound();
		Close();
	}

	public void Open() {
		PopupManager.AddPopup(gameObject, true, true);
	}

	public void Close() {
		Data = null;
		// Clearing the static reference makes the next Show instantiate a fresh popup instead of
		// reusing this one.
		mInstance = null;
		handler = null;
		PopupManager.RemovePopup(gameObject, true);
	}

	private static MonthCardBuyPopup mInstance = null;
    public static void Show(List<ResourceValue> data, string havepay = "", string needgold = "", EventHandler handler = null)
    {
        if (data == null)
        {
            return ;
        }
        ListCollection Data = new ListCollection();

        for (int i = 0; i < data.Count; i++)
        {
            // Entries with bid 9 have their ctype changed to resource before conversion; this
            // changes the caller's own list items.
            if (data[i].bid == 9)
            {
                data[i].ctype = "resource";
            }
            object value = data[i].ToValue();
            // Entries whose ToValue returns null are dropped, so the shown list can be shorter
            // than the input.
            if (value != null)
            {
                Data.Add(value);
            }
        }
        Show(Data, havepay, needgold, handler);
    }
    public static void Show(ListCollection data, string havepay = "", string needgold = "", EventHandler handler = null) {
		// While an instance exists, a later Show only replaces its data, strings and handler and
		// redraws.
		if (mInstance == null) {
			GameObject go = AssetManager.LoadAtModule("MonthCardBuyPopup", "MonthCard");
            mInstance = (Instantiate(go) as GameObject).GetComponent<MonthCardBuyPopup>();
			mInstance.Open();
		}
		mInstance.Data = data;
        mInstance.havePayStr = havepay;
        mInstance.needGoldStr = needgold;
        mInstance.handler = handler;
		mInstance.InvalidNow();
	}

	public static void Hide() {
		if (mInstance != null) {
			mInstance.Close();
		}
	}

	/// <summary>
	/// Opens item details only for clickGoodsItem events that carry non-null data.
	/// </summary>
	private void OnShowItem(string type, object data) {
		if (type == "clickGoodsItem" && data != null) {
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
}
