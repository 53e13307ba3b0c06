/*
 * Dialog that lists formations as icons in a tiled layout and closes by destroying itself.
 */
using UnityEngine;
using System;

/// <summary>
/// 陣法描述對話框。
/// </summary>
public class UITacticsDescription : UIScriptBehaviour
{
	/// 事件處理器
	public TypeEventHandler eventHandler;

	// 列表佈局
	UIListLayoutTiled mLayout;

	protected override void Start ()
	{
		var prefab = AssetManager.LoadAtModule ("TacticsIconRender", "Tactics");
		mLayout = UnityHelper.Get<UIListLayoutTiled> (transform, "Handbook/ScrollView/Layout");
		mLayout.ItemRenderer = prefab;
		// eventHandler must be assigned before Start, because it is copied into the layout only
		// here.
		mLayout.EventHandler = eventHandler;

		var closeBtn = UnityHelper.GetButton (transform, "Close");
		EventDelegate.Add (closeBtn.onClick, OnClickClose);

		base.Start ();
	}

	protected override void CommitData ()
	{
		// Data other than a ListCollection leaves the layout unchanged.
		var dataProvider = mData as ListCollection;
		if (dataProvider != null) {
			mLayout.DataProvider = dataProvider;
		}
	}

	/// <summary>
	/// 關閉對話框
	/// </summary>
	private void OnClickClose ()
	{
		Destroy (gameObject);
	}
}
