/*
 * Client model for the diamond battle. The constructor registers socket callbacks for group 0x27
 * commands 1–4 and 30–32, plus command 123 of group 100, and each Do...Request method pushes the
 * matching command. Each callback turns the response into value objects and announces them to
 * views under a named notification. Most callbacks first check the ActionResult. The fight
 * callback fills BattleModel's reward value and starts a battle using the is_cross flag saved from
 * the last info response. Current-reward responses are merged by id into a list rebuilt for each
 * response.
 */
using System;
using System.Collections.Generic;

public class DiamondBattleModel : Model, IModel, IDiamondBattleModel
{
	private SocketManager mSocket;

	private BattleModel mBattleModel;

	private int is_cross;

	private List<ResourceValue> valList;

	public DiamondBattleModel()
	{
		this.mSocket = SocketManager.GetInstance();
		this.mBattleModel = ModelManager.GetModel<BattleModel>();
		this.mSocket.RegisterCallback(0x27, 1, new SocketCallback(this.GetDiamondBattleInfoCallback), true);
		this.mSocket.RegisterCallback(0x27, 2, new SocketCallback(this.SendDiamondCallback), true);
		this.mSocket.RegisterCallback(0x27, 3, new SocketCallback(this.CurrentRewardCallback), true);
		this.mSocket.RegisterCallback(0x27, 4, new SocketCallback(this.DriverRewardCallback), true);
		this.mSocket.RegisterCallback(0x27, 30, new SocketCallback(this.OpenMiningInfoCallback), true);
		this.mSocket.RegisterCallback(0x27, 31, new SocketCallback(this.OpenRankCallback), true);
		this.mSocket.RegisterCallback(0x27, 32, new SocketCallback(this.MatchBattleCallback), true);
		this.mSocket.RegisterCallback(100, 123, new SocketCallback(this.FightCallback), true);
	}

	private void FightCallback(ASObject response, ASObject request)
	{
		// Every fight response resets the user's diamond ctime to 0 before anything else.
		GlobalModel.GetUser().diamond.ctime = 0;
		int num = (int)response["win"];
		List<ResourceValue> list = ObjectHelper.Get<List<ResourceValue>>(response["sget"]);
		List<ResourceValue> otherRewards = ObjectHelper.Get<List<ResourceValue>>(response["sother"]);
		string text = response["battle_key"].ToString();
		// A win of 3 starts no battle; only the notification below is sent.
		if (num != 3)
		{
			BattleModel model = ModelManager.GetModel<BattleModel>();
			// RewardValue is created whenever it is still null, so the otherRewards assignment
			// always has a target.
			if (model.RewardValue == null)
			{
				model.RewardValue = new BattleRewardValue();
				model.RewardValue.rewards = new List<ResourceValue>();
			}
			for (int i = 0; i < list.Count; i++)
			{
				model.RewardValue.AddReward(list[i]);
			}
			model.RewardValue.otherRewards = otherRewards;
			// Both observers stay registered until BattleStart or BattleError fires. Each handler
			// removes both, so only the first of the two events is handled.
			this.mBattleModel.AddObserver("BattleStart", new NotificationObserver(this.OnAttackBoss));
			this.mBattleModel.AddObserver("BattleError", new NotificationObserver(this.OnAttackError));
			ASObject aSObject = new ASObject();
			aSObject["battle_key"] = text;
			// is_cross comes from the last successful info response and stays 0 if none has
			// arrived.
			aSObject["is_cross"] = this.is_cross;
			this.mBattleModel.StartDiamondBattle(aSObject);
		}
		// "fight_reslut" goes out for every fight response with win and the sget list, whether or
		// not a battle started.
		ASObject aSObject2 = new ASObject();
		aSObject2["win"] = num;
		aSObject2["rewards"] = list;
		base.NotifyAnObserver("fight_reslut", aSObject2);
	}

	private void OnAttackBoss(object data)
	{
		this.mBattleModel.RemoveObserver("BattleStart", new NotificationObserver(this.OnAttackBoss));
		this.mBattleModel.RemoveObserver("BattleError", new NotificationObserver(this.OnAttackError));
	}

	private void OnAttackError(object data)
	{
		this.mBattleModel.RemoveObserver("BattleStart", new NotificationObserver(this.OnAttackBoss));
		this.mBattleModel.RemoveObserver("BattleError", new NotificationObserver(this.OnAttackError));
	}

	private void GetDiamondBattleInfoCallback(ASObject response, ASObject request)
	{
		// Responses to requests that carry an "activity" key are ignored here.
		if (request.ContainsKey("activity"))
		{
			return;
		}
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actionResult, false))
		{
			DiamondBattleInfoValue diamondBattleInfoValue = ObjectHelper.Get<DiamondBattleInfoValue>(response);
			this.is_cross = diamondBattleInfoValue.is_cross;
			// Ranks are assigned 1-based in the order the server sent driver_list.
			for (int i = 0; i < diamondBattleInfoValue.driver_list.Count; i++)
			{
				diamondBattleInfoValue.driver_list[i].rank = i + 1;
			}
			base.NotifyAnObserver("get_diamondbattleinfo_result", diamondBattleInfoValue);
		}
	}

	public void DoGetDiamondBattleInfoRequest()
	{
		this.mSocket.PushMessage(0x27, 1, null);
	}

	private void SendDiamondCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actionResult, false))
		{
			DiamondBattleSendVO data = ObjectHelper.Get<DiamondBattleSendVO>(response);
			base.NotifyAnObserver("send_diamond_result", data);
		}
	}

	public void DoSendDiamondRequest(ASObject obj)
	{
		this.mSocket.PushMessage(0x27, 2, obj);
	}

	private void CurrentRewardCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actionResult, false))
		{
			List<ResourceValue> list = ObjectHelper.Get<List<ResourceValue>>(response["listvo"]);
			// valList is rebuilt for each response, so totals are merged only within a single
			// response.
			this.valList = new List<ResourceValue>();
			for (int i = 0; i < list.Count; i++)
			{
				// Entries with num 0 or below are skipped. The first entry for an id is added as
				// is, and later entries add their num to it. For example, id 5 with num 3 and then
				// num 2 yields one entry with num 5, and that first response object is the one
				// changed.
				ResourceValue resourceValue = this.GetID(list[i].id);
				if (resourceValue == null && list[i].num > 0)
				{
					this.AddRes(list[i]);
				}
				else if (list[i].num > 0)
				{
					this.UpdateRes(list[i]);
				}
			}
			base.NotifyAnObserver("current_reward_result", this.valList);
		}
	}

	/// <summary>
	/// Linear search that returns the first entry with the id, or null.
	/// </summary>
	private ResourceValue GetID(int id)
	{
		for (int i = 0; i < this.valList.Count; i++)
		{
			if (this.valList[i].id == id)
			{
				return this.valList[i];
			}
		}
		return null;
	}

	private void AddRes(ResourceValue value)
	{
		// Skips null, and skips a value whose object is already in the list.
		if (value != null && this.valList.IndexOf(value) == -1)
		{
			this.valList.Add(value);
		}
	}

	private ResourceValue UpdateRes(ResourceValue value)
	{
		ResourceValue id = this.GetID(value.id);
		if (id != null)
		{
			id.num += value.num;
		}
		return id;
	}

	public void DoCurrentRewardRequest()
	{
		this.mSocket.PushMessage(0x27, 3, null);
	}

	private void DriverRewardCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actionResult, false))
		{
			List<ResourceValue> list = ObjectHelper.Get<List<ResourceValue>>(response["listvo"]);
			// Shows the rewards in a popup with no close handler, then notifies with null data.
			RewardPopup.Show(list, (EventHandler)null, string.Empty, 95, 0, "確 定");
			base.NotifyAnObserver("driver_reward_result", null);
		}
	}

	public void DoDriverRewardRequest()
	{
		this.mSocket.PushMessage(0x27, 4, null);
	}

	private void OpenMiningInfoCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actionResult, false))
		{
			DiamondBattleMsgVO data = ObjectHelper.Get<DiamondBattleMsgVO>(response);
			base.NotifyAnObserver("open_mining_info_result", data);
		}
	}

	public void DoOpenMiningInfoRequest(ASObject obj)
	{
		this.mSocket.PushMessage(0x27, 30, obj);
	}

	private void OpenRankCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actionResult, false))
		{
			DiamondBattleRankInfoValue diamondBattleRankInfoValue = ObjectHelper.Get<DiamondBattleRankInfoValue>(response);
			for (int i = 0; i < diamondBattleRankInfoValue.rankList.Count; i++)
			{
				diamondBattleRankInfoValue.rankList[i].rank = i + 1;
			}
			base.NotifyAnObserver("open_rank_result", diamondBattleRankInfoValue);
		}
	}

	public void DoOpenRankRequest(ASObject obj)
	{
		this.mSocket.PushMessage(0x27, 31, obj);
	}

	private void MatchBattleCallback(ASObject response, ASObject request)
	{
		// Unlike the other callbacks, the ActionResult is read from the whole response rather than
		// from an "actionResult" field.
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(actionResult, false))
		{
			base.NotifyAnObserver("match_battle_result", null);
		}
	}

	public void DoMatchBattleRequest(ASObject obj)
	{
		this.mSocket.PushMessage(0x27, 32, obj);
	}

}
