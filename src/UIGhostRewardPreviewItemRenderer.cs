/*
 * Draws one preview row: a title with the required bounty and a grid of goods items. Goods objects
 * are pooled in mGo; the pool only grows, and unused items are hidden, so reusing the row for
 * fewer rewards creates nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGhostRewardPreviewItemRenderer : UIItemRenderer {

	private UILabel mTitle;
	private UIGrid mRewardGrid;
	private GhostRewardPreviewValue voData;
	private List<GameObject> mGo;

	protected override void Start () {
		mTitle = UnityHelper.GetLabel(transform, "Title/Label");
		mRewardGrid = UnityHelper.Get<UIGrid>(transform, "RewardBackground/RewardGrid");
		mGo = new List<GameObject>();
		base.Start();
	}

	protected override void CommitData()
	{
		voData = (GhostRewardPreviewValue)mData;
		if (mData != null) {
			mTitle.text	= "賞金" + voData.target + "預覽";
			// Example: 2 pooled and 5 rewards creates 3 more; a later row with 1 reward shows the
			// first item and hides the other four.
			if (mGo.Count < voData.list.Count) {
				int cha = voData.list.Count - mGo.Count;
				for (int i = 0; i < cha; i++) {
					GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
					GameObject go = Instantiate(prefab) as GameObject;
					go.transform.parent = mRewardGrid.transform;
					go.transform.localScale = Vector3.one;
					UIGoodsItemRenderer item = go.GetComponent<UIGoodsItemRenderer>();
					item.eventHandler = new TypeEventHandler(OnClickItem);
					mGo.Add(go);
				}
			}
			for (int i = 0; i < mGo.Count; i++) {
				mGo[i].gameObject.SetActive(i < voData.list.Count);
				if (i < voData.list.Count) {
					mGo[i].GetComponent<UIGoodsItemRenderer>().Data = voData.list[i].ToValueByBID();
				}
			}
			// Repositioning is requested after visibility changes so that hidden items leave no
			// gaps.
			mRewardGrid.repositionNow = true;
		}
	}

	private void OnClickItem(string type, object data) {

	}
}
