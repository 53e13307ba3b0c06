/*
 * Handles the arena's server traffic. The constructor registers callbacks on the shared
 * SocketManager, the public Do methods push requests, and each callback turns the reply into value
 * objects and reports to observers through NotifyAnObserver with named events. athleticsVal and
 * mExchangeList are replaced by the list callbacks and read later by the red-dot check and the
 * exchange renderers. Exchange requests remember their exid in mExid so the reply can find its
 * table row. Ranking fights go through BattleModel, and the outcome decides whether to refresh the
 * challenge list; a server rank change shows a delayed reward popup whose closing also refreshes
 * that list.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 竞技场事务处理
/// </summary>
public class ArenaModel : Model
{
    /// <summary>
    /// 商品兑换列表
    /// </summary>
    public ListCollection mExchangeList;

    /// <summary>
    /// 竞技场信息
    /// </summary>
    public ArenaAthleticsValue athleticsVal;

    /// <summary>
    /// 排行榜 展示那种类型 :"COLL","UNION","BOSS"
    /// </summary>
    public object ShowType
    {
        get
        {
            return mShowType;
        }

        set
        {
            // Non-string values are stored through ToString, so reads return a string, or null
            // until the first set.
            mShowType = value is string ? (string)value : value.ToString();
        }
    }
    private string mShowType;

    /// <summary>
    /// Taken from the "ctime" key of a challenge list reply only when that key is present;
    /// otherwise the previous value stays.
    /// </summary>
    public int ctime;   // 服务器时间

    private SocketManager mSocketManager;

    /// <summary>
    /// Exchange id of the most recent DoExchangeGoods call. ExchangeGoodsCallback uses it, not the
    /// request, to find the table row, so overlapping exchanges all resolve to the last one sent.
    /// </summary>
    private int mExid;

    public ArenaModel()
    {
        // Seven handlers are registered once here for the model's lifetime: six are arena
        // sub-commands, and the rank change arrives as a common command.
        mSocketManager = SocketManager.GetInstance();
        //挑战列表
        mSocketManager.RegisterCallback(SocketCmdId.ARENA, (int)ArenaType.ChallengeList, new SocketCallback(ChallengeListCallback), true);
        //挑战刷新
        mSocketManager.RegisterCallback(SocketCmdId.ARENA, (int)ArenaType.ChallengeRefeash, new SocketCallback(ChallengeRefeashCallback), true);
        //排行榜列表
        mSocketManager.RegisterCallback(SocketCmdId.ARENA, (int)ArenaType.RankingList, new SocketCallback(RankingListCallback), true);
        //商品兑换列表
        mSocketManager.RegisterCallback(SocketCmdId.ARENA, (int)ArenaType.ExchangeList, new SocketCallback(ExchangeListCallback), true);
        //商品兑换
        mSocketManager.RegisterCallback(SocketCmdId.ARENA, (int)ArenaType.ExchangeGoods, new SocketCallback(ExchangeGoodsCallback), true);
        //一键挑战
        mSocketManager.RegisterCallback(SocketCmdId.ARENA, (int)ArenaType.OneKeyChallenge, new SocketCallback(OneKeyChallengeCallback), true);
        //排名变化
        mSocketManager.RegisterCallback(SocketCmdId.COMMON, (int)CommonType.RankChange, new SocketCallback(RankChangeCallback), true);
    }

    /// <summary>
    /// Sorts defenders by ascending order_num: comparing rank 3 with rank 7 gives -4, so rank 3
    /// comes first.
    /// </summary>
    public class myReverserClass : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(System.Object x, System.Object y)
        {
            return (x as ArenaDefianterInfoValue).order_num - (y as ArenaDefianterInfoValue).order_num;
        }
    }

    /// <summary>
    /// Builds a single reward entry from the gold amount and stores it, with the rank text, in
    /// mList and mDesc, because the delayed ShowRankChangeReward takes no arguments. A second
    /// change before the delay ends replaces both fields.
    /// </summary>
    private void RankChangeCallback(ASObject response, ASObject request)
    {
        int gold = (int)response["gold"];
        int rankNum = (int)response["order_num"];

        ResourceValue value = new ResourceValue();
        value.bid = 9;
        value.num = gold;
        value.id = 99902;

        mList = new List<ResourceValue>();
        mList.Add(value);

        mDesc = "[ffd800]歷史最高排名上升：[18FF00]" + rankNum;

        // The popup is scheduled through UpdateManager with a delay of 2 instead of being shown at
        // once.
        UpdateManager.GetInstance().DelayCall(ShowRankChangeReward, 2);
    }

    private void ShowRankChangeReward()
    {
        // Shows the stored reward and text; closing it calls CloseRankChangeReward.
        RewardPopup.Show(mList, CloseRankChangeReward, mDesc, 58, 0, "確 定");
        NotifyAnObserver("hide_arena_rank", null);
    }

    private List<ResourceValue> mList;
    private string mDesc;

    private void CloseRankChangeReward(object data)
    {
        // Closing the reward popup re-requests the challenge list so the new rank is reflected.
        DoChallengeList();
    }
    /// <summary>
    /// 挑战列表回复
    /// </summary>
    private void ChallengeListCallback(ASObject response, ASObject request)
    {
        // On failure the player is sent back to the Main module.
        if (ActionResult.Check( response["actionResult"],true) )
        {
            // athleticsVal is replaced by every successful challenge, ranking and exchange list
            // reply.
            athleticsVal = ObjectHelper.Get<ArenaAthleticsValue>(response["athletics"]);

            if (response.ContainsKey("ctime"))
            {
                ctime =  (int) response["ctime"];
            }

            //挑战列表
            object[] defList = (object[])response["defianterList"];
            // Entries with userid 0 are dropped, and each kept entry has its btscore filled by
            // FormatRankPowerNum before the list is sorted by rank.
            ListCollection list = new ListCollection();
            for (int i = 0; i < defList.Length; i++)
            {
                ArenaDefianterInfoValue info = ObjectHelper.Get<ArenaDefianterInfoValue>(defList[i]);
                FormatRankPowerNum(info);

                if (info.userid != 0)
                {
                    list.Add(info);
                }
            }
            list.Sort(new myReverserClass());
            NotifyAnObserver("Get_challenge_list_succ", list);
        }
        else
        {
            ModuleManager.Show("Main");
        }
    }

    /// <summary>
    /// 请求挑战列表
    /// </summary>
    public void DoChallengeList()
    {
        ASObject param = new ASObject();
        // Empty request; the reply arrives in ChallengeListCallback.
        mSocketManager.PushMessage(SocketCmdId.ARENA, (int)ArenaType.ChallengeList, param);
    }

    /// <summary>
    /// 挑战刷新响应
    /// </summary>
    private void ChallengeRefeashCallback(ASObject response, ASObject request)
    {
        // Unlike the list replies, this checks the whole response rather than its actionResult
        // field. On success it re-requests the challenge list, whose reply then refreshes the
        // view.
        if (ActionResult.Check(response, true))
        {
            LabelAlert.Show("重新整理成功");
            DoChallengeList();
        }
    }

    /// <summary>
    /// 请求挑战刷新
    /// </summary>
    public void DoChallengeRefeash()
    {
        ASObject param = new ASObject();
        mSocketManager.PushMessage(SocketCmdId.ARENA, (int)ArenaType.ChallengeRefeash, param);
    }

    /// <summary>
    /// 排行榜列表响应
    /// </summary>
    private void RankingListCallback(ASObject response, ASObject request)
    {
        // Same userid filter as the challenge list, but btscore is not adjusted and the list keeps
        // the server's order.
        if (ActionResult.Check(response["actionResult"],true))
        {
            athleticsVal = ObjectHelper.Get<ArenaAthleticsValue>(response["athletics"]);
            object[] defList = (object[])response["defianterList"];
            ListCollection list = new ListCollection();
            for (int i = 0; i < defList.Length; i++)
            {
                ArenaDefianterInfoValue info = ObjectHelper.Get<ArenaDefianterInfoValue>(defList[i]);
                if (info.userid != 0)
                {
                    list.Add(info);
                }
            }
            NotifyAnObserver("Get_rank_list_succ", list);
        }
    }

    /// <summary>
    /// 请求排行榜列表
    /// </summary>
    public void DoRankingList()
    {
        ASObject param = new ASObject();
        // The reply goes to RankingListCallback.
        mSocketManager.PushMessage(SocketCmdId.ARENA, (int)ArenaType.RankingList, param);
    }

    /// <summary>
    /// 商品兑换列表响应
    /// </summary>
    private void ExchangeListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"],true))
        {
            athleticsVal = ObjectHelper.Get<ArenaAthleticsValue>(response["athletics"]);
            object[] defList = (object[])response["exchangeList"];
            // Replaced on every reply, so CheckExchangeGoodsRedDot sees only the latest list; the
            // field is null before the first reply.
            mExchangeList = new ListCollection();
            for (int i = 0; i < defList.Length; i++)
            {
                ArenaExchangeListValue info = ObjectHelper.Get<ArenaExchangeListValue>(defList[i]);
                mExchangeList.Add(info);
            }
            NotifyAnObserver("Get_exchange_list_succ", mExchangeList);
        }
    }

    /// <summary>
    /// 请求商品兑换列表
    /// </summary>
    public void DoExchangeList()
    {
        ASObject param = new ASObject();
        // The reply goes to ExchangeListCallback, which rebuilds mExchangeList.
        mSocketManager.PushMessage(SocketCmdId.ARENA, (int)ArenaType.ExchangeList, param);
    }

    /// <summary>
    /// 商品兑换响应
    /// </summary>
    private void ExchangeGoodsCallback(ASObject response, ASObject request)
    {
        // The reward popup is built from the table row of mExid. The first field of exchage_things
        // picks the table and ctype, and the shown count is the third field times the bought
        // quantity.
        if (ActionResult.Check(response, false))
        {
            ASObject param = new ASObject();
            // The original exid and num are echoed to observers through ExchangeGoodsResult.
            param["exid"] = (int)request["exid"];
            param["num"] = (int)request["num"];
            int num = (int)param["num"];
            XmlRankingExchange xmlval = XmlModel.Get<XmlRankingExchange>(mExid);

            //物品兑换列表
            if (xmlval.exchage_things == string.Empty)
            {
                // An empty exchage_things returns before ExchangeGoodsResult is sent.
                return;
            }

            string[] arry = xmlval.exchage_things.Split(',');
            // Codes 1, 3, 6, 7 and 9 show a popup; any other code shows none but still reports
            // success below. E.g. "7,x,2" bought 3 times gives a hero entry with num 6.
            switch (int.Parse(arry[0]))
            {
                case 1:

                    XmlItemArm armxml = XmlModel.Get<XmlItemArm>(arry[1]);
                    ArrayList armlist = new ArrayList();
                    ResourceValue armvalue = new ResourceValue();
                    armvalue.id = armxml.id;
                    armvalue.num = int.Parse(arry[2]) * num;
                    armvalue.ctype = "item";
                    armlist.Add(((ResourceValue)armvalue).ToValue());
                    RewardPopup.Show(armlist, null, string.Empty, 95, 0, "確 定");
                    break;
                case 3:

                    XmlItemTreasure treaxml = XmlModel.Get<XmlItemTreasure>(arry[1]);
                    armlist = new ArrayList();
                    armvalue = new ResourceValue();
                    armvalue.id = treaxml.id;
                    armvalue.num = int.Parse(arry[2]) * num;
                    armvalue.ctype = "treasure";
                    armlist.Add(((ResourceValue)armvalue).ToValue());
                    RewardPopup.Show(armlist, null, string.Empty, 95, 0, "確 定");
                    break;
                case 6:

                    XmlItemDirect directxml = XmlModel.Get<XmlItemDirect>(arry[1]);
                    armlist = new ArrayList();
                    armvalue = new ResourceValue();
                    armvalue.id = directxml.id;
                    armvalue.num = int.Parse(arry[2]) * num;
                    armvalue.ctype = "item_consume";
                    armlist.Add(((ResourceValue)armvalue).ToValue());
                    RewardPopup.Show(armlist, null, string.Empty, 95, 0, "確 定");
                    break;
                case 7:

                    XmlHero herosxml = XmlModel.Get<XmlHero>(arry[1]);
                    armlist = new ArrayList();
                    armvalue = new ResourceValue();
                    armvalue.id = herosxml.id;
                    armvalue.num = int.Parse(arry[2]) * num;
                    armvalue.ctype = "hero";
                    armlist.Add(((ResourceValue)armvalue).ToValue());
                    RewardPopup.Show(armlist, null, string.Empty, 95, 0, "確 定");
                    break;
                case 9:

                    XmlResourceBaseCell resxml = XmlModel.Get<XmlResourceBaseCell>(arry[1]);
                    armlist = new ArrayList();
                    armvalue = new ResourceValue();
                    armvalue.id = resxml.id;
                    armvalue.num = int.Parse(arry[2]) * num;
                    armvalue.ctype = "resource";
                    armlist.Add(((ResourceValue)armvalue).ToValue());
                    RewardPopup.Show(armlist, null, string.Empty, 95, 0, "確 定");
                    break;
            }

            NotifyAnObserver("ExchangeGoodsResult", param);
        }
        else
        {
            ActionResult result = ObjectHelper.Get<ActionResult>(response);
            // Only a status of 0 shows the server message, while exchange_fail is sent on every
            // failure.
            if (result.status == 0)
                LabelAlert.Show(result.msg);

            NotifyAnObserver("exchange_fail", null);
        }
    }

    /// <summary>
    /// 请求商品兑换
    /// </summary>
    public void DoExchangeGoods(int exid, int num)
    {
        ASObject param = new ASObject();
        param["exid"] = exid;
        param["num"] = num;
        // Remembered for the reply; see ExchangeGoodsCallback.
        mExid = exid;
        mSocketManager.PushMessage(SocketCmdId.ARENA, (int)ArenaType.ExchangeGoods, param);
    }

    /// <summary>
    /// 请求排行榜挑战
    /// </summary>
    public void DoRankingFight(object data)
    {
        ArenaDefianterInfoValue info = data as ArenaDefianterInfoValue;
        BattleArenaValue value = new BattleArenaValue();
        value.order_num = info.order_num;
        value.opponentid = info.userid;

        BattleModel model = ModelManager.GetModel<BattleModel>();
        // Finish and error handlers are registered on BattleModel before the fight starts, so this
        // fight's outcome comes back to this model.
        model.AddOnceObserver("BattleFinish", OnBattleFinish);
        model.AddOnceObserver("BattleError", OnBattleError);
        model.StartBattle(value);
    }

    private void OnBattleFinish(object data)
    {
        // The battle model reports the result as a boxed int. Victory asks views to update the
        // player's rank, defeat changes nothing, and any other result re-requests the challenge
        // list; Update_area_user is sent in all three cases.
        BattleResult result = (BattleResult)(int)data;
        if (result == BattleResult.Victory)
        {
            NotifyAnObserver("change_my_rank", null);
        }
        else if (result == BattleResult.Defeat)
        {
            // 无任何变化
        }
        else
        {
           DoChallengeList();
        }
        // 排行榜列表（更新挑战次数）
        NotifyAnObserver("Update_area_user", null);
    }

    private void OnBattleError(object data)
    {
        // A battle error re-requests the challenge list.
        DoChallengeList();
    }

    /// <summary>
    /// 排行榜挑战响应
    /// </summary>
    private void RankingShameCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"],true))
        {
        }
    }

    /// <summary>
    /// 请求排行榜嘲讽
    /// </summary>
    public void DoRankingShame()
    {
        ASObject param = new ASObject();
        mSocketManager.PushMessage(SocketCmdId.ARENA, (int)ArenaType.RankingShame, param);
    }
    /// <summary>
    /// Sends one request for num repeated fights against the given rank and user; the reward list
    /// comes back through OneKeyChallengeCallback.
    /// </summary>
    public void DoOneKeyChallenge(int orderNum, int tid, int num)
    {
        ASObject param = new ASObject();
        param["order_num"] = orderNum;
        param["opponentid"] = tid;
        param["num"] = num;

        mSocketManager.PushMessage(SocketCmdId.ARENA, (int)ArenaType.OneKeyChallenge, param);
    }

    /// <summary>
    /// 一键挑战回调
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void OneKeyChallengeCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"],true))
        {
            // Each rewardinfo entry becomes a ResourceValue, and the list is sent as
            // Ranking_More_Fight_Success, which ArenaOneKeyPopup listens for.
            List<ResourceValue> list = new List<ResourceValue>();
            object[] values = (object[])response["rewardinfo"];
            foreach(ASObject resourceObj in values)
            {
                ResourceValue resourceVal = ObjectHelper.Get<ResourceValue>(resourceObj);
                list.Add(resourceVal);
            }
            NotifyAnObserver("Ranking_More_Fight_Success", list);
        }
    }

    /// <summary>
    /// 格式化战斗力，处理掉战斗力为0的时候
    /// </summary>
    /// <param name="val"></param>
    private void FormatRankPowerNum(ArenaDefianterInfoValue val)
    {
        // Only non-positive scores are replaced, with a value derived from order_num. E.g. rank
        // 1500 gives floor(156975 - 47.35 × 1500) × 5 = 85950 × 5 = 429750, and rank 2950 gives
        // 14903 × 5 = 74515. Ranks of 10 or less keep their score.
        if (val.btscore <= 0)
        {
            if (val.order_num > 4000)
            {
                val.btscore = 20700;
            }
            else if (val.order_num > 3000 && val.order_num <= 4000)
            {
                val.btscore = 45255;
            }
            else if (val.order_num > 2900 && val.order_num <= 3000)
            {
                val.btscore = Mathf.FloorToInt(239693.2f - 76.2f * val.order_num) * 5;
            }
            else if (val.order_num > 1000 && val.order_num <= 2900)
            {
                val.btscore = Mathf.FloorToInt(156975f - 47.35f * val.order_num) * 5;
            }
            else if (val.order_num > 10 && val.order_num <= 1000)
            {
                val.btscore = Mathf.FloorToInt(188338.8f - 56.8f * val.order_num) * 5;
            }
        }
    }

    public bool CheckExchangeGoodsRedDot()
    {
        bool flag = false;
        // The red dot shows when any listed exchange still has extime > 0 and, where its row sets
        // need_rank, the player's order_num is within it. E.g. need_rank 100, rank 50 and extime 2
        // give true; rank 150 skips that entry. Rows missing from the table are judged by extime
        // alone.
        if (mExchangeList != null && mExchangeList.Count> 0)
        {
            for (int i = 0; i < mExchangeList.Count; ++i)
            {
                ArenaExchangeListValue val = mExchangeList[i] as ArenaExchangeListValue;
                XmlRankingExchange xml = XmlModel.Get<XmlRankingExchange>(val.exid);
                if (xml != null && xml.need_rank > 0)
                {
                    if (athleticsVal.order_num <= xml.need_rank && val.extime > 0)
                    {
                        flag = true;
                        break;
                    }
                }
                else if (val.extime > 0)
                {
                    flag = true;
                    break;
                }
            }
        }

        return flag;
    }

    public void UpdateActivityRedDot()
    {
        bool val = CheckExchangeGoodsRedDot();
        // Only a positive result is broadcast; when nothing is available, no UpdateFlag is sent
        // here.
        if (val)
        {
            CityNavigationValue cityVal = new CityNavigationValue();
            cityVal.name = "Arena";
            cityVal.value = val;
            ModelManager.GetModel<ArenaModel>().NotifyAnObserver("UpdateFlag", cityVal);
        }
    }
}
