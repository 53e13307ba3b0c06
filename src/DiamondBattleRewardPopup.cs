/*
 * Reward summary popup. The base popup fills its content first, then the title is replaced. The
 * "Popup/Label" child is shown only when the list is empty, acting as an empty-state message.
 * mData must be a List<ResourceValue>, and null would fail at Count.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondBattleRewardPopup : BoxActivityRewardPopup
{
	private UILabel mLblDesc;

	protected override void Start()
	{
		this.mLblDesc = UnityHelper.GetLabel(base.transform, "Popup/Label");
		this.mLblDesc.gameObject.SetActive(false);
		base.Start();
	}

	protected override void CommitData()
	{
		base.CommitData();
		this.mTitle.text = "你本日獲得的資源：";
		List<ResourceValue> list = (List<ResourceValue>)this.mData;
		if (list.Count > 0)
		{
			this.mLblDesc.gameObject.SetActive(false);
		}
		else
		{
			this.mLblDesc.gameObject.SetActive(true);
		}
	}

}
