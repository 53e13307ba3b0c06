/*
 * Keeps the client's copy of dungeon state (general, elite and activity dungeon lists, sweep
 * cooldown, star collection, rank list and attempt purchases) and syncs it with the server through
 * socket messages in group 4. Each public Do* method pushes a request with a sub-id, and the
 * constructor binds one callback per sub-id. Each callback parses the reply, updates fields and
 * notifies observers by string key. The challenge callbacks start a battle through BattleModel and
 * attach a BattleFinish observer that removes itself and applies the result locally.
 * EnterDungeonMap must set mCurDungeonVO before calling any method that reads its dungeon_id or
 * npc_info.
 */
using System;
using System.Collections.Generic;

public class DungeonModel : Model
{
	private SocketManager mSocketManager;
	public int mCurDungeonType;
	/// <summary>
	/// FubenDungeonListVO entries, kept in the reverse of the order the server sends them;
	/// UpdateFightSuccess inserts newly unlocked dungeons at index 0 to match.
	/// </summary>
	public ListCollection mGeneralDungeonList;
	/// <summary>
	/// Sweep cooldown in seconds. StarMopUpTimerHandler decrements it once per tick until it
	/// reaches zero.
	/// </summary>
	public int mDungeonSweepNPCTime;
	public int mDungeonSweepNPCCleanCount;
	public ItemValue[] mGeneralDungeonBoxReward;
	public int mGeneralCount;
	public FubenDungeonListVO mCurDungeonVO;
	public FubenMopUpRewardData mMopUpReward;
	public ListCollection mEliteDungeonList;
	public FubenEliteListVO mCurDungeonEliteVO;
	/// <summary>
	/// Copied from the "proc" array of the elite reply. UpdateEliteFightSuccess treats index 0 as a
	/// running count and index 1 as its cap.
	/// </summary>
	public int[] mEliteCount;
	public int mDungeonEliteCount;
	/// <summary>
	/// Sum of cur_star over the general list. Reaching 6 sends the collect-star request (sub-id
	/// 18).
	/// </summary>
	public int mCurDungeonAllStar;
	public ListCollection mActivityDungeonList;
	public int mCurDungeonActivityId;
	/// <summary>
	/// Set from the challenge request in ChallengeNpcCallback and read by UpdateFightSuccess once
	/// the battle ends, so a finish without a prior challenge reply uses stale values.
	/// </summary>
	private int mCurFightNpcId;
	private int mCurDegree;
	public ListCollection mDungeonCoinsList;
	public VipPreBuyData mFubenPreBuyData;
	/// <summary>
	/// BuyFubenCallback only applies a purchase while this is positive, then resets it to 0, so
	/// callers set it before DoBuyFuben.
	/// </summary>
	public int mCurBuyActivityDungeonId;

	public int OpenID;

	public int NodeId;

	public int EliteOpenID;

	public int TabType = 0;

	public ChangeHeroStarVO mCollectStarData;

	public FubenOrderListVO mSelfRankInfo;

	public ListCollection mDungeonRankListInfo;

	/// <summary>
	/// Luck rewards as ItemValues. ChallengeNpcCallback clears it before a battle, so a non-null
	/// value at OnBattleFinish means it was filled after the battle started.
	/// </summary>
	public ItemValue[] mExtraReward;

	/// <summary>
	/// Number of sweeps the user's orders allow, computed in DoQuickBattle and applied later by
	/// UpdateMopUpSuccess when the sweep reply arrives.
	/// </summary>
	private int mQuickBattleTimes;

	public DungeonModel()
	{
		// Every handler is bound to group 4 with its own sub-id. The Do* methods push requests
		// with the same pair, and the socket manager routes the reply back here together with the
		// original request object.
		this.mSocketManager = SocketManager.GetInstance();
		this.mSocketManager.RegisterCallback(4, 1, new SocketCallback(this.GeneralDungeonCallback), true);
		this.mSocketManager.RegisterCallback(4, 2, new SocketCallback(this.DungeonFightNPCCallback), true);
		this.mSocketManager.RegisterCallback(4, 3, new SocketCallback(this.SweepNPCCallback), true);
		this.mSocketManager.RegisterCallback(4, 4, new SocketCallback(this.EliteCallback), true);
		this.mSocketManager.RegisterCallback(4, 5, new SocketCallback(this.FightEliteNPCCallback), true);
		this.mSocketManager.RegisterCallback(4, 6, new SocketCallback(this.RankListCallback), true);
		this.mSocketManager.RegisterCallback(4, 7, new SocketCallback(this.ChallengeNpcCallback), true);
		this.mSocketManager.RegisterCallback(4, 8, new SocketCallback(this.ChallengeEliteNpcCallback), true);
		this.mSocketManager.RegisterCallback(4, 10, new SocketCallback(this.GetStarRewardCallback), true);
		this.mSocketManager.RegisterCallback(4, 11, new SocketCallback(this.GetActivityDungeonCallback), true);
		this.mSocketManager.RegisterCallback(4, 12, new SocketCallback(this.ChallengeActivityNpcCallback), true);
		this.mSocketManager.RegisterCallback(4, 14, new SocketCallback(this.PreBuyFubenCallback), true);
		this.mSocketManager.RegisterCallback(4, 15, new SocketCallback(this.BuyFubenCallback), true);
		this.mSocketManager.RegisterCallback(4, 16, new SocketCallback(this.CleanQuickProcCallback), true);
		this.mSocketManager.RegisterCallback(4, 17, new SocketCallback(this.GetDungeonSweepDataCallback), true);
		this.mSocketManager.RegisterCallback(4, 18, new SocketCallback(this.AllStarChangeCallback), true);
		this.mSocketManager.RegisterCallback(4, 19, new SocketCallback(this.AllRewardChangeCallback), true);
		this.mSocketManager.RegisterCallback(4, 20, new SocketCallback(this.GetChallengeProcCallback), true);
		this.mSocketManager.RegisterCallback(4, 21, new SocketCallback(this.ResetChallengeProcCallback), true);
		this.mGeneralDungeonList = new ListCollection();
		this.mEliteDungeonList = new ListCollection();
		this.mActivityDungeonList = new ListCollection();
		this.mFubenPreBuyData = new VipPreBuyData();
		this.mDungeonCoinsList = new ListCollection();
		// The coin list comes straight from XmlActivityCoins config rows, in config order, and is
		// not refreshed by any server reply.
		List<XmlActivityCoins> all = XmlModel.GetAll<XmlActivityCoins>();
		for (int i = 0; i < all.Count; i++)
		{
			this.mDungeonCoinsList.Add(all[i]);
		}
		this.mDungeonRankListInfo = new ListCollection();
		this.mCollectStarData = new ChangeHeroStarVO();
	}

	public static bool isShowingLimitShopGoods = false;

	private void GeneralDungeonCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			object[] array = (object[])response["listvo"];
			ListCollection listCollection = new ListCollection();
			foreach (ASObject ao in array)
			{		
				FubenDungeonListVO fubenDungeonListVO = ObjectHelper.Get<FubenDungeonListVO>(ao);
				// isRedPoint becomes 1 if any change entry equals 1, meaning a star box has been
				// reached but not claimed (claimed boxes are 2), and 0 otherwise. An empty change
				// array leaves isRedPoint untouched.
				foreach (int num2 in fubenDungeonListVO.change)
				{
					if (num2 == 1)
					{
						fubenDungeonListVO.isRedPoint = 1;
						break;
					}
					fubenDungeonListVO.isRedPoint = 0;
				}
				listCollection.Add(fubenDungeonListVO);
			}
			this.mGeneralDungeonList = listCollection;
			// Reversing puts the server's last entry first. UpdateFightSuccess relies on this
			// order when it appends a new dungeon.
			this.mGeneralDungeonList.Reverse();
			this.mGeneralCount = this.mGeneralDungeonList.Count;
			this.mDungeonSweepNPCTime = (int)response["ctime"];
			// The timer is started even when ctime is 0. In that case the handler stops itself on
			// its first tick.
			this.StarMopUpTimer();
			this.mDungeonSweepNPCCleanCount = (int)response["clean_time"];
			this.mCurDungeonAllStar = this.GetCurStarCount();
			// Uses >= here, unlike the == 6 check after a won fight, so a reload with 6 or more
			// stars always asks for collect-star data.
			if (this.mCurDungeonAllStar >= 6)
			{
				this.DoDungeonCollectStar();
			}
			this.NotifyAnObserver("GeneralDungeonResult", true);
			Logger.Log("普通副本資料轉換完畢！");
			
		}
		else
		{
			Logger.Log("普通副本資料返回異常！");
		}
	}

	private void DungeonFightNPCCallback(ASObject response, ASObject request)
	{
		// Converts each luckyinfo entry (bid to type, id to id, num to count) into mExtraReward.
		// OnBattleFinish uses it to raise DungeonFightExtraResult after a victory.
		BattleFightValue battleFightValue = response["data"] as BattleFightValue;
		if (battleFightValue.luckyinfo != null)
		{
			ResourceValue[] luckyinfo = battleFightValue.luckyinfo;
			int num = luckyinfo.Length;
			ItemValue[] array = new ItemValue[num];
			for (int i = 0; i < num; i++)
			{
				ItemValue itemValue = new ItemValue();
				itemValue.type = luckyinfo[i].bid;
				itemValue.id = luckyinfo[i].id;
				itemValue.count = luckyinfo[i].num;
				array[i] = itemValue;
			}
			this.mExtraReward = array;
		}
	}

	private void SweepNPCCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			// Each rewardinfo element is one swept battle. Its rewardinfo, spoils and luckyinfo
			// arrays are totalled across all battles into mMopUpReward and mExtraReward.
			object[] array = (object[])response["rewardinfo"];
			int i = array.Length;
			this.mMopUpReward = new FubenMopUpRewardData();
			ListCollection listCollection = new ListCollection();
			List<ItemValue> list = new List<ItemValue>();
			for (int j = 0; j < i; j++)
			{
				RewardInfoVO rewardInfoVO = ObjectHelper.Get<RewardInfoVO>(array[j]);
				for (int k = 0; k < rewardInfoVO.rewardinfo.Length; k++)
				{
					// Only bid 9 entries are summed, and only for ids 99901, 99903 and 99911 into
					// silverNum, soulNum and expNum. Any other bid 9 id is dropped.
					if (rewardInfoVO.rewardinfo[k].bid == 9)
					{
						if (rewardInfoVO.rewardinfo[k].id == 99901)
						{
							this.mMopUpReward.silverNum += rewardInfoVO.rewardinfo[k].num;
						}
						else if (rewardInfoVO.rewardinfo[k].id == 99903)
						{
							this.mMopUpReward.soulNum += rewardInfoVO.rewardinfo[k].num;
						}
						else if (rewardInfoVO.rewardinfo[k].id == 99911)
						{
							this.mMopUpReward.expNum += rewardInfoVO.rewardinfo[k].num;
						}
					}
				}
				for (int l = 0; l < rewardInfoVO.spoils.Length; l++)
				{
					// Spoils are merged by matching type and id. A stackable match adds to its
					// count; a non-stackable match or no match appends a new entry. For example,
					// two battles each dropping (1, 500, 2) of a stackable type give one entry
					// with count 4.
					if (listCollection.Count > 0)
					{
						for (int m = 0; m < listCollection.Count; m++)
						{
							ItemValue itemValue = (ItemValue)listCollection[m];
							// Once the list has entries, a spoil with bid 1 and id <= 0 is skipped
							// for every m, including the last, so it is never appended. The very
							// first spoil goes in through the else branch without this check.
							if (rewardInfoVO.spoils[l].bid == 1 && rewardInfoVO.spoils[l].id <= 0)
							{
								Logger.Log("第" + l + "次戰鬥沒有獲得任何獎勵！");
								continue;
							}
							if (itemValue.type == rewardInfoVO.spoils[l].bid && itemValue.id == rewardInfoVO.spoils[l].id)
							{
								if (this.isStacking(itemValue.type))
								{
									itemValue.count += rewardInfoVO.spoils[l].num;
									listCollection.UpdateItem(itemValue);
								}
								else
								{
									listCollection.Add(this.GetRewardObject(rewardInfoVO.spoils[l]));
								}
								break;
							}
							if (m + 1 == listCollection.Count)
							{
								listCollection.Add(this.GetRewardObject(rewardInfoVO.spoils[l]));
								break;
							}
						}
					}
					else
					{
						listCollection.Add(this.GetRewardObject(rewardInfoVO.spoils[l]));
					}
				}
				// Luck rewards are merged the same way as spoils, but into a List<ItemValue> that
				// is copied into mExtraReward below.
				for (int n = 0; n < rewardInfoVO.luckyinfo.Length; n++)
				{
					if (list.Count > 0)
					{
						for (int num = 0; num < list.Count; num++)
						{
							ItemValue itemValue2 = list[num];
							if (itemValue2.type == rewardInfoVO.luckyinfo[n].bid && itemValue2.id == rewardInfoVO.luckyinfo[n].id)
							{
								if (this.isStacking(itemValue2.type))
								{
									itemValue2.count += rewardInfoVO.luckyinfo[n].num;
									list[num] = itemValue2;
								}
								else
								{
									list.Add(this.GetRewardObject(rewardInfoVO.luckyinfo[n]));
								}
								break;
							}
							if (num + 1 == list.Count)
							{
								list.Add(this.GetRewardObject(rewardInfoVO.luckyinfo[n]));
								break;
							}
						}
					}
					else
					{
						list.Add(this.GetRewardObject(rewardInfoVO.luckyinfo[n]));
					}
				}
			}
			this.mMopUpReward.itemList = listCollection;
			ItemValue[] array2 = new ItemValue[list.Count];
			for (int num2 = 0; num2 < list.Count; num2++)
			{
				ItemValue itemValue3 = new ItemValue();
				itemValue3.type = list[num2].type;
				itemValue3.id = list[num2].id;
				itemValue3.count = list[num2].count;
				array2[num2] = itemValue3;
			}
			this.mExtraReward = array2;
			// The npc and difficulty come from the original request, not the reply.
			// UpdateMopUpSuccess then adds the swept count to that npc's fight total.
			int npcId = (int)request["npc_id"];
			this.mMopUpReward.difficulty = (int)request["type_army"];
			this.UpdateMopUpSuccess(npcId, this.mMopUpReward.difficulty);
			// The value 3 is passed through to observers unchanged.
			this.NotifyAnObserver("QuickBattleRewardResult", 3);
		}
	}

	private ItemValue GetRewardObject(FubenRewardVO spoil)
	{
		ItemValue result = new ItemValue();
		result.type = spoil.bid;
		result.id = spoil.id;
		result.count = spoil.num;
		return result;
	}

	private bool isStacking(int type)
	{
		// The lookup key is the reward's type (bid), not its item id. Stacking therefore applies
		// per category.
		return XmlModel.Get<XmlBagBaseCell>(type).stacking == 1;
	}

	private void EliteCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			// The proc values are copied one by one into mEliteCount.
			object[] array = (object[])response["proc"];
			this.mEliteCount = new int[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				this.mEliteCount[i] = (int)array[i];
			}
			object[] array2 = (object[])response["listvo"];
			ListCollection listCollection = new ListCollection();
			foreach (ASObject ao in array2)
			{				
				FubenEliteListVO item = ObjectHelper.Get<FubenEliteListVO>(ao);
				listCollection.Add(item);
			}
			this.mEliteDungeonList = listCollection;
			// The same reversal as the general list.
			this.mEliteDungeonList.Reverse();
			this.mDungeonEliteCount = this.mEliteDungeonList.Count;
			this.NotifyAnObserver("EliteDungeonResult", null);
			Logger.Log("精英副本資料轉換完畢！");
		}
		else
		{
			Alert.Show(actionResult.msg, string.Empty, 1u, null, null);
		}
	}

	private void FightEliteNPCCallback(ASObject response, ASObject request)
	{
		
	}

	private void RankListCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			this.mSelfRankInfo = ObjectHelper.Get<FubenOrderListVO>(response["selfinfo"]);
			object[] array = (object[])response["listvo"];
			ListCollection listCollection = new ListCollection();
			foreach (ASObject ao in array)
			{
				FubenOrderListVO fubenOrderListVO = ObjectHelper.Get<FubenOrderListVO>(ao);
				// Only list rows are tagged with type 1; mSelfRankInfo keeps whatever the reply
				// carried.
				fubenOrderListVO.type = 1;
				listCollection.Add(fubenOrderListVO);
			}
			this.mDungeonRankListInfo = listCollection;
			this.NotifyAnObserver("DungeonRankListResult", 1);
		}
		else
		{
			Alert.Show(actionResult.msg, string.Empty, 1u, null, null);
		}
	}

	private void ChallengeNpcCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			// Stored before the City check, so these values change even when no battle is started.
			this.mCurFightNpcId = (int)request["npc_id"];
			this.mCurDegree = (int)request["type_army"];
			BattleModel model = ModelManager.GetModel<BattleModel>();
			BattleDungeonValue battleDungeonValue = new BattleDungeonValue();
			battleDungeonValue.dungeonID = (int)request["dungeon_id"];
			battleDungeonValue.npcID = (int)request["npc_id"];
			battleDungeonValue.armyType = (int)request["type_army"];
			battleDungeonValue.heroes = ObjectHelper.Get<List<BattleArmyValue>>(response["herolist"]);
			// The observer is attached only when a battle is started here, so OnBattleFinish
			// runs for that battle alone.
			if (ModuleManager.City.activeSelf)
			{
				// Clearing here means only a reward set after this point, by
				// DungeonFightNPCCallback, triggers DungeonFightExtraResult when the battle
				// finishes.
				this.mExtraReward = null;
				model.AddObserver("BattleFinish", new NotificationObserver(this.OnBattleFinish));
				model.StartBattle(battleDungeonValue);
			}
		}
	}

	private void OnBattleFinish(object data)
	{
		BattleModel model = ModelManager.GetModel<BattleModel>();
		// A new delegate for the same instance and method compares equal, so this removes the
		// observer added before the battle and keeps it from firing for later battles.
		model.RemoveObserver("BattleFinish", new NotificationObserver(this.OnBattleFinish));
		if (model.Result == BattleResult.Victory)
		{
			// UpdateFightSuccess reads mCurFightNpcId, mCurDegree and mCurDungeonVO, all of which
			// must still describe the battle that just ended.
			this.UpdateFightSuccess();
			if (this.mExtraReward != null)
			{
				this.NotifyAnObserver("DungeonFightExtraResult", null);
			}
			Logger.Log("副本戰鬥勝利！");
		}
		else
		{
			this.UpdateFightFailed();
			Logger.Log("副本戰鬥失敗！");
		}
		// For the two targets listed, a report is built from the battle parameter. Dungeon 101,
		// npc 5, army type 1 and a victory give "3001|101_5,<dungeon>_<stronghold>,Main_easy,1,1".
		// A defeat sends "2" and "0" as the last two fields.
		if (Config.Target == PlatformTarget.IDSAppStore || Config.Target == PlatformTarget.IDSYQCRGJBAppStore)
		{
			BattleDungeonValue battleDungeonValue = model.Parameter as BattleDungeonValue;
			XmlDungeon xmlDungeon = XmlModel.Get<XmlDungeon>(battleDungeonValue.dungeonID);
			XmlStronghold xmlStronghold = XmlModel.Get<XmlStronghold>(battleDungeonValue.npcID);
			string sceneID = string.Concat(new object[]
			{
				battleDungeonValue.dungeonID,
				"_",
				battleDungeonValue.npcID
			});
			string sceneName = xmlDungeon.name + "_" + xmlStronghold.name;
			string mapName = "Main_" + this.ArmyTypeToString(battleDungeonValue.armyType);
			string battleResult = (model.Result != BattleResult.Victory) ? "2" : "1";
			string extras = (model.Result != BattleResult.Victory) ? "0" : battleDungeonValue.armyType.ToString();
			PlatformManager.GetInstance().ExtraFunction(string.Concat(new string[]
			{
				"3001|",
				sceneID,
				",",
				sceneName,
				",",
				mapName,
				",",
				battleResult,
				",",
				extras
			}));
		}
	}

	private string ArmyTypeToString(int armyType)
	{
		string result = string.Empty;
		// Army types other than 1, 2 and 3 give an empty string, so the map name becomes just
		// "Main_".
		switch (armyType)
		{
		case 1:
			result = "easy";
			break;
		case 2:
			result = "normal";
			break;
		case 3:
			result = "hard";
			break;
		}
		return result;
	}

	private void ChallengeEliteNpcCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			BattleEliteValue battleEliteValue = new BattleEliteValue();
			battleEliteValue.eliteID = (int)request["elite_id"];
			battleEliteValue.heroes = ObjectHelper.Get<List<BattleArmyValue>>(response["herolist"]);
			BattleModel model = ModelManager.GetModel<BattleModel>();
			// The elite battle uses its own finish observer, which also removes itself on the
			// first BattleFinish.
			model.AddObserver("BattleFinish", new NotificationObserver(this.OnEliteBattleFinish));
			model.StartBattle(battleEliteValue);
			return;
		}
		Alert.Show(actionResult.msg, string.Empty, 1u, null, null);
	}

	private void OnEliteBattleFinish(object data)
	{
		BattleModel model = ModelManager.GetModel<BattleModel>();
		model.RemoveObserver("BattleFinish", new NotificationObserver(this.OnEliteBattleFinish));
		if (model.Result == BattleResult.Victory)
		{
			// After a win the whole elite list is requested again from the server instead of being
			// updated locally. UpdateEliteFightSuccess is not called on this path.
			this.DoInitializeEliteDungeon();
			this.NotifyAnObserver("EliteDungeonFightSuccess", null);
			Logger.Log("精英副本戰鬥勝利！");
		}
		else
		{
			this.UpdateEliteFightFailed();
			Logger.Log("精英副本戰鬥失敗！");
		}
	}

	private void GetStarRewardCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			List<ResourceValue> rewardlist = ObjectHelper.Get<List<ResourceValue>>(response["rewardvo"]);
			RewardPopup.Show(rewardlist, null, string.Empty, 95, 0, "確 定");
			this.NotifyAnObserver("GetDungeonStarReward", null);
			int dungeonId = (int)request["dungeon_id"];
			// Recomputes isRedPoint for this dungeon from its current change values. The reply
			// itself does not modify change.
			this.UpdateDungeonRewardPoint(dungeonId);
		}
	}

	private void GetActivityDungeonCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			object[] array = (object[])response["listvo"];
			ListCollection listCollection = new ListCollection();
			foreach (ASObject ao in array)
			{
				FubenActivityListVO item = ObjectHelper.Get<FubenActivityListVO>(ao);
				listCollection.Add(item);
			}
			this.mActivityDungeonList = listCollection;
			this.NotifyAnObserver("ActivityDungeonResult", false);
			return;
		}
		Alert.Show(actionResult.msg, string.Empty, 1u, null, null);
	}

	private void ChallengeActivityNpcCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			// Stored so OnActivityBattleFinish can look up the config of the dungeon that was
			// fought.
			this.mCurDungeonActivityId = (int)request["dungeon_id"];
			BattleModel model = ModelManager.GetModel<BattleModel>();
			BattleActivityDungeonValue battleActivityDungeonValue = new BattleActivityDungeonValue();
			battleActivityDungeonValue.dungeonID = (int)request["dungeon_id"];
			battleActivityDungeonValue.heroes = ObjectHelper.Get<List<BattleArmyValue>>(response["herolist"]);
			model.AddObserver("BattleFinish", new NotificationObserver(this.OnActivityBattleFinish));
			model.StartBattle(battleActivityDungeonValue);
			Logger.Log("請求活動副本戰鬥返回資料！");
			return;
		}
		Alert.Show(actionResult.msg, string.Empty, 1u, null, null);
	}

	private void OnActivityBattleFinish(object data)
	{
		BattleModel model = ModelManager.GetModel<BattleModel>();
		model.RemoveObserver("BattleFinish", new NotificationObserver(this.OnActivityBattleFinish));
		if (model.Result == BattleResult.Victory)
		{
			// If no config row exists for the fought id, it returns with no count change and no
			// notification.
			XmlActivityDungeon xmlActivityDungeon = XmlModel.Get<XmlActivityDungeon>(this.mCurDungeonActivityId);
			if (xmlActivityDungeon == null)
			{
				return;
			}
			foreach (object obj in this.mActivityDungeonList)
			{
				FubenActivityListVO fubenActivityListVO = (FubenActivityListVO)obj;
				// Activity list entries are keyed by the config's new_type, not by the config id.
				// A victory uses up one attempt of that type and never takes proc below 0.
				if (fubenActivityListVO.dungeon_id == xmlActivityDungeon.new_type)
				{
					if (fubenActivityListVO.proc > 0)
					{
						fubenActivityListVO.proc--;
					}
					else
					{
						Logger.Log("活動副本戰鬥勝利剩餘次數異常！");
					}
				}
			}
			this.NotifyAnObserver("ActivityDungeonResult", false);
			Logger.Log("活動副本戰鬥勝利！");
		}
		else
		{
			// A loss costs an attempt only for activity dungeon 250001, and then from the list
			// entry whose dungeon_id is 1. Other losses leave the counts unchanged.
			if (this.mCurDungeonActivityId == 250001)
			{
				foreach (object obj2 in this.mActivityDungeonList)
				{
					FubenActivityListVO fubenActivityListVO2 = (FubenActivityListVO)obj2;
					if (fubenActivityListVO2.dungeon_id == 1)
					{
						if (fubenActivityListVO2.proc > 0)
						{
							fubenActivityListVO2.proc--;
						}
						else
						{
							Logger.Log("招財活動副本戰鬥勝利剩餘次數異常！");
						}
					}
				}
				this.NotifyAnObserver("ActivityDungeonResult", false);
			}
			Logger.Log("活動副本戰鬥失敗！");
		}
	}

	private void PreBuyFubenCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			this.mFubenPreBuyData.type = (int)request["ftype"];
			this.mFubenPreBuyData.gold = (int)response["gold"];
			this.mFubenPreBuyData.has_buy = (int)response["has_buy"];
			this.mFubenPreBuyData.vip_lv = (int)response["vip_lv"];
			this.mFubenPreBuyData.max_buy = (int)response["max_buy"];
			// When the user has bought the maximum, for example has_buy 3 and max_buy 3, only a
			// label is shown and GetFubenPreBuy is not raised.
			if (this.mFubenPreBuyData.has_buy == this.mFubenPreBuyData.max_buy)
			{
				LabelAlert.Show("今日副本次數已用完！", null);
				return;
			}
			this.NotifyAnObserver("GetFubenPreBuy", null);
			return;
		}
		else
		{
			Alert.Show(actionResult.msg, string.Empty, 1u, null, null);
		}
	}

	private void BuyFubenCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response, true))
		{
			int num = (int)request["ftype"];
			if (this.mCurBuyActivityDungeonId > 0)
			{
				foreach (object obj in this.mActivityDungeonList)
				{
					FubenActivityListVO fubenActivityListVO = (FubenActivityListVO)obj;
					if (fubenActivityListVO.dungeon_id == this.mCurBuyActivityDungeonId)
					{
						// One attempt is added only when the entry has none left. An entry that
						// still has attempts just logs.
						if (fubenActivityListVO.proc <= 0)
						{
							LabelAlert.Show("購買成功", null);
							fubenActivityListVO.proc++;
						}
						else
						{
							Logger.Log("活動副本購買次數異常！");
						}
					}
				}
				this.NotifyAnObserver("ActivityDungeonResult", false);
				this.mCurBuyActivityDungeonId = 0;
			}
			else
			{
				// Reached when the purchase reply arrives without a pending activity dungeon id.
				Alert.Show("DungeonModel code:411 出錯了！", string.Empty, 1u, null, null);
			}
		}
	}

	private void CleanQuickProcCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response, true))
		{
			// The cooldown is cleared and the clean count bumped locally instead of asking the
			// server. A running timer sees 0 on its next tick and removes itself.
			this.mDungeonSweepNPCTime = 0;
			this.mDungeonSweepNPCCleanCount++;
			this.NotifyAnObserver("DungeonTopupCleanResult", null);
		}
	}

	private void GetDungeonSweepDataCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			// These values are stored without starting the countdown timer. They only tick down
			// after StarMopUpTimer is called.
			this.mDungeonSweepNPCTime = (int)response["ctime"];
			this.mDungeonSweepNPCCleanCount = (int)response["clean_time"];
			return;
		}
		Alert.Show(actionResult.msg, string.Empty, 1u, null, null);
	}

	private void AllStarChangeCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			// "has" is stored as starGetRewardStateAndId. AllRewardChangeCallback uses it as the
			// XmlCollectStar key.
			this.mCollectStarData.starGetRewardStateAndId = (int)response["has"];
			this.mCollectStarData.hasNum = (int)response["pnum"];
			this.mCollectStarData.starId = (int)response["star_id"];
			this.NotifyAnObserver("GetCollectStarSuccess", null);
			return;
		}
		Alert.Show(actionResult.msg, string.Empty, 1u, null, null);
	}

	private void AllRewardChangeCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			int isGold = (int)request["is_gold"];
			// The config is read before the fields are overwritten below, so the popup shows the
			// reward for the tier held before this reply.
			XmlCollectStar xmlCollectStar = XmlModel.Get<XmlCollectStar>(this.mCollectStarData.starGetRewardStateAndId);
			ResourceValue resourceValue;
			// A positive is_gold from the original request selects reward2; zero or less selects
			// reward1.
			if (isGold > 0)
			{
				resourceValue = this.GetResourceValue(xmlCollectStar.reward2);
			}
			else
			{
				resourceValue = this.GetResourceValue(xmlCollectStar.reward1);
			}
			List<ResourceValue> list = new List<ResourceValue>();
			list.Add(resourceValue);
			RewardPopup.Show(list, null, string.Empty, 95, 0, "確 定");
			this.mCollectStarData.starGetRewardStateAndId = (int)response["has"];
			this.mCollectStarData.hasNum = (int)response["pnum"];
			this.mCollectStarData.starId = (int)response["star_id"];
			this.NotifyAnObserver("DungeonCollectStarResult", null);
			this.NotifyAnObserver("GetCollectStarSuccess", null);
			return;
		}
		// Raised on failure too, so listeners get a DungeonCollectStarResult either way.
		this.NotifyAnObserver("DungeonCollectStarResult", null);
	}

	private void GetChallengeProcCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			DungeonGoldBuyFightData dungeonGoldBuyFightData = new DungeonGoldBuyFightData();
			dungeonGoldBuyFightData.num = (int)response["num"];
			dungeonGoldBuyFightData.gold = (int)response["gold"];
			dungeonGoldBuyFightData.proc_count = (int)response["proc_count"];
			this.NotifyAnObserver("DungeonGoldBuyFightResult", dungeonGoldBuyFightData);
		}
	}

	private void ResetChallengeProcCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response, true))
		{
			int dungeonId = (int)request["dungeon_id"];
			int npcId = (int)request["npc_id"];
			// Only the matching npc in the general list has its fight count reset to 0. If the
			// dungeon or npc is not found, no notification is sent.
			foreach (object obj in this.mGeneralDungeonList)
			{
				FubenDungeonListVO fubenDungeonListVO = (FubenDungeonListVO)obj;
				if (fubenDungeonListVO.dungeon_id == dungeonId)
				{
					foreach (object obj2 in fubenDungeonListVO.npc_info)
					{
						DungeonNpcArmyInfoVO dungeonNpcArmyInfoVO = (DungeonNpcArmyInfoVO)obj2;
						if (dungeonNpcArmyInfoVO.npc_id == npcId)
						{
							dungeonNpcArmyInfoVO.fight = 0;
							this.NotifyAnObserver("DungeonGoldBuyFightSuuccess", dungeonNpcArmyInfoVO);
							return;
						}
					}
				}
			}
		}
	}

	// ===================================================================
	// Public methods
	// ===================================================================

	public void DoInitializeGeneralDungeon()
	{
		this.mSocketManager.PushMessage(4, 1, null);
		Logger.Log("請求初始化普通副本資料！");
	}

	public void DoQuickBattle(int type_army, int npc_id)
	{
		if (type_army > 0)
		{
			// The number of sweeps is orders divided by 5, rounded down. For example, 23 orders
			// give 4. UpdateMopUpSuccess applies this value when the reply arrives.
			float num = GlobalModel.GetUser().orders / 5;
			this.mQuickBattleTimes = (int)Math.Floor((double)num);
			ASObject aSObject = new ASObject();
			// mCurDungeonVO must already be set through EnterDungeonMap.
			aSObject["dungeon_id"] = this.mCurDungeonVO.dungeon_id;
			aSObject["npc_id"] = npc_id;
			aSObject["type_army"] = type_army;
			this.mSocketManager.PushMessage(4, 3, aSObject);
			return;
		}
		Logger.Log("請求快速戰鬥資料異常！");
	}

	public void DoRankList()
	{
		this.mSocketManager.PushMessage(4, 6, null);
	}

	public void DoChallengeNpc(int type_army, int npc_id)
	{
		if (type_army > 0)
		{
			ASObject aSObject = new ASObject();
			// Needs mCurDungeonVO from EnterDungeonMap. The reply handler reads dungeon_id, npc_id
			// and type_army back from this request.
			aSObject["dungeon_id"] = this.mCurDungeonVO.dungeon_id;
			aSObject["npc_id"] = npc_id;
			aSObject["type_army"] = type_army;
			this.mSocketManager.PushMessage(4, 7, aSObject);
			return;
		}
		Logger.Log("請求戰鬥資料異常！");
	}

	public void DoInitializeEliteDungeon()
	{
		this.mSocketManager.PushMessage(4, 4, null);
	}

	public void DoChallengeEliteNpc(int elite_id)
	{
		if (elite_id > 0)
		{
			ASObject aSObject = new ASObject();
			aSObject["elite_id"] = elite_id;
			this.mSocketManager.PushMessage(4, 8, aSObject);
			return;
		}
		Logger.Log("請求精英副本戰鬥資料異常！");
	}

	public void DoGetStarReward(int cstar)
	{
		if (cstar > 0)
		{
			ASObject aSObject = new ASObject();
			// The reply handler reads dungeon_id back from this request to refresh that dungeon's
			// red point.
			aSObject["dungeon_id"] = this.mCurDungeonVO.dungeon_id;
			aSObject["cstar"] = cstar;
			this.mSocketManager.PushMessage(4, 10, aSObject);
			return;
		}
		Logger.Log("請求獲取星星獎勵資料異常！");
	}

	public void DoGetActivityFuben()
	{
		this.mSocketManager.PushMessage(4, 11, null);
	}

	public void DoChallengeActivityNpc(int dungeon_id)
	{
		if (dungeon_id > 0)
		{
			ASObject aSObject = new ASObject();
			aSObject["dungeon_id"] = dungeon_id;
			this.mSocketManager.PushMessage(4, 12, aSObject);
			return;
		}
		Logger.Log("請求精英副本戰鬥資料異常！");
	}

	public void DoPreBuyFuben(int ftype)
	{
		if (ftype > 0)
		{
			ASObject aSObject = new ASObject();
			aSObject["ftype"] = ftype;
			this.mSocketManager.PushMessage(4, 14, aSObject);
			return;
		}
		Logger.Log("請求購買副本的額外次數提前量資料異常！");
	}

	public void DoBuyFuben(int ftype)
	{
		if (ftype > 0)
		{
			ASObject aSObject = new ASObject();
			aSObject["ftype"] = ftype;
			this.mSocketManager.PushMessage(4, 15, aSObject);
			return;
		}
		Logger.Log("請求購買副本的額外次數提前量資料異常！");
	}

	public void DoCleanQuickProc()
	{
		this.mSocketManager.PushMessage(4, 16, null);
	}

	public void DoDungeonSweepData()
	{
		this.mSocketManager.PushMessage(4, 17, null);
	}

	public void DoDungeonCollectStar()
	{
		this.mSocketManager.PushMessage(4, 18, null);
	}

	public void DoDungeonCollectStarReward(int stars, int isGold)
	{
		if (stars > 0)
		{
			ASObject aSObject = new ASObject();
			aSObject["star"] = stars;
			// AllRewardChangeCallback reads is_gold back from this request to choose between the
			// two rewards.
			aSObject["is_gold"] = isGold;
			this.mSocketManager.PushMessage(4, 19, aSObject);
			return;
		}
		Logger.Log("請求領取集星獎勵資料異常！");
	}

	public void DoDungeonGetChallengeProc()
	{
		this.mSocketManager.PushMessage(4, 20, null);
	}

	public void DoDungeonBuyChallengeProc(int dungeonId, int npcId)
	{
		if (dungeonId > 0 && npcId > 0)
		{
			ASObject aSObject = new ASObject();
			aSObject["dungeon_id"] = dungeonId;
			aSObject["npc_id"] = npcId;
			this.mSocketManager.PushMessage(4, 21, aSObject);
			return;
		}
		Logger.Log("請求購買當前副本節點次數資料異常！");
	}

	public void EnterDungeonMap(FubenDungeonListVO voData)
	{
		// Sets the dungeon that the challenge, sweep, star and box methods act on.
		this.mCurDungeonVO = voData;
	}

	public void OpenDungeonBoxReward(string boxReward, int boxId)
	{
		// Expects "type,id,count" groups joined by '|'. For example, "1,200,3|9,5,10" gives two
		// ItemValues. A group with fewer than three fields or a non-number throws from the index
		// or from int.Parse.
		string[] array = boxReward.Split(new char[]
		{
			'|'
		});
		int num = array.Length;
		ItemValue[] array2 = new ItemValue[num];
		for (int i = 0; i < num; i++)
		{
			string[] array3 = array[i].Split(new char[]
			{
				','
			});
			ItemValue itemValue = new ItemValue();
			itemValue.type = int.Parse(array3[0]);
			itemValue.id = int.Parse(array3[1]);
			itemValue.count = int.Parse(array3[2]);
			array2[i] = itemValue;
		}
		this.mGeneralDungeonBoxReward = array2;
	}

	public void EnterDungeonEliteFight(FubenEliteListVO voData)
	{
		this.mCurDungeonEliteVO = voData;
	}

	public void UpdateFightSuccess()
	{
		// Applies a won general battle to mCurDungeonVO, using the npc id and degree saved by
		// ChallengeNpcCallback.
		XmlStronghold xmlStronghold = XmlModel.Get<XmlStronghold>(this.mCurFightNpcId);
		foreach (object obj in this.mCurDungeonVO.npc_info)
		{
			DungeonNpcArmyInfoVO dungeonNpcArmyInfoVO = (DungeonNpcArmyInfoVO)obj;
			if (dungeonNpcArmyInfoVO.npc_id == this.mCurFightNpcId)
			{
				// First clear of this npc: it is marked beaten, and the stronghold config may
				// unlock the next dungeon and the elite list.
				if (dungeonNpcArmyInfoVO.is_beat <= 0)
				{
					dungeonNpcArmyInfoVO.is_beat = 1;
					if (xmlStronghold.next_mission_id > 0)
					{
						foreach (object obj2 in this.mGeneralDungeonList)
						{
							FubenDungeonListVO fubenDungeonListVO = (FubenDungeonListVO)obj2;
							if (fubenDungeonListVO.dungeon_id == xmlStronghold.next_mission_id)
							{
								fubenDungeonListVO.is_open = 1;
								// Opening a dungeon also reveals its first npc.
								fubenDungeonListVO.npc_info[0].show = 1;
								break;
							}
						}
						int i = 0;
						XmlDungeon xmlDungeon = XmlModel.Get<XmlDungeon>(xmlStronghold.next_mission_id);
						// If the newly opened dungeon has a successor, a locked placeholder for it
						// is built from config. It gets zeroed box states, one per star_level
						// threshold, and one npc entry per cpoint.
						if (xmlDungeon.next_dungeon > 0)
						{
							XmlDungeon xmlDungeon2 = XmlModel.Get<XmlDungeon>(xmlDungeon.next_dungeon);
							FubenDungeonListVO fubenDungeonListVO2 = new FubenDungeonListVO();
							fubenDungeonListVO2.dungeon_id = xmlDungeon2.id;
							fubenDungeonListVO2.is_open = 0;
							fubenDungeonListVO2.cur_star = 0;
							fubenDungeonListVO2.all_stars = xmlDungeon2.all_stars;
							int num = xmlDungeon2.star_level.Split(new char[]
							{
								','
							}).Length;
							fubenDungeonListVO2.change = new int[num];
							for (i = 0; i < fubenDungeonListVO2.change.Length; i++)
							{
								fubenDungeonListVO2.change[i] = 0;
							}
							int num2 = xmlDungeon2.cpoint.Length;
							fubenDungeonListVO2.npc_info = new DungeonNpcArmyInfoVO[num2];
							for (i = 0; i < num2; i++)
							{
								fubenDungeonListVO2.npc_info[i] = new DungeonNpcArmyInfoVO();
								fubenDungeonListVO2.npc_info[i].npc_id = xmlDungeon2.cpoint[i];
							}
							// The copy, append and reverse steps place the new entry first and
							// keep the rest in order. For example, [A,B,C] becomes [C,B,A], then
							// [C,B,A,D], then [D,A,B,C].
							ListCollection listCollection = new ListCollection();
							i = this.mGeneralDungeonList.Count;
							while (i > 0)
							{
								listCollection.Add(this.mGeneralDungeonList[i - 1]);
								i--;
							}
							listCollection.Add(fubenDungeonListVO2);
							this.mGeneralDungeonList = listCollection;
							this.mGeneralDungeonList.Reverse();
							this.mGeneralCount++;
						}
						this.NotifyAnObserver("DungeonOpenNextAlert", null);
						this.NotifyAnObserver("GeneralDungeonResult", true);
					}
					if (xmlStronghold.next_elite_dungeon_id > 0)
					{
						// The elite list is refreshed if it was loaded before, or loaded for the
						// first time at user level 15 or higher.
						if (this.mEliteDungeonList.Count > 0)
						{
							this.DoInitializeEliteDungeon();
						}
						else if (GlobalModel.GetUser().level >= 15)
						{
							this.DoInitializeEliteDungeon();
						}
					}
				}
				// A star is gained only when the battle's degree exceeds the best degree recorded.
				// The stored degree rises by one, up to 3, and both star totals rise by one.
				if (this.mCurDegree > dungeonNpcArmyInfoVO.degree)
				{
					if (dungeonNpcArmyInfoVO.degree < 3)
					{
						dungeonNpcArmyInfoVO.degree++;
					}
					this.mCurDungeonVO.cur_star++;
					this.mCurDungeonAllStar++;
					XmlDungeon xmlDungeon3 = XmlModel.Get<XmlDungeon>(this.mCurDungeonVO.dungeon_id);
					string[] array = xmlDungeon3.star_level.Split(new char[]
					{
						','
					});
					for (int j = 0; j < array.Length; j++)
					{
						// Each threshold in star_level that cur_star now meets marks its box as
						// reachable (1), unless it is already claimed (2). For example, with
						// "5,10,15" and cur_star 10, boxes 0 and 1 become 1.
						if (this.mCurDungeonVO.cur_star >= int.Parse(array[j]) && this.mCurDungeonVO.change[j] < 2)
						{
							this.mCurDungeonVO.change[j] = 1;
						}
					}
					this.UpdateDungeonRewardPoint(this.mCurDungeonVO.dungeon_id);
				}
				// The fight count rises by one but never beyond the stronghold's fight_times.
				if (dungeonNpcArmyInfoVO.fight < xmlStronghold.fight_times)
				{
					dungeonNpcArmyInfoVO.fight++;
				}
				// Exact equality, so only the win that brings the total to 6 sends the
				// collect-star request.
				if (this.mCurDungeonAllStar == 6)
				{
					this.DoDungeonCollectStar();
				}
				break;
			}
		}
		if (xmlStronghold.next_stronghold > 0)
		{
			foreach (object obj3 in this.mCurDungeonVO.npc_info)
			{
				DungeonNpcArmyInfoVO dungeonNpcArmyInfoVO2 = (DungeonNpcArmyInfoVO)obj3;
				// The next stronghold is revealed and flagged for playback only if it was still
				// hidden.
				if (dungeonNpcArmyInfoVO2.npc_id == xmlStronghold.next_stronghold && dungeonNpcArmyInfoVO2.show == 0)
				{
					dungeonNpcArmyInfoVO2.show = 1;
					dungeonNpcArmyInfoVO2.isPlay = true;
					Logger.Log("開放下一節點！");
					break;
				}
			}
		}
		this.NotifyAnObserver("GeneralDungeonFightSuccess", null);
		this.NotifyAnObserver("GeneralDungeonUpdate", this.mCurDungeonVO.dungeon_id);
	}

	public void UpdateFightFailed()
	{
	}

	public int GetCurStarCount()
	{
		int num = 0;
		foreach (FubenDungeonListVO fubenDungeonListVO in this.mGeneralDungeonList)
		{
			// Only positive cur_star values are added, so negative values do not lower the total.
			if (fubenDungeonListVO.cur_star > 0)
			{
				num += fubenDungeonListVO.cur_star;
			}
		}
		return num;
	}

	public void UpdateEliteFightSuccess()
	{
		if (this.mEliteCount != null)
		{
			// The count grows only while it is below the cap. If mEliteCount was never loaded,
			// nothing happens and no notification is sent.
			if (this.mEliteCount[0] < this.mEliteCount[1])
			{
				this.mEliteCount[0]++;
			}
			this.NotifyAnObserver("EliteDungeonFightSuccess", null);
		}
	}

	public void UpdateEliteFightFailed()
	{
	}

	public void UpdateBoxRewardData(int boxId, string type)
	{
		// Any other type string leaves change as it is but still copies the entry and notifies.
		if (type == "GetBoxReward")
		{
			this.mCurDungeonVO.change[boxId] = 2;
		}
		else if (type == "CanGetBoxReward")
		{
			this.mCurDungeonVO.change[boxId] = 1;
		}
		// The new box state is copied into the matching general list entry, found by dungeon_id.
		for (int i = 0; i < this.mGeneralDungeonList.Count; i++)
		{
			if (((FubenDungeonListVO)this.mGeneralDungeonList[i]).dungeon_id == this.mCurDungeonVO.dungeon_id)
			{
				((FubenDungeonListVO)this.mGeneralDungeonList[i]).change[boxId] = this.mCurDungeonVO.change[boxId];
				break;
			}
		}
		this.NotifyAnObserver("GeneralDungeonGetBoxRewardSuccess", null);
	}

	public void UpdateMopUpSuccess(int npcId, int degree)
	{
		XmlStronghold xmlStronghold = XmlModel.Get<XmlStronghold>(npcId);
		foreach (object obj in this.mCurDungeonVO.npc_info)
		{
			DungeonNpcArmyInfoVO dungeonNpcArmyInfoVO = (DungeonNpcArmyInfoVO)obj;
			if (dungeonNpcArmyInfoVO.npc_id == npcId)
			{
				// The swept amount is capped both by the attempts left and by 10. For example,
				// with fight_times 30 and fight 25, 8 sweeps add 5. With fight 5, 12 sweeps add
				// 10.
				if (dungeonNpcArmyInfoVO.fight < xmlStronghold.fight_times)
				{
					if (xmlStronghold.fight_times - dungeonNpcArmyInfoVO.fight < 10)
					{
						this.mDungeonSweepNPCTime = 0;
						if (this.mQuickBattleTimes < xmlStronghold.fight_times - dungeonNpcArmyInfoVO.fight)
						{
							dungeonNpcArmyInfoVO.fight += this.mQuickBattleTimes;
						}
						else
						{
							dungeonNpcArmyInfoVO.fight += xmlStronghold.fight_times - dungeonNpcArmyInfoVO.fight;
						}
					}
					else
					{
						this.mDungeonSweepNPCTime = 0;
						if (this.mQuickBattleTimes < 10)
						{
							dungeonNpcArmyInfoVO.fight += this.mQuickBattleTimes;
						}
						else
						{
							dungeonNpcArmyInfoVO.fight += 10;
						}
					}
					// mDungeonSweepNPCTime was just set to 0, so the timer started here removes
					// itself on its first tick.
					this.StarMopUpTimer();
				}
				break;
			}
		}
		for (int i = 0; i < this.mGeneralDungeonList.Count; i++)
		{
			if (((FubenDungeonListVO)this.mGeneralDungeonList[i]).dungeon_id == this.mCurDungeonVO.dungeon_id)
			{
				((FubenDungeonListVO)this.mGeneralDungeonList[i]).npc_info = this.mCurDungeonVO.npc_info;
				break;
			}
		}
	}

	public FubenDungeonListVO GetDungeonData(int id)
	{
		for (int i = 0; i < this.mGeneralDungeonList.Count; i++)
		{
			// Linear search by dungeon_id; returns null when no entry matches.
			FubenDungeonListVO fubenDungeonListVO = this.mGeneralDungeonList[i] as FubenDungeonListVO;
			if (fubenDungeonListVO.dungeon_id == id)
			{
				return fubenDungeonListVO;
			}
		}
		return null;
	}

	public bool IsFirstFightTheNode(int nodeId, int degree)
	{
		if (this.mCurDungeonVO != null)
		{
			foreach (object obj in this.mCurDungeonVO.npc_info)
			{
				DungeonNpcArmyInfoVO dungeonNpcArmyInfoVO = (DungeonNpcArmyInfoVO)obj;
				if (dungeonNpcArmyInfoVO.npc_id == nodeId)
				{
					// True when the node has not been beaten or the requested degree is higher
					// than its best. False when there is no current dungeon or no node with that
					// id.
					return dungeonNpcArmyInfoVO.is_beat == 0 || dungeonNpcArmyInfoVO.degree < degree;
				}
			}
			return false;
		}
		return false;
	}

	public void StarMopUpTimer()
	{
		// Registers the handler with a 1-second interval and a count of -1. The handler removes
		// itself once the cooldown is used up.
		UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.StarMopUpTimerHandler), 1f, -1);
	}

	private void StarMopUpTimerHandler()
	{
		// For example, a cooldown of 3 reads 2, 1 and 0 over three ticks, and the fourth tick
		// stops the timer.
		if (this.mDungeonSweepNPCTime > 0)
		{
			this.mDungeonSweepNPCTime--;
		}
		else
		{
			this.StopMopUpTimer();
		}
	}

	public void StopMopUpTimer()
	{
		// A new delegate equal to the registered one removes it. The cooldown is also forced to 0.
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.StarMopUpTimerHandler));
		this.mDungeonSweepNPCTime = 0;
	}

	public ResourceValue GetResourceValue(string strReward)
	{
		// Parses "bid,id,num", for example "3,100,1", and sets ctype from bid. Bids not listed in
		// the switch leave ctype unset.
		string[] array = strReward.Split(new char[]
		{
			','
		});
		ResourceValue result = new ResourceValue();
		result.bid = int.Parse(array[0]);
		result.id = int.Parse(array[1]);
		result.num = int.Parse(array[2]);
		switch (result.bid)
		{
		case 1:
			result.ctype = "item";
			break;
		case 2:
			result.ctype = "item_freagment";
			break;
		case 3:
			result.ctype = "treasure";
			break;
		case 4:
			result.ctype = "treasure_freagment";
			break;
		case 5:
			result.ctype = "dress";
			break;
		case 6:
			result.ctype = "item_consume";
			break;
		case 7:
			result.ctype = "hero";
			break;
		case 8:
			result.ctype = "hero_fragment";
			break;
		case 12:
			result.ctype = "genuine_energy";
			break;
		}
		return result;
	}

	public bool isNormalDungeonPass(DungeonNpcArmyInfoVO[] normalDungeonNpcData)
	{
		// True only when every npc has is_beat equal to 1. An empty array also returns true, since
		// 0 equals 0.
		bool result = true;
		int num = normalDungeonNpcData.Length;
		int num2 = 0;
		foreach (DungeonNpcArmyInfoVO dungeonNpcArmyInfoVO in normalDungeonNpcData)
		{
			if (dungeonNpcArmyInfoVO.is_beat == 1)
			{
				num2++;
			}
		}
		if (num == num2)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public void UpdateDungeonRewardPoint(int dungeonId)
	{
		foreach (object obj in this.mGeneralDungeonList)
		{
			FubenDungeonListVO fubenDungeonListVO = (FubenDungeonListVO)obj;
			if (fubenDungeonListVO.dungeon_id == dungeonId)
			{
				// Recomputed with the same rule as GeneralDungeonCallback. UpdateItem then lets
				// list observers pick up the change.
				foreach (int num in fubenDungeonListVO.change)
				{
					if (num == 1)
					{
						fubenDungeonListVO.isRedPoint = 1;
						break;
					}
					fubenDungeonListVO.isRedPoint = 0;
				}
				this.mGeneralDungeonList.UpdateItem(fubenDungeonListVO);
				break;
			}
		}
	}

	public FubenActivityListVO GetActivityDungeonDataByType(int type)
	{
		FubenActivityListVO result = null;
		foreach (FubenActivityListVO fubenActivityListVO in this.mActivityDungeonList)
		{
			// Matches on dungeon_id, which holds the activity type. Returns the first match, or
			// null if none exists.
			if (fubenActivityListVO.dungeon_id == type)
			{
				result = fubenActivityListVO;
				return result;
			}
		}
		return null;
	}

	public ListCollection GetXmlActivityDungeonListCollectByType(int type)
	{
		ListCollection listCollection = new ListCollection();
		List<XmlActivityDungeon> all = XmlModel.GetAll<XmlActivityDungeon>();
		for (int i = 0; i < all.Count; i++)
		{
			// Keeps only config rows whose new_type equals the requested type, in config order.
			if (all[i].new_type == type)
			{
				listCollection.Add(all[i]);
			}
		}
		foreach (object item in listCollection)
		{
			if (item == null)
			{
				listCollection.Remove(item);
			}
		}
		return listCollection;
	}

	public bool CheckActivityDungeonRed()
	{
		bool result = false;
		foreach (FubenActivityListVO fubenActivityListVO in this.mActivityDungeonList)
		{
			// True when any entry has cost_energy 1 and at least one attempt left. False for an
			// empty list.
			if (fubenActivityListVO.cost_energy == 1 && fubenActivityListVO.proc > 0)
			{
				result = true;
				break;
			}
		}
		return result;
	}
}
