using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the activity reward popups: a title ("Popup/Title") over the rewards, Data being a
/// List&lt;ResourceValue&gt; drawn as GoodsItemRenderers in "Popup/Grid". Confirm closes it.
/// </summary>
public class BoxActivityRewardPopup : UIScriptBehaviour
{
	protected UILabel mTitle;
	private UIGrid mGrid;

	protected override void Start()
	{
		mTitle = UnityHelper.GetLabel(transform, "Popup/Title");
		mGrid = UnityHelper.Get<UIGrid>(transform, "Popup/Grid");
		EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Confirm").onClick, OnConfirm);
		base.Start();
	}

	protected override void CommitData()
	{
		List<ResourceValue> list = mData as List<ResourceValue>;
		if (list == null)
		{
			return;
		}
		GameObject asset = AssetManager.LoadAtControls("GoodsItemRenderer");
		for (int i = 0; i < list.Count; i++)
		{
			GameObject go = NGUITools.AddChild(mGrid.gameObject, asset);
			go.GetComponent<UIGoodsItemRenderer>().Data = list[i].ToValue();
		}
		mGrid.repositionNow = true;
	}

	private void OnConfirm()
	{
		AudioManager.PlayButtonSound();
		PopupManager.RemovePopup(gameObject);
	}
}
