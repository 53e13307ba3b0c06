/*
 * Shows a ranked battle result with both names, abilities and win or loss marks, and one confirm
 * button. Start resolves the widgets and wires the button. CommitData fills them from a
 * BattleRewardValue and schedules AutoClose ten seconds later, which sends the same
 * "FinishConfirm" event. OnDestroy cancels that timer.
 */
using UnityEngine;

/// <summary>
/// 戰鬥結束彈出窗口
/// </summary>
public class BattleHeroRankFinishController : UIItemRenderer
{
	//自己的昵稱
	private UILabel mLeftName;
	//敵人的昵稱
	private UILabel mRightName;
	//自己的出戰力
	private UILabel mLeftAbility;
	//敵人的出戰力
	private UILabel mRightAbility;
	//對戰勝負割離
	private UILabel mLeftResult;
	//對戰勝負割離
	private UILabel mRightResult;
	//獎勵
	private UILabel mReward;
	
	//初始化
	protected override void Start()
	{
		mLeftName = UnityHelper.GetLabel(transform, "UserInfo/LeftName");
		mRightName = UnityHelper.GetLabel(transform, "UserInfo/RightName");
		mLeftAbility = UnityHelper.GetLabel(transform, "UserInfo/LeftAbility");
		mRightAbility = UnityHelper.GetLabel(transform, "UserInfo/RightAbility");
		mLeftResult = UnityHelper.GetLabel(transform, "UserInfo/LeftResult");
		mRightResult = UnityHelper.GetLabel(transform, "UserInfo/RightResult");
		mReward = UnityHelper.GetLabel(transform, "Reward/Icon/Label");
		UIButton tConfirm = UnityHelper.GetButton(transform, "Confirm");
		EventDelegate.Add(tConfirm.onClick, OnClickConfirm);
		
		base.Start();
	}
	
	private void OnDestroy()
	{
		// This removes the pending auto-close, so it cannot call OnClickConfirm after destruction.
		UpdateManager.GetInstance().RemoveDelayCall(AutoClose);
	}
	
	//提交數據
	protected override void CommitData()
    {
		BattleRewardValue tVal = mData as BattleRewardValue;
        if (tVal != null) {
			mLeftName.text = tVal.leftName;
			mRightName.text = tVal.rightName;
			mLeftAbility.text = tVal.leftAbility.ToString();
			mRightAbility.text = tVal.rightAbility.ToString();
			// Victory marks the left side 勝 in orange and the right side 負 in black. Any other
			// result is shown the other way round.
			if (tVal.result == BattleResult.Victory) {
				mLeftResult.text = "勝";
				mLeftResult.color = ColorConfig.Orange;
				mRightResult.text = "負";
				mRightResult.color = Color.black;
			} else {
				mLeftResult.text = "負";
				mLeftResult.color = Color.black;
				mRightResult.text = "勝";
				mRightResult.color = ColorConfig.Orange;
			}
			
			// The auto-close is scheduled only when the data is a BattleRewardValue.
			UpdateManager.GetInstance().DelayCall(AutoClose, 10f);
		}
    }
	
	private void AutoClose()
	{
		OnClickConfirm();
	}
	
	//點擊確定
	private void OnClickConfirm()
	{
		// Both the button and AutoClose pass mData unchanged to the handler.
		if (eventHandler != null) {
			eventHandler("FinishConfirm", mData);
		}
	}
}
