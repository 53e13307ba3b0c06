/*
 * Lists the player's stones in a tiled scroll view and narrows the list with five filter popups.
 * Each choice is written into the shared StoneModel, and the list is rebuilt by passing all five
 * stored values to GetStoneByFilter, so the model holds the filter state, not this controller.
 * Start must run before any click handler, since it wires the buttons, fetches the model and finds
 * the labels that the handlers rewrite. Item events go through OnTypeEvent, which also receives
 * the refine popup's request and forwards it to the model.
 */
using UnityEngine;
using System;

public class StonePackageController : UIScriptBehaviour {

	/// <summary>
	/// Button captions; each filter handler rewrites its label with the chosen option's text plus a
	/// ▼ marker.
	/// </summary>
	private UILabel mFilter1;
	private UILabel mFilter2;
	private UILabel mFilter3;
	private UILabel mFilter4;
	private UILabel mFilter5;
	private UIListLayoutTiled mLayout;
	// 系別過濾器
	private UIStoneFilterPopup mSuitFilter;
	// 品質過濾器
	private UIStoneFilterPopup mQualityFilter;
	// 類別過濾器
	private UIStoneFilterPopup mTypeFilter;
	// 等級過濾器
	private UIStoneFilterPopup mLevelFilter;
	private UIStoneFilterPopup mStarFilter;
	// 數據模型
	private StoneModel mModel;

	protected override void Start() {
		var mScrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		// 調整滾動區大小
		var clipRegion = mScrollView.baseClipRegion;
		// The clip height is the screen height less 330, and y is minus half of it so the top edge
		// stays at the panel origin. For RealHeight 1280, w is 950 and y is -475, covering 0 down
		// to -950.
		clipRegion.w = Config.RealHeight - 330;
		clipRegion.y = -clipRegion.w/2;
		mScrollView.baseClipRegion = clipRegion;
		// 獲取列表
		mLayout = UnityHelper.Get<UIListLayoutTiled>(mScrollView, "Layout");
		// 設置項渲染
		mLayout.ItemRenderer = AssetManager.LoadAtModule("StonePackageRender", "Stone");
		// 設置事件
		mLayout.EventHandler = OnTypeEvent;
		// 獲取過濾器按鈕
		var mFilter1 = UnityHelper.GetButton(transform, "Menu/Filter1");
		var mFilter2 = UnityHelper.GetButton(transform, "Menu/Filter2");
		var mFilter3 = UnityHelper.GetButton(transform, "Menu/Filter3");
		var mFilter4 = UnityHelper.GetButton(transform, "Menu/Filter4");
		var mFilter5 = UnityHelper.GetButton(transform, "Menu/Filter5");
		// 事件
		EventDelegate.Add(mFilter1.onClick, OnClickFilter1);
		EventDelegate.Add(mFilter2.onClick, OnClickFilter2);
		EventDelegate.Add(mFilter3.onClick, OnClickFilter3);
		EventDelegate.Add(mFilter4.onClick, OnClickFilter4);
		EventDelegate.Add(mFilter5.onClick, OnClickFilter5);
		// 濾條件文本
		this.mFilter1 = mFilter1.GetComponentInChildren<UILabel>();
		this.mFilter2 = mFilter2.GetComponentInChildren<UILabel>();
		this.mFilter3 = mFilter3.GetComponentInChildren<UILabel>();
		this.mFilter4 = mFilter4.GetComponentInChildren<UILabel>();
		this.mFilter5 = mFilter5.GetComponentInChildren<UILabel>();
		// 獲取緩存中的數據模型
		mModel = ModelManager.GetModel<StoneModel>();
		// 加載默認過濾器
		CheckDefault();
		base.Start();
	}

	/// <summary>
	/// Builds the list from the model's stored selections only while the model is flagged invalid,
	/// then clears the flag so later calls leave the current list alone; a null model is skipped.
	/// </summary>
	public void CheckDefault() {
		if(mModel != null && mModel.IsInvalid) {
			ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
			mModel.IsInvalid = false;
		}
	}

	/// <summary>
	/// Replaces the layout's whole data provider with the filtered result; every caller passes all
	/// five stored values, so changing one filter keeps the other four.
	/// </summary>
	private void ChangeFilter(int suit, int quality, int type, int level, int star) {
		mLayout.DataProvider = mModel.GetStoneByFilter(suit, quality, type, level, star, false);
	}

	private void OnSmeltSucceed(object data) {
		ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
	}

	/// <summary>
	/// Handles events from list items and from the refine popup; unknown types are ignored.
	/// ShowRefine passes this method as the popup's handler, so its DoRefine event comes back here
	/// with an ASObject holding lock and etid.
	/// </summary>
	private void OnTypeEvent(string type, object data) {
		if(type == "ShowRefine") {
			StoneRefinePopup.Show(data as StoneValue, OnTypeEvent);
			return;
		}
		// 精煉符石
		if(type == "DoRefine") {
			var param = data as ASObject;
			mModel.DoRefineStone((string)param["lock"], (int)param["etid"]);
			return;
		}
		// 嵌入符石，通過切換頁簽完成
		if(type == "ShowInsert") {
			// Inserting happens on another tab, so this turns on the sibling toggle under the
			// parent's Menu/TabInsert.
			var toggle = UnityHelper.Get<UIToggle>(transform.parent, "Menu/TabInsert");
			toggle.value = true;
			return;
		}
	} 

	/// <summary>
	/// 單擊系別
	/// </summary>
	private void OnClickFilter1() {
		// The popup is built once as a child of this object and reused; each open re-seeds it with
		// the current selection.
		if(mSuitFilter == null) {
			var obj = AssetManager.LoadAtModule("StoneSuitPopup", "Stone");
			var popup = NGUITools.AddChild(gameObject, obj);
			mSuitFilter = popup.GetComponent<UIStoneFilterPopup>();
			mSuitFilter.onTrigger = OnFilterSuit;
		}
		// The model keeps a suit as its popup index with a 1 appended, so dividing by 10 recovers
		// the index: a stored 31 opens on index 3.
		mSuitFilter.Data = mModel.SelectSuit/10;
		mSuitFilter.gameObject.SetActive(true);
	}

	private void OnFilterSuit(string type, object data) {
		int suit = (int)data;
		// Index 3 becomes 31 by appending the digit; 0 stays 0 and means no suit filter.
		suit = suit > 0 ? int.Parse(data.ToString() + "1") : 0;
		// Re-picking the current option returns before relabelling or refiltering.
		if(mModel.SelectSuit == suit) {
			return;
		}
		mModel.SelectSuit = suit;
		mFilter1.text = type + "▼";
		// 過濾
		ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
	}

	/// <summary>
	/// 單擊品質
	/// </summary>
	private void OnClickFilter2() {
		if(mQualityFilter == null) {
			var obj = AssetManager.LoadAtModule("StoneQualityPopup", "Stone");
			var popup = NGUITools.AddChild(gameObject, obj);
			mQualityFilter = popup.GetComponent<UIStoneFilterPopup>();
			mQualityFilter.onTrigger = OnFilterQuality;
		}
		// The popup opens on the stored quality, which is its index; 0 is all.
		mQualityFilter.Data = mModel.SelectQuality;
		mQualityFilter.gameObject.SetActive(true);
	}

	private void OnFilterQuality(string type, object data) {
		// The popup index is the quality and is stored as is.
		int quality = (int)data;
		if(mModel.SelectQuality == quality) {
			return;
		}
		mModel.SelectQuality = quality;
		mFilter2.text = type + "▼";
		// 過濾
		ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
	}

	/// <summary>
	/// 單擊類別
	/// </summary>
	private void OnClickFilter3() {
		if(mTypeFilter == null) {
			var obj = AssetManager.LoadAtModule("StoneTypePopup", "Stone");
			var popup = NGUITools.AddChild(gameObject, obj);
			mTypeFilter = popup.GetComponent<UIStoneFilterPopup>();
			mTypeFilter.onTrigger = OnFilterType;
		}
		mTypeFilter.Data = mModel.SelectType;
		mTypeFilter.gameObject.SetActive(true);
	}

	private void OnFilterType(string type, object data) {
		int filterType = (int)data;
		if(mModel.SelectType == filterType) {
			return;
		}
		mModel.SelectType = filterType;
		mFilter3.text = type + "▼";
		// 過濾
		ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
	}

	/// <summary>
	/// 單擊等級
	/// </summary>
	private void OnClickFilter4() {
		if(mLevelFilter == null) {
			var obj = AssetManager.LoadAtModule("StoneLevelPopup", "Stone");
			var popup = NGUITools.AddChild(gameObject, obj);
			mLevelFilter = popup.GetComponent<UIStoneFilterPopup>();
			mLevelFilter.onTrigger = OnFilterLevel;
		}
		mLevelFilter.Data = mModel.SelectLevel;
		mLevelFilter.gameObject.SetActive(true);
	}

	private void OnFilterLevel(string type, object data) {
		int level = (int)data;
		if(mModel.SelectLevel == level) {
			return;
		}
		mModel.SelectLevel = level;
		mFilter4.text = type + "▼";
		// 過濾
		ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
	}

	private void OnClickFilter5() {
		if(mStarFilter == null) {
			var obj = AssetManager.LoadAtModule("StoneStarPopup", "Stone");
			var popup = NGUITools.AddChild(gameObject, obj);
			mStarFilter = popup.GetComponent<UIStoneFilterPopup>();
			mStarFilter.onTrigger = OnFilterStar;
		}
		mStarFilter.Data = mModel.SelectStar;
		mStarFilter.gameObject.SetActive(true);
	}

	private void OnFilterStar(string type, object data) {
		int star = (int)data;
		if(mModel.SelectStar == star) {
			return;
		}
		mModel.SelectStar = star;
		mFilter5.text = type + "▼";
		// 過濾
		ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
	}
}
