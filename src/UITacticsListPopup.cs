/*
 * Popup for choosing a formation. It sizes its scroll panel to the screen, fills the list with
 * TacticsItemRender rows from a ListCollection and reports events through handler. Closing is also
 * reported through handler.
 */
using UnityEngine;

/// <summary>
/// 陣法模塊列表彈出框
/// </summary>
public class UITacticsListPopup : UIScriptBehaviour
{
	/// 處理器。
	public TypeEventHandler handler;

	// 陣法標題。
	private UILabel mTitle;

	// 陣法描述。
	private UILabel mTips;

	// 滾動列表。
	private UIListContent mListContent;

	protected override void Start ()
	{
		var scrollView = UnityHelper.Get<UIPanel> (transform, "ScrollView");
		var clip = scrollView.baseClipRegion;
		// With RealHeight 960 the clip is 664 high and y is -332, so the list starts at the panel
		// origin and grows down.
		clip.w = Config.RealHeight - 296f;
		clip.y = (-clip.w / 2);
		scrollView.baseClipRegion = clip;

		mTitle = UnityHelper.GetLabel (transform, "Top/Title");
		mTips = UnityHelper.GetLabel (transform, "Tips");
		mListContent = UnityHelper.Get<UIListContent> (scrollView, "ListContent");
		// handler is copied into the list only in Start, so it must be assigned first.
		mListContent.eventHandler = handler;

		// 關閉
		UIButton backButton = UnityHelper.GetButton (transform, "Top/Back");
		EventDelegate.Add (backButton.onClick, OnClickBack);
		base.Start ();
	}

	protected override void CommitData ()
	{
		ListCollection dataProvider = mData as ListCollection;
		// Any data other than a ListCollection leaves the popup unchanged.
		if (dataProvider == null) {
			return;
		}
		var prefab = AssetManager.LoadAtModule ("TacticsItemRender", "Tactics");
		mListContent.ItemRenderer = prefab;
		mListContent.DataProvider = dataProvider;
		mTips.gameObject.SetActive (false);
		mTitle.text = "選擇陣法";
	}

	/// <summary>
	/// 關閉彈出框
	/// </summary>
	private void OnClickBack()
	{
		// The popup does not hide itself; the owner decides on "ClosePopup".
		if(handler!=null)
		{
			handler("ClosePopup",null);
		}
	}
}
