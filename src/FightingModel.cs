/*
 * Holds the client state for the fighting feature and wraps four socket exchanges on message code
 * 34, with sub-codes 1 to 4 for initialize, bonus, battle info and auto fight. Each Do method
 * pushes a request, and the matching callback registered in the constructor parses the reply,
 * updates the public fields and notifies observers by a string key. mFightingInfoVO and
 * mFightingBattleListContent are set only by the initialize callback, so the bonus and auto
 * callbacks work on data from an earlier initialize reply. The bonus callback skips its update
 * while that data is still null.
 */
using UnityEngine;

public class FightingModel :Model{
	// 網絡層。
	private SocketManager mSocketManager;
	// 戰個痛數據。
	public FightingDayVO mFightingInfoVO;
	// 戰個痛戰鬥列表。
	public ListCollection mFightingBattleListContent;
	// 戰個痛戰鬥資訊列表。
	public ListCollection mFightingMailInfoListContent;

	public FightingModel ():base()	{
		mSocketManager = SocketManager.GetInstance ();
		mSocketManager.RegisterCallback (34, 1, FightingCallback, true);
		mSocketManager.RegisterCallback (34, 2, FightingAddCallback, true);
		mSocketManager.RegisterCallback (34, 3, FightingOpenServerFightCallback, true);
		mSocketManager.RegisterCallback (34, 4, AutoFightCallback, true);
	}

	/// <summary>
	/// 戰個痛自動戰鬥回調。
	/// </summary>
	/// <param name="response">Response.</param>
	/// <param name="request">Request.</param>
	private void AutoFightCallback (ASObject response, ASObject request)
	{
		ActionResult action = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(action,true,true))
		{
			// On success the auto flag is toggled locally, 1 to 0 and any other value to 1,
			// instead of being read from the response.
			if (mFightingInfoVO.info.auto == 1) {
				mFightingInfoVO.info.auto = 0;
			} else {
				mFightingInfoVO.info.auto = 1;
			}
			NotifyAnObserver ("fighting_auto_result", null);
		}
	}
	
	/// <summary>
	/// 戰個痛自動戰鬥請求。
	/// </summary>
	public void DoAutoFightRequest ()
	{
		mSocketManager.PushMessage (34, 4, null);
	}

	/// <summary>
	/// 戰個痛初始化回調。
	/// </summary>
	private void FightingCallback (ASObject response, ASObject request)
	{
		// The result is read from the "actionResult" sub-object; on success the whole response
		// maps to FightingDayVO, and the battle array is copied into a fresh ListCollection that
		// replaces the old one.
		ActionResult action =ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		if (action.result == 1) {
			mFightingInfoVO = ObjectHelper.Get<FightingDayVO> (response);
			mFightingBattleListContent = new ListCollection ();
			for (int i = 0; i < mFightingInfoVO.info.battle.Length; i++)
			{
				mFightingBattleListContent.Add (mFightingInfoVO.info.battle[i]);
			}
			NotifyAnObserver ("FightingInitResult", null);
			Logger.Log ("戰個痛初始化資料返回");
			// 主動請求。
			int active =(int) request ["active"];
			if ( active == 1)
			{
				GlobalModel.GetUser().ext_icon[16] = 0;
			}		
		}
		else {
			LabelAlert.Show(action.msg,null);
			GlobalModel.GetUser().ext_icon[16] = 0;
		}
	}

	/// <summary>
	/// 戰個痛加成回調。
	/// </summary>
	private void FightingAddCallback (ASObject response, ASObject request)
	{
		ActionResult action = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		// On failure every message is shown except status 99902, which stays silent.
		if (ActionResult.Check (action, false, true)) {
			if (null != mFightingInfoVO) {

				mFightingInfoVO.info.akinfo.attribute = ObjectHelper.Get<FightingAttributeVO> (response ["attribute"]);
				// costnum is advanced locally once per successful bonus, not taken from the
				// response.
				mFightingInfoVO.info.akinfo.costnum ++;
				NotifyAnObserver ("FightingAddResult", null);
			}
		}		
		else
		{
			if(action.status != 99902)
			{
				LabelAlert.Show (action.msg, null);
			}
		}
	}

	/// <summary>
	/// 戰個痛開服戰鬥資訊回調。
	/// </summary>
	private void FightingOpenServerFightCallback (ASObject response, ASObject request)
	{
		ActionResult action =ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		if (action.result == 1) {
			mFightingMailInfoListContent = new ListCollection ();
			// "mailinfo" must be an object array whose elements are each ASObject, or the cast or
			// the foreach throws.
			object[] mailinfolist =(object[]) response["mailinfo"];
			foreach (ASObject obj in mailinfolist)
			{
				FightingMailInfoVO fightingMailInfoVO = ObjectHelper.Get<FightingMailInfoVO>(obj);
				mFightingMailInfoListContent.Add (fightingMailInfoVO);
			}
			NotifyAnObserver ("FightingMailInfoResult", null);
		}
	}

	/// <summary>
	/// 戰個痛初始化請求。
	/// </summary>
	public void DoInitializeFighting (int active = 0)
	{
		ASObject request = new ASObject ();
		// active defaults to 0, which leaves ext_icon[16] untouched in the callback.
		request["active"] = active;
		mSocketManager.PushMessage (34, 1, request);
		Logger.Log ("請求初始化戰個痛資料！");
	}

	/// <summary>
	/// 戰個痛加成請求。
	/// </summary>
	public void DoInitializeFightingAdd ()
	{
		mSocketManager.PushMessage (34, 2, null);
		Logger.Log ("請求戰個痛加成資料！");
	}

	/// <summary>
	/// 戰個痛戰鬥資訊請求。
	/// </summary>
	public void DoInitializeFightingMailInfo ()
	{
		mSocketManager.PushMessage (34, 3, null);
		Logger.Log ("請求戰個痛戰鬥資訊資料！");
	}

	/// <summary>
	/// 获取道具数据。
	/// </summary>
	/// <returns>The resource value refresh.</returns>
	/// <param name="resourceStr">Resource string.</param>
	public ItemValue GetResourceValue(string resourceStr)
	{
		// A "type,id,count" string such as "1,2003,5" yields type 1, id 2003 and count 5. Extra
		// fields are ignored, fewer than three throw IndexOutOfRangeException, and non-numeric
		// text throws FormatException.
		string[] strs = resourceStr.Split(',');
		ItemValue resourceValue = new ItemValue();
		resourceValue.type = int.Parse(strs[0]);
		resourceValue.id = int.Parse(strs[1]);
		resourceValue.count = int.Parse(strs[2]);
		return resourceValue;
	}
}
