/*
 * Keeps the client-side state of the lock demon tower and exchanges it with the server over
 * SocketManager. Each public Do* method pushes a message with opcode 8 and a sub-id, and the
 * constructor registers a callback for the same (8, n) pair. That callback parses the reply into
 * mLockDemonTowerData, mTowerPreBuyData, the rank list or a reward object, then raises a named
 * observer event. The special reward table is built once from XmlTower rows. GetTowerListCallback
 * refreshes each entry's status, and the floor lookups read that table.
 */
using System.Collections.Generic;
using System;

public class LockDemonTowerModel : Model
{
    //鎖妖塔
    const int wipeTime = 10;

    SocketManager mSocketManager;

    public LockDemonTowerData mLockDemonTowerData;

    /// <summary>
    /// 掉落表
    /// </summary>
    private Dictionary<int, TowerSpecialRewardData> mSpecialRewards;

    public VipPreBuyData mTowerPreBuyData;

    //掃塔次數沒有耗盡時，領取獎勵的最大介面紀錄值
    public int curMopUp;

    // 鎖妖塔排行榜
    public TowerOrderVO mSelfRankInfo;      //! 自己名次資訊 
    public ListCollection mTowerRankListInfo;      //! 鎖妖塔排行榜列表

    public static bool isShowingLimitShopGoods = false;

    /// <summary>
    /// Callbacks are registered before any request can be sent, so every reply to a Do* method
    /// finds its handler. The reward table comes only from the static XmlTower data, so it is ready
    /// before the first tower list arrives.
    /// </summary>
    public LockDemonTowerModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(8, 1, GetTowerListCallback, true);
        mSocketManager.RegisterCallback(8, 2, ResetTowerCallback, true);
        mSocketManager.RegisterCallback(8, 4, WipeOutTowerCallback, true);
        mSocketManager.RegisterCallback(8, 5, RankListCallback, true);
        mSocketManager.RegisterCallback(8, 6, BuyChallengeCallback, true);
        mSocketManager.RegisterCallback(8, 7, StopWipeCallback, true);
        mSocketManager.RegisterCallback(8, 8, PreBuyTowerCallback, true);
        mSocketManager.RegisterCallback(8, 9, BuyTowerResetCallback, true);
        mSocketManager.RegisterCallback(8, 10, GetFloorRewardCallback, true);

        // The only handler outside opcode 8. It receives server-initiated sweep progress rather
        // than a reply to one of this class's requests.
        mSocketManager.RegisterCallback(100, 103, WipeOutTowerPushCallback, true);

        mLockDemonTowerData = new LockDemonTowerData();

        mSpecialRewards = new Dictionary<int, TowerSpecialRewardData>();
        List<XmlTower> allTower = XmlModel.GetAll<XmlTower>();
        foreach (XmlTower tower in allTower)
        {
            // Only floors with special_cli above zero get an entry, so floors without one are
            // absent from the dictionary. Dictionary.Add throws ArgumentException if two rows
            // share a tower_floor.
            if (tower.special_cli > 0)
            {
                TowerSpecialRewardData data = new TowerSpecialRewardData();
                data.floor = tower.tower_floor;
                data.itemValues = GetSpecialRewardItemValue(tower.display_reward);
                mSpecialRewards.Add(tower.tower_floor, data);
            }
        }

        mTowerPreBuyData = new VipPreBuyData();
        mTowerRankListInfo = new ListCollection();
    }

    #region Call back Method

    /// <summary>
    /// Replaces the tower state with the server's values and recomputes every special reward
    /// status. A floor at or below max gets status 1 and a higher floor gets 0. Floors listed in
    /// flooreward are then overwritten with -1. Example: max 12 with special floors 5, 10 and 15
    /// gives 1, 1, 0, and flooreward [5] turns floor 5 into -1.
    /// </summary>
    private void GetTowerListCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            Logger.Log("當前鎖妖塔的介面資料轉換完畢！");
            mLockDemonTowerData.cur = (int)response["cur"];
            mLockDemonTowerData.max = (int)response["max"];
            mLockDemonTowerData.reset_num = (int)response["reset_num"];
            mLockDemonTowerData.num = (int)response["num"];
            mLockDemonTowerData.gold = (int)response["gold"];
            mLockDemonTowerData.status = (int)response["status"];
            mLockDemonTowerData.left_time = (int)response["left_time"];
            foreach (KeyValuePair<int, TowerSpecialRewardData> pair in mSpecialRewards)
            {
                if (pair.Key <= mLockDemonTowerData.max)
                {
                    pair.Value.status = 1;
                }
                else
                {
                    pair.Value.status = 0;
                }
            }
            // Each listed floor must exist in mSpecialRewards, or the indexer throws
            // KeyNotFoundException. A missing flooreward array makes the foreach throw.
            object[] floorRewardLog = response["flooreward"] as object[];
            foreach (object value in floorRewardLog)
            {
                int floor = (int)value;
                mSpecialRewards[floor].status = -1;
            }

            NotifyAnObserver("GetTowerList");

            // With no resets left, the VIP purchase data is requested so PreBuyTowerCallback can
            // fill mTowerPreBuyData for buying another reset. Observers are notified before that
            // reply arrives.
            if (mLockDemonTowerData.reset_num <= 0)
            {
                DoPreBuyTower();
            }
            if (mLockDemonTowerData.reset_num > 0)
            {
                GlobalModel.GetUser().ext_icon[4] = 1;
            }
            else
            {
                GlobalModel.GetUser().ext_icon[4] = 0;
            }
        }
        else
        {
            Logger.Log("當前鎖妖塔的介面資料返回異常！");
        }
    }

    /// <summary>
    /// The server reply carries no state, so the local state is reset directly. The current floor
    /// goes back to 1, reset_num is decremented without going below zero, and num is set to 5.
    /// </summary>
    private void ResetTowerCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            Logger.Log("重置玩家的鎖妖塔層數資料轉換完畢！");
            mLockDemonTowerData.cur = 1;
            if (mLockDemonTowerData.reset_num > 0)
            {
                mLockDemonTowerData.reset_num--;
            }
            mLockDemonTowerData.num = 5;
            if (mLockDemonTowerData.reset_num > 0)
            {
                GlobalModel.GetUser().ext_icon[4] = 1;
            }
            else
            {
                GlobalModel.GetUser().ext_icon[4] = 0;
            }
            NotifyAnObserver("ResetTowerSuccess");
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    private void ChallengeTowerCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            Logger.Log("挑戰鎖妖塔資料轉換完畢！");
        }
        else
        {
            Logger.Log("挑戰鎖妖塔資料返回異常！");
        }
    }

    /// <summary>
    /// rewardinfo and spoils are merged into one reward list, which is sent with the
    /// WipeOutTowerSuccess event. num drops by one but never below zero. Either array being missing
    /// makes its foreach throw.
    /// </summary>
    private void WipeOutTowerCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            TowerMopupRewardData mopupReward = new TowerMopupRewardData();
            mopupReward.reward = new List<ResourceValue>();

            mopupReward.silver = (int)response["silver"];
            mopupReward.hero_soul = (int)response["hero_soul"];

            object[] rewardInfo = response["rewardinfo"] as object[];
            foreach (ASObject rewardInfoObj in rewardInfo)
            {
                ResourceValue itemValue = ObjectHelper.Get<ResourceValue>(rewardInfoObj);
                mopupReward.reward.Add(itemValue);
            }

            object[] spoils = response["spoils"] as object[];
            foreach (ASObject spoilObj in spoils)
            {
                ResourceValue itemValue = ObjectHelper.Get<ResourceValue>(spoilObj);
                mopupReward.reward.Add(itemValue);
            }

            if (mLockDemonTowerData.num > 0)
            {
                mLockDemonTowerData.num--;
            }

            NotifyAnObserver("WipeOutTowerSuccess", mopupReward);
            Logger.Log("掃蕩鎖妖塔資料轉換完畢！");
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    /// <summary>
    /// 排行榜
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void RankListCallback(ASObject response, ASObject request)
    {
        // The new collection is built fully before it replaces mTowerRankListInfo, so readers
        // never see a partly filled list. Each entry is tagged with type 2, and the same value is
        // passed with the TowerRankListResult event.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            mSelfRankInfo = ObjectHelper.Get<TowerOrderVO>(response["selfinfo"]);

            object[] rankList = response["orderlist"] as object[];
            ListCollection listCollection = new ListCollection();
            foreach (ASObject rankObj in rankList)
            {
                TowerOrderVO rank = ObjectHelper.Get<TowerOrderVO>(rankObj);
                rank.type = 2;               //! 表示鎖妖塔          
                listCollection.Add(rank);
            }

            mTowerRankListInfo = listCollection;
            NotifyAnObserver("TowerRankListResult", 2);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    private void BuyChallengeCallback(ASObject response, ASObject request)
    {
        // A challenge is added only when num is zero or less. Otherwise an alert is shown, but
        // observers are refreshed in both cases.
        if (ActionResult.Check(response))
        {
            if (mLockDemonTowerData.num <= 0)
            {
                mLockDemonTowerData.num += 1;
            }
            else
            {
                Alert.Show("購買挑戰次數異常！");
            }
            NotifyAnObserver("GetTowerList");

            Logger.Log("購買挑戰次數資料轉換完畢！");
        }
    }

    /// <summary>
    /// 停止掃蕩
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void StopWipeCallback(ASObject response, ASObject request)
    {
        // The floor is read from the request that DoStopWipeTower sent, not from the response.
        // Example: with curMopUp 6, stopping at floor 8 shows the reward-centre label and clears
        // curMopUp to 0, while stopping at floor 5 leaves both unchanged.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            int curFloor = (int)request["cur"];
            mLockDemonTowerData.status = 0;
            mLockDemonTowerData.left_time = 0;
            NotifyAnObserver("GetTowerList");

            if (curFloor > curMopUp)
            {
                curMopUp = 0;
                LabelAlert.Show("獎勵將發放至獎勵中心，請前往領取！");
            }

            Logger.Log("停止掃蕩資料轉換完畢！");
        }
        else
        {
            Logger.Log("停止掃蕩資料返回異常！");
        }
    }

    private void PreBuyTowerCallback(ASObject response, ASObject request)
    {
        // Both branches copy the same response fields and raise GetTowerPreBuy, and only the log
        // line differs. So the gold, has_buy, vip_lv and max_buy keys must be present even when
        // result is not 1, or the casts throw.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            mTowerPreBuyData.type = 5;
            mTowerPreBuyData.gold = (int)response["gold"];
            mTowerPreBuyData.has_buy = (int)response["has_buy"];
            mTowerPreBuyData.vip_lv = (int)response["vip_lv"];
            mTowerPreBuyData.max_buy = (int)response["max_buy"];
            NotifyAnObserver("GetTowerPreBuy");

            Logger.Log("鎖妖塔VIP資料轉換完畢！");
        }
        else
        {
            mTowerPreBuyData.type = 5;
            mTowerPreBuyData.gold = (int)response["gold"];
            mTowerPreBuyData.has_buy = (int)response["has_buy"];
            mTowerPreBuyData.vip_lv = (int)response["vip_lv"];
            mTowerPreBuyData.max_buy = (int)response["max_buy"];
            NotifyAnObserver("GetTowerPreBuy");

            Logger.Log(result.msg);
        }
    }

    private void BuyTowerResetCallback(ASObject response, ASObject request)
    {
        // Buying a reset with reset_num at zero or below raises it, then immediately sends
        // DoResetTower. ResetTowerCallback later decrements it again, so a purchase from 0 goes 0
        // → 1 → 0 once the reset is confirmed.
        if (ActionResult.Check(response))
        {
            if (mLockDemonTowerData.reset_num <= 0)
            {
                mLockDemonTowerData.reset_num++;
                DoResetTower();

                if (mLockDemonTowerData.reset_num > 0)
                {
                    GlobalModel.GetUser().ext_icon[4] = 1;
                }
                else
                {
                    GlobalModel.GetUser().ext_icon[4] = 0;
                }
            }
            else
            {
                Alert.Show("LockDemonTowerModel code:199 出錯啦！");
            }

            NotifyAnObserver("GetTowerList");
            LabelAlert.Show("購買成功！");

            Logger.Log("元寶重置鎖妖塔資料轉換完畢！");
        }
    }

    /// <summary>
    /// 領取鎖妖塔獎勵的回調
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void GetFloorRewardCallback(ASObject response, ASObject request)
    {
        // Builds the same combined reward list as WipeOutTowerCallback. It attaches the floor
        // taken from the request so observers know which floor was claimed.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            TowerMopupRewardData mopupReward = new TowerMopupRewardData();
            mopupReward.reward = new List<ResourceValue>();

            mopupReward.silver = (int)response["silver"];
            mopupReward.hero_soul = (int)response["hero_soul"];
            object[] rewardInfo = response["rewardinfo"] as object[];
            foreach (ASObject rewardInfoObj in rewardInfo)
            {
                ResourceValue itemValue = ObjectHelper.Get<ResourceValue>(rewardInfoObj);
                mopupReward.reward.Add(itemValue);
            }

            object[] spoils = response["spoils"] as object[];
            foreach (ASObject spoilObj in spoils)
            {
                ResourceValue itemValue = ObjectHelper.Get<ResourceValue>(spoilObj);
                mopupReward.reward.Add(itemValue);
            }

            int floor = (int)request["floor"];
            mopupReward.floor = floor;
            NotifyAnObserver("TowerGetFloorRewardSuccess", mopupReward);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    private void WipeOutTowerPushCallback(ASObject response, ASObject request)
    {
        // The remaining time comes from the etime key. The status is checked right after it is
        // stored.
        mLockDemonTowerData.cur = (int)response["cur"];
        mLockDemonTowerData.left_time = (int)response["etime"];
        mLockDemonTowerData.status = (int)response["status"];

        // A status of zero or below advances cur by one. The completion label is suppressed while
        // BattleModel reports a battle. Unlike the reply handler, this WipeOutTowerSuccess event
        // carries no reward payload.
        if (mLockDemonTowerData.status <= 0)
        {
            mLockDemonTowerData.cur++;
            BattleModel battleModel = ModelManager.GetModel<BattleModel>();            
            if (!battleModel.IsBattle)
            {
                LabelAlert.Show("鎖妖塔掃蕩完成");
            }
        }
        NotifyAnObserver("WipeOutTowerSuccess");
    }

    #endregion

    #region Push Messages

    public void DoGetTowerList()
    {
        mSocketManager.PushMessage(8, 1);
    }

    public void DoResetTower()
    {
        mSocketManager.PushMessage(8, 2);
    }

    /// <summary>
    /// A floor of zero or below is dropped silently and no message is sent. The same guard applies
    /// to the other floor-taking Do* methods.
    /// </summary>
    public void DoWipeOutTower(int curFloor)
    {
        if (curFloor > 0)
        {
            ASObject request = new ASObject();
            request["cur"] = curFloor;
            mSocketManager.PushMessage(8, 4, request);
        }
    }

    public void DoRankList()
    {
        mSocketManager.PushMessage(8, 5);
    }

    //購買挑戰次數
    public void DoBuyChallengeTower(int curFloor)
    {
        if (curFloor > 0)
        {
            ASObject request = new ASObject();
            request["cur"] = curFloor;
            mSocketManager.PushMessage(8, 6, request);
        }
    }

    public void DoStopWipeTower(int curFloor)
    {
        if (curFloor > 0)
        {
            ASObject request = new ASObject();
            request["cur"] = curFloor;
            mSocketManager.PushMessage(8, 7, request);
        }
    }

    public void DoPreBuyTower()
    {
        mSocketManager.PushMessage(8, 8);
    }

    public void DoBuyTowerReset()
    {
        mSocketManager.PushMessage(8, 9);
    }

    public void DoGetFloorReward(int floor)
    {
        if (floor > 0)
        {
            ASObject request = new ASObject();
            request["floor"] = floor;
            mSocketManager.PushMessage(8, 10, request);
        }
    }

    #endregion

    /// <summary>
    /// 挑戰鎖妖塔成功
    /// </summary>
    public void ChallengeTowerSuccess(int type)
    {
        // A positive type only advances cur. Otherwise cur advances and max is raised to the floor
        // just cleared when cur passes it. Example: cur 8 and max 7 become cur 9 and max 8, while
        // cur 5 and max 7 become cur 6 with max unchanged.
        if (type > 0)
        {//掃塔
            mLockDemonTowerData.cur++;
        }
        else
        {
            mLockDemonTowerData.cur++;
            if (mLockDemonTowerData.cur > mLockDemonTowerData.max)
            {
                mLockDemonTowerData.max = mLockDemonTowerData.cur - 1;
            }
        }
        NotifyAnObserver("FightTowerSuccess");
    }

    /// <summary>
    /// 挑戰鎖妖塔失敗
    /// </summary>
    public void ChallengeTowerFailed()
    {
        // A failed challenge changes no local state. It only asks views to redraw from the
        // existing tower data.
        NotifyAnObserver("GetTowerList");
    }

    public ItemValue[] GetSpecialRewardItemValue(string rewardStr)
    {
        // Entries are separated by '|' and hold type,id,count in that order. Example:
        // "1,200,3|2,5,10" yields two ItemValues, (1,200,3) and (2,5,10). An entry with fewer than
        // three fields or a non-numeric field throws.
        string[] items = rewardStr.Split('|');
        int length = items.Length;
        ItemValue[] itemValues = new ItemValue[length];
        for (int i = 0; i < length; i++)
        {
            string[] item = items[i].Split(',');
            ItemValue itemValue = new ItemValue();
            itemValue.type = int.Parse(item[0]);
            itemValue.id = int.Parse(item[1]);
            itemValue.count = int.Parse(item[2]);
            itemValues[i] = itemValue;
        }

        return itemValues;
    }

    /// <summary>
    /// 根據層數獲取當前層數的特殊掉落
    /// </summary>
    /// <param name="floor"></param>
    /// <returns></returns>
    public ItemValue[] GetCurFloorSpecialRewardByFloor(int floor)
    {
        // A floor of zero or below shows an alert and returns null. A positive floor without a
        // special entry throws KeyNotFoundException. HasSpecialRewardByFloor is the variant that
        // returns null for such floors instead.
        if (floor <= 0)
        {
            Alert.Show("資料出錯");
            return null;
        }

        return mSpecialRewards[floor].itemValues;
    }

    /// <summary>
    /// 獲取鎖妖塔的掉落表
    /// </summary>
    /// <param name="floor"></param>
    /// <returns></returns>
    public TowerSpecialRewardData GetSpecialRewardByFloor(int floor)
    {
        if (floor <= 0)
        {
            Alert.Show("資料出錯");
            return null;
        }

        return mSpecialRewards[floor];
    }

    public TowerSpecialRewardData HasSpecialRewardByFloor(int floor)
    {
        if (floor <= 0)
        {
            Alert.Show("資料出錯");
            return null;
        }

        if (mSpecialRewards.ContainsKey(floor))
        {
            return mSpecialRewards[floor];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 獲取所有掉落，列表顯示需要
    /// </summary>
    /// <returns></returns>
    public ListCollection GetAllSpecialReward()
    {
        // Returns the live TowerSpecialRewardData objects in the dictionary's enumeration order,
        // so the status values seen here change after the next tower list refresh.
        ListCollection itemValues = new ListCollection();

        foreach (KeyValuePair<int, TowerSpecialRewardData> pair in mSpecialRewards)
        {
            itemValues.Add(pair.Value);
        }

        return itemValues;
    }

    /// <summary>
    /// 判斷有沒有領取過掉落
    /// </summary>
    /// <returns></returns>
    public bool HasGetSpecialReward()
    {
        // Returns true as soon as any entry has status 1, which GetTowerListCallback assigns to
        // reached floors not listed in flooreward.
        bool flag = false;

        foreach (KeyValuePair<int, TowerSpecialRewardData> pair in mSpecialRewards)
        {
            if (pair.Value.status == 1)
            {
                flag = true;
                break;
            }
        }

        return flag;
    }

    /// <summary>
    /// 判斷當前的層數是不是之前沒有打過的層數
    /// </summary>
    /// <param name="floor"></param>
    /// <returns></returns>
    public bool IsFirstFightTheFloor(int floor)
    {
        // A floor counts as new only when it is above the highest cleared floor, max.
        if (mLockDemonTowerData != null)
        {
            return floor > mLockDemonTowerData.max;
        }
        return false;
    }

    public void ForwardFloor(int type)
    {
        // Type 0 steps down but never below floor 1. Type 1 steps up only while cur is at or below
        // max, so cur can reach at most max + 1. With max 7, cur stays in the range 1 to 8.
        if (type == 0)
        {
            if (mLockDemonTowerData.cur > 1)
            {
                mLockDemonTowerData.cur--;
            }
        }
        else if (type == 1)
        {
            if (mLockDemonTowerData.cur <= mLockDemonTowerData.max)
            {
                mLockDemonTowerData.cur++;
            }
        }
    }
}
