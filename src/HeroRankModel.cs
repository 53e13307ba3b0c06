/*
 * Keeps the player's arena ranking state and exchanges it with the server through the shared
 * socket manager. Each public Do method pushes a request under a message pair, and the constructor
 * registers a callback on the same pair that parses the response, updates cached fields and
 * notifies observers with a named event. Several callbacks chain further requests: opening the
 * mode can fetch the battle list at once, and fights, enemy refreshes and bought attempts
 * re-request that list or resend a stored fight. Fight and add-time callbacks change the cached
 * battle list in place, so that list must have been loaded first.
 */
using System.Collections.Generic;

using UnityEngine;


using LitJson;


public class HeroRankModel : Model
{
	/// <summary>
	/// Cached singleton that carries every request and delivers every callback in this model.
	/// </summary>
	private SocketManager mSocketManager = null;
	
	/// <summary>
	/// Filled by OpenHeroRankRewardCallback, and GetHeroRankRewardCallback updates its reach values
	/// in place, so the reward list must be opened before a reward is claimed.
	/// </summary>
	private List<OpenWinArenaValue> mListOpenWinArenaValue = null;
	private List<ShopArenaItemValue> mShopArenaListValue = null;
    /// <summary>
    /// Snapshot from the last battle-list response; the fight and add-time callbacks change its
    /// counters locally between fetches.
    /// </summary>
    private OpenEnterArenaListValue mOpenEnterArenaListValue = null;
	private List<HeroRankFamousItemValue> mListHeroRankFamous = null;
	
	/// <summary>
	/// Battle type of the latest battle-list request, reused by DoGetHeroRankRank,
	/// DoAddHeroRankTime and the refresh after a fight.
	/// </summary>
	private int mBattleType = 0;
    private int mNum = 0;

    /// <summary>
    /// Balance overwritten by whichever response carried it last: open, battle list, reward claim,
    /// store open or purchase.
    /// </summary>
    private long mMoney = 0;
    private int mWinNum = 0;
	private int mSelfRank = 0;
	private int mOverTime = 0;
	
    private int mBuyStoreId = 0;
    private int mBuyStoreNum = 0;
	
	/// <summary>
	/// Request built by the latest DoFightHeroRank, kept so AddHeroRankTimeCallback can resend it
	/// after buying an attempt.
	/// </summary>
	private ASObject mTempFightInfo = null;
    /// <summary>
    /// Points from the most recent won fight, used by the replay popup; a lost fight leaves the
    /// previous value in place.
    /// </summary>
    private int mCurSPNum = 0;
	
	public HeroRankModel()
	{
		mSocketManager = SocketManager.GetInstance();
		// Each registration pairs a subcode with its callback, and the matching Do method pushes
		// the same pair.
		mSocketManager.RegisterCallback(14, 10, OpenHeroRankCallback, true);
		mSocketManager.RegisterCallback(14, 11, OpenHeroRankBattleCallback, true);
		mSocketManager.RegisterCallback(14, 12, OpenHeroRankRewardCallback, true);
		mSocketManager.RegisterCallback(14, 13, GetHeroRankRewardCallback, true);
		mSocketManager.RegisterCallback(14, 14, GetHeroRankRankCallback, true);
		mSocketManager.RegisterCallback(14, 15, OpenHeroRankStoreCallback, true);
		mSocketManager.RegisterCallback(14, 16, BuyHeroRankStoreCallback, true);
		mSocketManager.RegisterCallback(14, 17, FightHeroRankCallback, true);
		mSocketManager.RegisterCallback(14, 18, GetHeroRankBattleReportCallback, true);
		mSocketManager.RegisterCallback(14, 19, GetHeroRankTopBattleRecordCallback, true);
		mSocketManager.RegisterCallback(14, 20, RefreshRankStoreCallback, true);
		mSocketManager.RegisterCallback(14, 21, AddHeroRankTimeCallback, true);
		mSocketManager.RegisterCallback(14, 22, GetHeroRankFamousCallback, true);
	}
	
	public void DoOpenHeroRank()
	{
		mSocketManager.PushMessage(14, 10, null);
	}
	
	private void OpenHeroRankCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			OpenArenaValue vo = ObjectHelper.Get<OpenArenaValue>(response["listvo"]);
			
			mMoney = vo.num;
			// Example: pstat 1 picks pctime; pstat 0 with ostat 1 picks octime; otherwise the time
			// is 0.
			mOverTime = vo.pstat == 1? vo.pctime : vo.ostat == 1? vo.octime : 0;
			
			// When the response arrives outside the HeroRank module and pstat is 1 or 2, the
			// battle list for that type is requested straight away.
			if (ModuleManager.Current == null || ModuleManager.Current.name != "HeroRank")
			{
				if (vo.pstat == 1)
				{
					DoOpenHeroRankBattle(1);
				}
				else if (vo.pstat == 2)
				{
					DoOpenHeroRankBattle(2);
				}
			}
			
			NotifyAnObserver("Open_Hero_Rank_Succeed", vo);
		}
		else
		{
			// A failure is shown to the user only while the HeroRank module is current.
			if (ModuleManager.Current != null && ModuleManager.Current.name == "HeroRank")
			{
				ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
				LabelAlert.Show(result.msg, null);
			}
		}
	}

	public void DoOpenHeroRankBattle(int type, int isAfterBattle = 0)
	{
		ASObject battle = new ASObject();

		battle["type"] = type;
		battle["isAfterBattle"] = isAfterBattle;
		
		mSocketManager.PushMessage(14, 11, battle);
	}
	
	private void OpenHeroRankBattleCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			// The whole response is parsed here, not only its listvo entry.
			mOpenEnterArenaListValue = ObjectHelper.Get<OpenEnterArenaListValue>(response);
			
			// Type and flag are read back from the original request, so they match what
			// DoOpenHeroRankBattle sent.
			mBattleType = (int)request["type"];
			int isAfterBattle = (int)request["isAfterBattle"];
			mNum = mOpenEnterArenaListValue.selfinfo.score;
			mWinNum = mOpenEnterArenaListValue.otherinfo.win_num;
			mSelfRank = mOpenEnterArenaListValue.selfinfo.rank;
			mMoney = mOpenEnterArenaListValue.selfinfo.pnum;
			 
			// A plain open, or any type 2 response, raises the open event; a refresh after a fight
			// on another type raises the update event, e.g. type 1 with isAfterBattle 1 gives
			// Update_Hero_Rank_Info_Succeed.
			if (isAfterBattle == 0 || mBattleType == 2)
			{
				NotifyAnObserver("Open_Hero_Rank_Battle_Succeed", mOpenEnterArenaListValue);
			}
			else
			{
				NotifyAnObserver("Update_Hero_Rank_Info_Succeed", mOpenEnterArenaListValue);
			}
		}
	}
	
	public void DoOpenHeroRankReward(int type = 1)
	{
		ASObject reward = new ASObject();
		reward["type"] = type;

		mSocketManager.PushMessage(14, 12, reward);
	}
	
	private void OpenHeroRankRewardCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			mListOpenWinArenaValue = ObjectHelper.Get<List<OpenWinArenaValue>>(response["listvo"]);		
			NotifyAnObserver("Open_Hero_Rank_Reward_Succeed", mListOpenWinArenaValue);
		}
	}
	
	public void DoGetHeroRankReward(int type, int id)
	{
		ASObject reward = new ASObject();
		reward["type"] = type;
		reward["id"] = id;
		
		mSocketManager.PushMessage(14, 13, reward);
	}
	
	private void GetHeroRankRewardCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			// The claimed reward's id comes from the request, since the response is matched
			// against it below.
			int id = (int)request["id"];
			OpenArenaListValue vo = ObjectHelper.Get<OpenArenaListValue>(response);
			
			mMoney = vo.actionResult.silver;
			
			// Every cached reward copies reach from each returned entry with the same id; the
			// event fires with the claimed entry's reward, and fires not at all if that id is not
			// cached.
			for (int i = 0; i < mListOpenWinArenaValue.Count; ++i)
			{
				for (int j = 0; j < vo.listvo.Count; ++j)
				{
					if (mListOpenWinArenaValue[i].id == vo.listvo[j].id)
					{
						mListOpenWinArenaValue[i].reach = vo.listvo[j].reach;
					}
				}
				
				if (mListOpenWinArenaValue[i].id == id)
				{
					NotifyAnObserver("Get_Hero_Rank_Reward_Succeed", mListOpenWinArenaValue[i].reward);
				}
			}
		}
	}
	
	public void DoGetHeroRankRank()
	{
		ASObject rank = new ASObject();
		// Uses the cached type, so before any battle list has loaded it sends 0.
		rank["type"] = mBattleType;
		
		mSocketManager.PushMessage(14, 14, rank);
	}
	
	private void GetHeroRankRankCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			OpenArenaTopListValue vo = ObjectHelper.Get<OpenArenaTopListValue>(response);

			NotifyAnObserver("Get_Hero_Rank_Rank_Succeed", vo);
		}
	}
	
	public void DoOpenHeroRankStore()
	{
		mSocketManager.PushMessage(14, 15, null);
	}

	private void OpenHeroRankStoreCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			mShopArenaListValue = ObjectHelper.Get<List<ShopArenaItemValue>>(response["listvo"]);
			// The count is cast to int before being stored in the long balance, so the response
			// value must fit in an int.
			mMoney = (int)response["num"];
			NotifyAnObserver("Open_Hero_Rank_Store_Succeed", mShopArenaListValue);
		}
	}

	/// <summary>
	/// The data must be an ASObject holding id and num, because BuyHeroRankStoreCallback reads both
	/// back from the request.
	/// </summary>
	public void DoBuyHeroRankStore(object data)
	{
		mSocketManager.PushMessage(14, 16, data as ASObject);
	}
	
	private void BuyHeroRankStoreCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			// Item id and amount are kept from the request so observers can read which purchase
			// succeeded.
			mBuyStoreId = (int)request["id"];
			mBuyStoreNum = (int)request["num"];
			
			OpenArenaListValue vo = ObjectHelper.Get<OpenArenaListValue>(response);
			
			mMoney = vo.num;
			
			NotifyAnObserver("Buy_Hero_Rank_Store_Succeed", vo);
		}
	}
	
	public void DoRefreshRankEnemy(int type)
	{
		ASObject refresh = new ASObject();
		refresh["type"] = type;
		mSocketManager.PushMessage(14, 20, refresh);
	}
	
	/// <summary>
	/// Handles the enemy-refresh reply; on success it stores the requested type and reloads the
	/// battle list with it.
	/// </summary>
	private void RefreshRankStoreCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response, true))
		{
			mBattleType = (int)request["type"];
			
			DoOpenHeroRankBattle(mBattleType);
			
			NotifyAnObserver("Refresh_Hero_Rank_Store_Enemy_Succeed", null);
		}
	}
	
	/// <summary>
	/// Passing isFight 1 makes the callback resend the fight stored by DoFightHeroRank once the
	/// purchase succeeds.
	/// </summary>
	public void DoAddHeroRankTime(int f, int isFight = 0)
	{
		ASObject add = new ASObject();
		add["type"] = mBattleType;
		
		// 1:Refresh, 0:Fight
		add["f"] = f;
		add["isFight"] = isFight;
		mSocketManager.PushMessage(14, 21, add);
	}
	
	private void AddHeroRankTimeCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response, true))
		{
			int f = (int)request["f"];
			
			if (f == 1)
			{
				// Counters are raised locally instead of being re-fetched, which relies on
				// mOpenEnterArenaListValue already being loaded.
				mOpenEnterArenaListValue.otherinfo.flash_num++;
				mOpenEnterArenaListValue.otherinfo.buy_flash_num++;
				LabelAlert.Show("購買重新整理次數成功", null);
			}
			else
			{
				mOpenEnterArenaListValue.otherinfo.fight_num++;
				mOpenEnterArenaListValue.otherinfo.buy_fight_num++;
				LabelAlert.Show("購買挑戰次數成功", null);
			}
			
			int isFight = (int)request["isFight"];
			
			if (isFight == 1)
			{
				// Completes the buy-then-fight path: DoFightHeroRank with canFight false stores
				// the request, then DoAddHeroRankTime(0, 1) buys an attempt and this line sends
				// the fight.
				mSocketManager.PushMessage(14, 17, mTempFightInfo);
			}
			
			NotifyAnObserver("Add_Hero_Rank_Time_Succeed", null);   
		}
	}
	
	public void DoGetHeroRankFamous()
	{
		mSocketManager.PushMessage(14, 22, null);
	}
	
	private void GetHeroRankFamousCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			LoginModel loginModel = ModelManager.GetModel<LoginModel>();
			List<HallOfFameValue> listHallOfFameValue = ObjectHelper.Get<List<HallOfFameValue>>(response["listvo"]);
			// A new list is built on each response, so an empty or missing listvo still notifies
			// with an empty list.
			mListHeroRankFamous = new List<HeroRankFamousItemValue>();
			
			if(listHallOfFameValue != null && listHallOfFameValue.Count > 0)
			{
				for (int i = 0; i < listHallOfFameValue.Count; ++i)
				{
					HeroRankFamousItemValue vo = new HeroRankFamousItemValue();
					vo.info = listHallOfFameValue[i];
					// Index is the one-based position in the server's order.
					vo.index = i + 1;
					
					// The server name comes from the login model's channel list; the last match
					// wins, and the name is left unset if none matches.
					for (int j = 0; j < loginModel.ChannelCollection.Count; ++j)
					{
	                    ChannelValue cv = loginModel.ChannelCollection[j] as ChannelValue;
						
						if (cv.serverid == vo.info.serverid)
						{
							vo.serverName = cv.name;
						}
					}
					
					mListHeroRankFamous.Add(vo);
				}
			}
			
			NotifyAnObserver("Get_Hero_Rank_Famous_Succeed", mListHeroRankFamous);      
		}
	}

    public void DoFightHeroRank(string accountid, string serverid, int type, int rank, bool canFight = true)
    {
		ASObject fight = new ASObject();
		fight["accountid"] = accountid;
		fight["serverid"] = serverid;
		fight["type"] = type;
		fight["rank"] = rank;
		
		// Stored even when canFight is false, so a later purchase with isFight 1 can send it.
		mTempFightInfo = fight;
		
		if (canFight == true)
		{
			mSocketManager.PushMessage(14, 17, fight);
		}
	}

    private void FightHeroRankCallback(ASObject response, ASObject request)
    {
		if (ActionResult.Check(response["actionResult"], true))
		{
			string accountid = request["accountid"].ToString();
			string serverid = request["serverid"].ToString();
			ArenaResultValue vo = ObjectHelper.Get<ArenaResultValue>(response["listvo"]);
			
			// Local state changes only when a battle list is cached and the fight was won;
			// otherwise only the refresh below runs.
			if (mOpenEnterArenaListValue.arenalistvo != null && mOpenEnterArenaListValue.arenalistvo.Count > 0)
			{
				if (vo.win_flag == 1)
				{
					for (int i = 0; i < mOpenEnterArenaListValue.arenalistvo.Count; ++i)
					{
						// The opponent is matched on both account and server id; the first match
						// is marked with isf 1 and adds one win.
						if (mOpenEnterArenaListValue.arenalistvo[i].accountid == accountid && mOpenEnterArenaListValue.arenalistvo[i].serverid == serverid)
						{
							mOpenEnterArenaListValue.arenalistvo[i].isf = 1;				
							++mWinNum;
							break;
						}
					}
							
					// Example: mNum 100 and spit 15 leave mNum at 115 and mCurSPNum at 15, while
					// one fight attempt is taken off the cached count.
					mOpenEnterArenaListValue.selfinfo.score += vo.score;
					--mOpenEnterArenaListValue.otherinfo.fight_num;
					mNum += vo.spit;
                    mCurSPNum = vo.spit;
				}
			}
			
			// After any successful fight the list is reloaded with isAfterBattle 1, so the
			// callback can send the update event instead of the open event.
			DoOpenHeroRankBattle(mBattleType, 1);		
			
			NotifyAnObserver("Fight_Hero_Rank_Succeed", vo);
		}
		else
		{
			// On failure the list is reloaded as a plain open, which raises the open event.
			DoOpenHeroRankBattle(mBattleType);
		}
    }
	
	public void DoHeroRankBattleRecord()
	{
		mSocketManager.PushMessage(14, 18, null);
	}
	
	private void GetHeroRankBattleReportCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			List<ArenaReportItemValue> listArenaReportItemValue = ObjectHelper.Get<List<ArenaReportItemValue>>(response["listvo"]);
			
			NotifyAnObserver("Get_Hero_Rank_Battle_Record_Succeed", listArenaReportItemValue);
		}
	}
	
	public void DoGetHeroRankTopBattleRecord()
	{
		mSocketManager.PushMessage(14, 19, null);
	}
	
	private void GetHeroRankTopBattleRecordCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			List<ArenaTopReportItemValue> listArenaTopReportItemValue = ObjectHelper.Get<List<ArenaTopReportItemValue>>(response["listvo"]);
			
			NotifyAnObserver("Get_Hero_Rank_Top_Battle_Report_Succeed", listArenaTopReportItemValue);
		}	
	}
	
	public void DoStartReportBattle(string key)
	{
		BattleModel bm = ModelManager.GetModel<BattleModel>();
		bm.StartTopHeroRank1ReportBattle(key);
		// The observer is added on every call and removed in OnBattleFinish, so each replay must
		// finish before the next one starts.
		bm.AddObserver("BattleFinish", OnBattleFinish);
	}

	public void DoCheckTopBattleRecord(string key)
	{
		BattleModel bm = ModelManager.GetModel<BattleModel>();
		bm.StartTopHeroRank2ReportBattle(key);
		bm.AddObserver("BattleFinish", OnBattleFinish);
	}
	
	private void OnBattleFinish(object data)
	{
		BattleModel bm = ModelManager.GetModel<BattleModel>();
		// Removed first so the handler runs once per replay, even if no popup follows.
		bm.RemoveObserver("BattleFinish", OnBattleFinish);

		if (bm.Result == BattleResult.Victory)
		{
			// The popup shows points from the last won fight, not from the replayed battle.
			if (mCurSPNum > 0)
			{
				List<ResourceValue> rList = new List<ResourceValue>();
				ResourceValue rv = new ResourceValue();
				rv.bid = 9;
				rv.id = 99925;
				rv.num = mCurSPNum;
				rList.Add(rv);
				RewardPopup.Show(rList, null, string.Empty, 95, 0, "確 定");
			}
		}
	}
    /// <summary>
    /// Gets or sets the list open win arena value.
    /// </summary>
    public List<OpenWinArenaValue> ListOpenWinArenaValue
	{
		get
		{
			return mListOpenWinArenaValue;
		}
		set
		{
			mListOpenWinArenaValue = value;
		}
	}
	
    /// <summary>
    /// Gets or sets the shop arena list value.
    /// </summary>
    public List<ShopArenaItemValue> ShopArenaListValue
	{
		get
		{
			return mShopArenaListValue;
		}
		set
		{
			mShopArenaListValue = value;
		}
	}
	
    /// <summary>
    /// Gets or sets the open enter arena list value.
    /// </summary>
    public OpenEnterArenaListValue OpenEnterArenaListValue
    {
        get
        {
            return mOpenEnterArenaListValue;
        }
        set
        {
            mOpenEnterArenaListValue = value;
        }
    }
	
	/// <summary>
    /// Gets or sets the hero rank famous list.
    /// </summary>
    public List<HeroRankFamousItemValue> ListHeroRankFamous
    {
        get
        {
            return mListHeroRankFamous;
        }
        set
        {
            mListHeroRankFamous = value;
        }
    }
	
    /// <summary>
    /// Gets or sets the num.
    /// </summary>
    public int Num
    {
		// Starts from selfinfo.score on each battle-list load and grows by spit after each won
		// fight.
		get
		{
			return mNum;
		}
		set
		{
			mNum = value;
		}
	}

    /// <summary>
    /// Gets or sets the battle type.
    /// </summary>
    public int BattleType
    {
		get
		{
			return mBattleType;
		}
		set
		{
			mBattleType = value;
		}
	}
	
    /// <summary>
    /// Gets or sets the win num.
    /// </summary>
    public int WinNum
    {
		get
		{
			return mWinNum;
		}
		set
		{
			mWinNum = value;
		}
	}
	
    /// <summary>
    /// Gets or sets the money.
    /// </summary>
    public long Money
    {
		get
		{
			// The balance as last set by a callback; writing it here changes only the local copy.
			return mMoney;
		}
		set
		{
			mMoney = value;
		}
	}
	
    /// <summary>
    /// Gets or sets the rank.
    /// </summary>
    public int SelfRank
    {
		get
		{
			return mSelfRank;
		}
		set
		{
			mSelfRank = value;
		}
	}
	
    /// <summary>
    /// Gets or sets the over time.
    /// </summary>
    public int OverTime
    {
		get
		{
			return mOverTime;
		}
		set
		{
			mOverTime = value;
		}
	}
	
    /// <summary>
    /// Gets or sets the buy store id.
    /// </summary>
    public int BuyStoreId
    {
		get
		{
			// Set only by BuyHeroRankStoreCallback, from the request of the latest successful
			// purchase.
			return mBuyStoreId;
		}
		set
		{
			mBuyStoreId = value;
		}
	}
	
    /// <summary>
    /// Gets or sets the buy store num.
    /// </summary>
    public int BuyStoreNum
    {
		get
		{
			return mBuyStoreNum;
		}
		set
		{
			mBuyStoreNum = value;
		}
	}
}
