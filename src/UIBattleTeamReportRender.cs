/*
 * Renders one report row: a win or lose sprite plus attacker and defender heads. The Check button
 * passes the round's battleKey to the item's event handler as "CheckReport".
 */
using UnityEngine;

public class UIBattleTeamReportRender : UIItemRenderer
{
	private UISprite mResult;

	private UIBattleTeamHeadRender mAttacker;

	private UIBattleTeamHeadRender mDefender;

	protected override void Start()
	{
		this.mResult = UnityHelper.GetSprite(base.transform, "Result");
		this.mAttacker = UnityHelper.Get<UIBattleTeamHeadRender>(base.transform, "Attacker");
		this.mDefender = UnityHelper.Get<UIBattleTeamHeadRender>(base.transform, "Defender");
		UIButton button = UnityHelper.GetButton(base.transform, "Check");
		EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.OnClickCheck));
		base.Start();
	}

	protected override void CommitData()
	{
		BattleTeamRoundValue battleTeamRoundValue = this.mData as BattleTeamRoundValue;
		if (battleTeamRoundValue != null)
		{
			// A winSide of 1 shows "win"; any other value shows "lose".
			this.mResult.spriteName = ((battleTeamRoundValue.winSide != 1) ? "lose" : "win");
			// Both heads need at least two userinfo entries; with fewer, they keep whatever data
			// they had before.
			if (battleTeamRoundValue.userinfo.Length > 1)
			{
				this.mAttacker.Data = battleTeamRoundValue.userinfo[0];
				this.mDefender.Data = battleTeamRoundValue.userinfo[1];
			}
		}
	}

	private void OnClickCheck()
	{
		BattleTeamRoundValue battleTeamRoundValue = this.mData as BattleTeamRoundValue;
		if (battleTeamRoundValue != null && this.eventHandler != null)
		{
			this.eventHandler("CheckReport", battleTeamRoundValue.battleKey);
		}
	}
}
