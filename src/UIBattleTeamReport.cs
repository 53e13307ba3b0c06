/*
 * Shows the list of team battle reports. Start loads the row prefab into the layout and routes row
 * events to onCheckReport. CommitData passes the ListCollection to the layout. Close destroys the
 * window.
 */
using System;
using UnityEngine;

public class UIBattleTeamReport : UIScriptBehaviour
{
	private UIListLayout mLayout;

	protected override void Start()
	{
		this.mLayout = UnityHelper.Get<UIListLayout>(base.transform, "ScrollView/Layout");
		this.mLayout.ItemRenderer = AssetManager.LoadAtModule("BattleTeamReportRender", "BattleTeam");
		this.mLayout.EventHandler = new TypeEventHandler(this.onCheckReport);
		UIButton button = UnityHelper.GetButton(base.transform, "Close");
		EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.OnClickClose));
		base.Start();
	}

	protected override void CommitData()
	{
		this.mLayout.DataProvider = (this.mData as ListCollection);
	}

	private void onCheckReport(string type, object args)
	{
		// A "CheckReport" event carries the battle key as its argument, and that key starts the
		// replay.
		if (type == "CheckReport")
		{
			BattleModel model = ModelManager.GetModel<BattleModel>();
			model.StartReportBattle(args as string);
		}
	}

	private void OnClickClose()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
