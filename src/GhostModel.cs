/*
 * Keeps the client state for ghost catching and exchanges it with the server over the socket. The
 * constructor registers one callback for each (7, n) message pair, and each public Do method
 * pushes the same pair, so every reply lands in the callback registered for its request.
 * Successful list replies replace ghostListValue and rerun the target checks. The list, catch and
 * one-key replies then chain a DoOpenExchange request, whose reply refreshes the exchange entries
 * and refreshCost. The isCheckHasCanExchange flag, set before that chained request, decides
 * whether observers get only a can-exchange flag or the full exchange list.
 */
using System;
using System.Collections.Generic;

public class GhostModel : Model {

	private SocketManager mSocketManager;
	/// <summary>
	/// Replaced by each successful list, catch, refresh or one-key reply; the check helpers and the
	/// exchange reply read it directly.
	/// </summary>
	public GhostListValue ghostListValue;
	public List<GhostExchangeDataValue> ghostExchangeDataValue;
	/// <summary>
	/// Slot given to the last DoCatchGhost call; it is not read inside this class.
	/// </summary>
	public int selectGhostPos;
	public bool isShowingEffect;
	/// <summary>
	/// Number of targets at status 1. It is recounted from each list reply, and DoCatchGhost raises
	/// it early when the caught id matches a target still at status 0.
	/// </summary>
	public int nowCatchedGhost;
	/// <summary>
	/// While true, the exchange reply only reports whether anything is claimable. The
	/// refresh-exchange reply clears it, so the reply after that sends the full list.
	/// </summary>
	public bool isCheckHasCanExchange = true;
	public bool isNeedShowEffect;
	public int refreshCost;
	public bool isAfterOneKeyCatch;

	/// <summary>
	/// Snapshot taken by DoGhostExchange so that the success reply can show those rewards in the
	/// popup.
	/// </summary>
	private List<ResourceValue> mResourcesValue;
	private List<XmlGhostExchange> mXmlGhostExchages;
	private ListCollection mRewardPreviews;

	public GhostModel() {
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(7, 1, new SocketCallback(GetGhostListCallback), true);
		mSocketManager.RegisterCallback(7, 2, new SocketCallback(CatchGhostCallback), true);
		mSocketManager.RegisterCallback(7, 3, new SocketCallback(RefreshChooseCallback), true);
		mSocketManager.RegisterCallback(7, 4, new SocketCallback(OpenExchangeCallback), true);
		mSocketManager.RegisterCallback(7, 5, new SocketCallback(GhostExchangeCallback), true);
		mSocketManager.RegisterCallback(7, 6, new SocketCallback(GhostRefreshExchangeCallback), true);
		mSocketManager.RegisterCallback(7, 7, new SocketCallback(OneKeyGetGhostCallback), true);
		mSocketManager.RegisterCallback(7, 8, new SocketCallback(ResetCatchTimeCallback), true);

		// Exchange config must be loaded before InitGhostRewardPreview, which parses it.
		mXmlGhostExchages = XmlModel.GetAll<XmlGhostExchange>();
		InitGhostRewardPreview();
	}
	
	private void GetGhostListCallback(ASObject response, ASObject request) {
		if (ActionResult.Check(response["actionResult"], true))
		{
			ghostListValue = ObjectHelper.Get<GhostListValue>(response);
			// Marks the choice slots, recounts caught targets, then requests exchange state. The
			// flag is set first so that reply is sent as has_can_exchange.
			CheckHasTargetGhost();
			CheckNowTargetGhostCount();
			isCheckHasCanExchange = true;
			DoOpenExchange();
			NotifyAnObserver("get_ghost_list_succeed", ghostListValue);
		}
	}

	private void CatchGhostCallback(ASObject response, ASObject request) {
		ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		// On failure, observers get the old list and the server's message is shown.
		if (resultValue.result == 1) {
			ghostListValue = ObjectHelper.Get<GhostListValue>(response);
			// There is no recount here; DoCatchGhost already raised nowCatchedGhost before
			// sending.
			CheckHasTargetGhost();
			isCheckHasCanExchange = true;
            DoOpenExchange();
			NotifyAnObserver("catch_ghost_succeed", ghostListValue);
		} else {
			NotifyAnObserver("catch_ghost_failed", ghostListValue);
			LabelAlert.Show(resultValue.msg, null);
		}
	}

	private void RefreshChooseCallback(ASObject response, ASObject request) {
		if (ActionResult.Check(response["actionResult"], true))
		{
			ghostListValue = ObjectHelper.Get<GhostListValue>(response);
			// Only the choice slots change, so no exchange request follows.
			CheckHasTargetGhost();
			CheckNowTargetGhostCount();
			NotifyAnObserver("get_ghost_list_succeed", ghostListValue);
		}
	}

	private void OpenExchangeCallback(ASObject response, ASObject request) {
		if (ActionResult.Check(response["actionResult"], true))
        {
            ghostExchangeDataValue = ObjectHelper.Get<List<GhostExchangeDataValue>>(response["change"]);
            refreshCost = (int)response["gold"];
            // Computed before the branch so that the icon flag below can use it whichever
            // notification is sent.
            bool isCanExchange = CheckHasCanExchange();
            if (isCheckHasCanExchange)
            {
                NotifyAnObserver("has_can_exchange", isCanExchange);
            }
            else
            {
                NotifyAnObserver("open_exchange_succeed", ghostExchangeDataValue);
            }
            // The icon flag is cleared only when the catch count is at its max and no entry has
            // status 1. Example: cur 10, max 10, nothing claimable gives 0; cur 9 gives 1.
            if (ghostListValue.cur >= ghostListValue.max && !isCanExchange)
            {
                GlobalModel.GetUser().ext_icon[8] = 0;
            }
            else
            {
                GlobalModel.GetUser().ext_icon[8] = 1;
            }
        }
	}

	private void GhostExchangeCallback(ASObject response, ASObject request) {
		ActionResult resultValue = ObjectHelper.Get<ActionResult>(response);
		if (resultValue.result == 1) {
            // Shows the rewards gathered by DoGhostExchange and asks for fresh exchange state. The
            // has_can_exchange false notice is sent at once, before that reply arrives.
            RewardPopup.Show(mResourcesValue, null, string.Empty, 95, 0, "確 定");
            DoOpenExchange();
			NotifyAnObserver("has_can_exchange", false);
		} else {
			LabelAlert.Show(resultValue.msg, null);
		}
	}

	private void GhostRefreshExchangeCallback(ASObject response, ASObject request) {
        if (ActionResult.Check(response, true))
        {
            LabelAlert.Show("重新整理成功", null);
            // Cleared so that the following exchange reply is sent as open_exchange_succeed with
            // the full list.
            isCheckHasCanExchange = false;
            DoOpenExchange();
        }
	}

	private void OneKeyGetGhostCallback(ASObject response, ASObject request) {
		ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(resultValue, false, true))
		{
			ghostListValue = ObjectHelper.Get<GhostListValue>(response);
			CheckHasTargetGhost();
			CheckNowTargetGhostCount();
			isCheckHasCanExchange = true;
			DoOpenExchange();
			// Set before observers are notified, so their handlers can already read it.
			isAfterOneKeyCatch = true;
			NotifyAnObserver("get_ghost_list_succeed", ghostListValue);
		}
		else 
		{
			NotifyAnObserver("catch_ghost_failed", null);
			// Failures with this status skip the alert, but observers are still told the catch
			// failed.
			if (resultValue.status != 99902) {
				LabelAlert.Show(resultValue.msg, null);
			}
		}
	}

	private void ResetCatchTimeCallback(ASObject response, ASObject request) {
		ActionResult resultValue = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(resultValue, false, true))
        {
            // Success only requests a new list, which arrives through GetGhostListCallback.
            DoGetGhostList();
            NotifyAnObserver("reset_catch_succeed", null);
        }
	}

	// 更新vo數據
	private void CheckHasTargetGhost() {
		// Sets status 1 on every choice whose targetid matches a target still at status 0, and
		// never clears it. Example: a choice with targetid 5 and a target 5 at status 0 gives the
		// choice status 1.
		for (int i = 0; i < ghostListValue.choose.Count; i++) {
			for (int j = 0; j < ghostListValue.target.list.Count; j++) {
				if (ghostListValue.choose[i].targetid == ghostListValue.target.list[j].target && ghostListValue.target.list[j].status == 0) {
					ghostListValue.choose[i].status = 1;
				}
			}
		}
	}

	// 檢查目標小妖捉到幾個
	private void CheckNowTargetGhostCount() {
		// A full recount, which replaces any early increment made by DoCatchGhost.
		nowCatchedGhost = 0;
		for (int i = 0; i < ghostListValue.target.list.Count; i++) {
			if (ghostListValue.target.list[i].status == 1) {
				nowCatchedGhost++;
			}
		}
	}

	// 捉捕時檢查是否是目標
	private void CheckHasGhostWhenCatch(int targetid) {
		for (int i = 0; i < ghostListValue.target.list.Count; i++) {
			// Raises the count at most once per call, and only for a target still at status 0,
			// before the server has confirmed the catch.
			if (ghostListValue.target.list[i].status == 0 && ghostListValue.target.list[i].target == targetid) {
				nowCatchedGhost++;
				break;
			}
		}
	}

	// 檢查是否有捉妖兌換
	public bool CheckHasCanExchange() {
		// Any status-1 entry counts as claimable; an empty list gives false.
		for (int i = 0; i < ghostExchangeDataValue.Count; i++) {
			if (ghostExchangeDataValue[i].status == 1) {
				return true;
			}
		}
		return false;
	}

	// 初始化兌換預覽
	private void InitGhostRewardPreview() {
		mRewardPreviews = new ListCollection();
		for (int i = 0; i < mXmlGhostExchages.Count; i++) {
			GhostRewardPreviewValue vo = new GhostRewardPreviewValue();
			vo.list = new List<ResourceValue>();
			vo.target = mXmlGhostExchages[i].ghost_need;
			// reflesh_best holds entries split by '|', each a comma triple of bid, id and num.
			// Example: "1,2,3|4,5,6" yields two ResourceValues. A non-numeric field makes
			// int.Parse throw, and the constructor stops there.
			string[] reward = mXmlGhostExchages[i].reflesh_best.Split('|');
			for (int j = 0; j < reward.Length; j++) {
				string[] value = reward[j].Split(',');
				ResourceValue r = new ResourceValue();
				r.bid = int.Parse(value[0]);
				r.id = int.Parse(value[1]);
				r.num = int.Parse(value[2]);
				vo.list.Add(r);
			}
			mRewardPreviews.Add(vo);
		}
	} 

	/// <summary>
	/// Built once in the constructor; every call returns the same collection.
	/// </summary>
	public ListCollection GetGhostRewardPreviews {
		get {
			return mRewardPreviews;
		}
	}

	/// <summary>
	/// Returns the first target still at status 0, or 0 when the list is empty or every target is
	/// at another status.
	/// </summary>
	public int GetLastTargetId() {
		for (int i = 0; i < ghostListValue.target.list.Count; i++) {
			if (ghostListValue.target.list[i].status == 0) {
				return ghostListValue.target.list[i].target;
			}
		}
		return 0;
	}

	public void DoGetGhostList() {
		mSocketManager.PushMessage(7, 1, null);
	}

	public void DoCatchGhost(int pos, int targetid) {
		selectGhostPos = pos;
		// The count is raised locally before the request goes out; the catch reply stores the new
		// list without recounting.
		CheckHasGhostWhenCatch(targetid);
		ASObject request = new ASObject();
		request["pos"] = pos;
		mSocketManager.PushMessage(7, 2, request);
	}

	public void DoRefreshChoose() {
		mSocketManager.PushMessage(7, 3, null);
	}

	public void DoOpenExchange() {
		mSocketManager.PushMessage(7, 4, null);
	}

	public void DoGhostExchange(int exid) {
		mResourcesValue = new List<ResourceValue>();
		// Gathers the reward of every status-1 entry, so the popup shows every claimable reward
		// together.
		for (int i = 0; i < ghostExchangeDataValue.Count; i++) {
			if (ghostExchangeDataValue[i].status == 1) {
				mResourcesValue.Add(ghostExchangeDataValue[i].reward);
			}
		}
		ASObject request = new ASObject();
		mSocketManager.PushMessage(7, 5, request);
	}

	public void DoRefreshExchange() {
		mSocketManager.PushMessage(7, 6, null);
	}

	public void DoOneKeyGetGhost() {
		mSocketManager.PushMessage(7, 7, null);
	}

	public void DoResetCatchTime() {
		mSocketManager.PushMessage(7, 8, null);
	}
}
