/*
 * Shows a battle result with a damage value, a grid of reward items and one confirm button. Start
 * resolves the widgets and wires the button. CommitData fills the grid from a BattleRewardValue
 * and schedules AutoClose ten seconds later, which sends the same "FinishConfirm" event; OnDestroy
 * cancels that timer.
 */
using UnityEngine;

/// <summary>
/// 戰鬥結束彈出窗口：砸龍蛋版
/// </summary>
public class BattleDragonFinishController : UIItemRenderer
{
	//傷害值
	private UILabel mDamageValue;
	//獎勵
	private UIGrid mRewardGrid;
	
	//初始化
	protected override void Start()
	{
		mDamageValue = UnityHelper.GetLabel(transform, "Damage/Value");
		mRewardGrid = UnityHelper.Get<UIGrid>(transform, "Reward/Grid");
		UIButton tConfirm = UnityHelper.GetButton(transform, "Confirm");
		EventDelegate.Add(tConfirm.onClick, OnClickConfirm);
		
		base.Start();
	}
	
	private void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveDelayCall(AutoClose);
	}
	
	//提交數據
	protected override void CommitData()
    {
		BattleRewardValue val = mData as BattleRewardValue;
        if (val != null) {
			mDamageValue.text = val.damage.ToString();
			GameObject tItemPrefab = null;
			for (int i=0; i<val.rewards.Count; ++i) {
				// The item prefab is loaded only once the first reward is reached, so an empty
				// list loads nothing.
				if (tItemPrefab == null) {
					tItemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
				}
				GameObject tItem = GameObject.Instantiate(tItemPrefab) as GameObject;
				tItem.transform.parent = mRewardGrid.transform;
				tItem.transform.localScale = Vector3.one;
				
				UIGoodsItemRenderer tRenderer = tItem.GetComponent<UIGoodsItemRenderer>();
				// Unlike the grids in other result popups, each reward is added here even when
				// ToValue returns null.
				tRenderer.Data = val.rewards[i].ToValue();
			}
			// repositionNow asks the grid to lay out its children on its next update rather than
			// immediately.
			mRewardGrid.repositionNow = true;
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
		if (eventHandler != null) {
			eventHandler("FinishConfirm", mData);
		}
	}
}
