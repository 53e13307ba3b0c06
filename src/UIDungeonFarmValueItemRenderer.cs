/*
 * Shows one XmlActivityCoins record as a row, copying its damage_rate and rewards_coins text into
 * the two labels found by child name in Start.
 */
using UnityEngine;

public class UIDungeonFarmValueItemRenderer : UIItemRenderer
{
	private UILabel hurtValue;
	private UILabel rewardValue;


	public UIDungeonFarmValueItemRenderer()
	{
	}

	protected override void Start()
	{
		hurtValue = UnityHelper.GetLabel(transform, "HurtLabel");
		rewardValue = UnityHelper.GetLabel(transform, "RewardLabel");
		base.Start();
	}


	protected override void CommitData()
	{
		if (mData != null)
		{
			XmlActivityCoins vo = (XmlActivityCoins)mData;
			hurtValue.text = vo.damage_rate;
			rewardValue.text = vo.rewards_coins;
		}
	}
}
