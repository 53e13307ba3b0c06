/*
 * Client model for the hell battle mode. The constructor registers handlers for server messages of
 * module 33 and groups every XmlHellExchange row by shop type, and the public Do methods push the
 * matching requests. Each handler checks the ActionResult, updates cached progress such as floor,
 * top floor, stars and silver, and broadcasts a named notification through NotifyAnObserver.
 * Several handlers chain further requests: a reset, a finished fight or a consume choice asks for
 * the run state again. Exchange counts from the server are attached to the cached rows, which
 * GetHellExchangeListByType and CheckHellExchangeRedDot read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HellBattleModel : Model
{
    private SocketManager mSocketManager;

    private BattleModel mBattleModel;

    /// <summary>
    /// Exchange rows keyed first by shop_type, then by id. The dictionary is filled once in the
    /// constructor, and OnHellExchangeList later attaches server VOs to these same row objects.
    /// </summary>
    private Dictionary<int, Dictionary<int, XmlHellExchange>> mHellExchangeDict;

    private int mHellId;

    private int mSilver;

    private int mFloor;

    private int mTopFloor;

    private int mTopStar;

    private int mUseStar;

    /// <summary>
    /// Exchange id from the last DoHellExchangeGoods call. OnHellExchangeGoods looks up the row by
    /// this id, not by the id in the reply.
    /// </summary>
    private int mExid;

    public HellBattleModel()
    {
        // BattleModel is cached so the BattleFinish observer can be added before a fight and
        // removed after it.
        mBattleModel = ModelManager.GetModel<BattleModel>();

        mSocketManager = SocketManager.GetInstance();

        //协议数据获取
        mSocketManager.RegisterCallback(33, 1, OnGetHellBattle, true);
        // Message 10 is not registered here. It is attached and detached through
        // AddHellStoreCallback and RemoveHellStoreCallback.
        mSocketManager.RegisterCallback(33, 2, OnGetHellOrder, true);
        mSocketManager.RegisterCallback(33, 3, OnResetHellStatus, true);
        mSocketManager.RegisterCallback(33, 4, OnInitBreakHell, true);
        mSocketManager.RegisterCallback(33, 5, OnChooseYesterdayAtt, true);
        mSocketManager.RegisterCallback(33, 6, OnStartBreakHell, true);
        mSocketManager.RegisterCallback(33, 7, OnAddCurAtt, true);
        mSocketManager.RegisterCallback(33, 8, OnPreBuyHell, true);
        mSocketManager.RegisterCallback(33, 9, OnBuyHellReset, true);
        mSocketManager.RegisterCallback(33, 13, OnPassThree, true);
        mSocketManager.RegisterCallback(33, 14, OnBuyUnderHell, true);
        mSocketManager.RegisterCallback(33, 15, OnHellExchangeList, true);
        mSocketManager.RegisterCallback(33, 16, OnHellExchangeGoods, true);
        mSocketManager.RegisterCallback(33, 17, OnGetQuickView, true);
        mSocketManager.RegisterCallback(33, 18, OnChooseConsume, true);

        // The floor stays 0 until the first state reply arrives. The other progress fields also
        // keep their default of 0.
        mFloor = 0;

        // 分类储存星械兑换物品
        mHellExchangeDict = new Dictionary<int, Dictionary<int, XmlHellExchange>>();
        List<XmlHellExchange> xmlHellExchangeList = XmlModel.GetAll<XmlHellExchange>();
        int count = xmlHellExchangeList.Count;
        for (int i = 0; i < count; i++)
        {
            XmlHellExchange xmlHellExchange = xmlHellExchangeList[i];
            // Rows are grouped by shop_type, and the inner dictionary is created the first time a
            // type appears. A later row with an id already present replaces the earlier one.
            if (mHellExchangeDict.ContainsKey(xmlHellExchange.shop_type))
            {
                if (mHellExchangeDict[xmlHellExchange.shop_type].ContainsKey(xmlHellExchange.id))
                {
                    mHellExchangeDict[xmlHellExchange.shop_type][xmlHellExchange.id] = xmlHellExchange;
                }
                else
                {
                    mHellExchangeDict[xmlHellExchange.shop_type].Add(xmlHellExchange.id, xmlHellExchange);
                }
            }
            else
            {
                Dictionary<int, XmlHellExchange> dict = new Dictionary<int, XmlHellExchange>();
                dict.Add(xmlHellExchange.id, xmlHellExchange);
                mHellExchangeDict.Add(xmlHellExchange.shop_type, dict);
            }
        }
    }

    /// <summary>
    /// 3星通关回复
    /// </summary>
    private void OnPassThree(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(actionResult, false, true))
        {
            HellBattleAutoVO hellBattleAutoVO = ObjectHelper.Get<HellBattleAutoVO>(response);

            // Only the first stage with win == 0 shows the warning, because the break limits it to
            // one alert per reply. PassThreeResult is sent whether or not any stage failed.
            for (int i = 0; i < hellBattleAutoVO.listvo.Count; i++)
            {
                if (hellBattleAutoVO.listvo[i].win == 0)
                {
                    LabelAlert.Show("3星挑戰失敗，建議手動選擇難度");
                    break;
                }
            }

            NotifyAnObserver("PassThreeResult", hellBattleAutoVO);
        }
    }

    /// <summary>
    /// 请求3星通关
    /// </summary>
    public void DoGetPassThree()
    {
        // Sends message 13 with no body. OnPassThree handles the reply.
        mSocketManager.PushMessage(33, 13, null);
    }

    #region ---------------加载地狱之门特性-------------------

    public void AddHellStoreCallback()
    {
        // OnGetHellBattle also pushes message 10, so its reply reaches OnOpenHellStoreCallback
        // once this registration is in place. RemoveHellStoreCallback detaches the same handler.
        mSocketManager.RegisterCallback(33, 10, OnOpenHellStoreCallback, true);
    }

    public void RemoveHellStoreCallback()
    {
        mSocketManager.RemoveCallback(33, 10, OnOpenHellStoreCallback);
    }

    #endregion ---------------加载地狱之门特性-------------------

    private void OnPreBuyHell(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        // On a failed check this handler picks its own message. Below VIP level 25 it shows an
        // alert that can open the recharge popup; at 25 or above it only reports that today's
        // attempts are used up.
        if (ActionResult.Check(actionResult, false))
        {
            HellBattleBuyVO hellBattleBuyVO = ObjectHelper.Get<HellBattleBuyVO>(response);

            NotifyAnObserver("PreBuyHellResult", hellBattleBuyVO);
        }
        else
        {
            if (GlobalModel.GetUser().vip_lv < 25)
            {
                Alert.Show("勇闖監獄次數已達上限，提升VIP等級可以獲得更多的使用次數", "提示", 1u, null, (type) =>
                {
                    // Only the button that reports type 1 opens RechargePopup. Other buttons just
                    // close the alert.
                    if (type == 1u)
                    {
                        //充值
                        RechargePopup.Show(1);
                    }
                });
            }
            else
            {
                LabelAlert.Show("您今天的挑戰次數已經用完");
            }
        }
    }

    public void DoPreBuyHellResquest()
    {
        // Message 8 checks whether another attempt can be bought, and success broadcasts
        // PreBuyHellResult. Message 9 is a separate request whose success starts a fresh run.
        mSocketManager.PushMessage(33, 8, null);
    }

    private void OnBuyHellReset(ASObject response, ASObject request)
    {
        // Here the ActionResult is built from the whole response. On success a new run is started
        // by requesting message 4, whose reply goes to OnInitBreakHell.
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response);

        if (ActionResult.Check(actionResult))
        {
            DoInitBreakHellRequest();
        }
    }

    public void DoBuyHellReseResquest()
    {
        mSocketManager.PushMessage(33, 9, null);
    }

    /// <summary>
    /// 逐层反应
    /// </summary>
    private void OnGetHellBattle(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(actionResult))
        {
            HellBattleVO hellBattleVO = ObjectHelper.Get<HellBattleVO>(response);

            // Two cases end the run by requesting a reset instead of publishing the state, and
            // both apply only while is_break is nonzero. The first is when the next floor would
            // pass the number of XmlHellArmy rows, for example floor 30 with 30 rows gives 31 >
            // 30. The second is when no revives remain. Both returns also skip the message 10
            // request below.
            if (hellBattleVO.floor + 1 > XmlModel.GetAll<XmlHellArmy>().Count && hellBattleVO.is_break != 0)
            {
                DoResetHellStatusRequest();
                return;
            }

            if (hellBattleVO.relive <= 0 && hellBattleVO.is_break != 0)
            {
                LabelAlert.Show("復活次數已用完，自動退出闖關");
                DoResetHellStatusRequest();
                return;
            }

            // Progress is cached for the properties. TopFloor is top_hell_id minus a fixed offset,
            // so 252510 becomes 10.
            mFloor = hellBattleVO.floor;
            mTopFloor = hellBattleVO.top_hell_id - 252500;
            mTopStar = hellBattleVO.top_star;
            mUseStar = hellBattleVO.consume_star;

            // Slot 15 of the user's ext_icon is set to 1 while reset_num is positive and to 0
            // otherwise. This keeps the flag in step with every state reply that passes the check.
            if (hellBattleVO.reset_num > 0)
            {
                GlobalModel.GetUser().ext_icon[15] = 1;
            }
            else
            {
                GlobalModel.GetUser().ext_icon[15] = 0;
            }

            NotifyAnObserver("GetHellBattleResult", hellBattleVO);
        }

        // This request runs even when the check above fails, but not after either early return.
        // Its reply is handled by OnOpenHellStoreCallback once AddHellStoreCallback has registered
        // it.
        mSocketManager.PushMessage(33, 10, null);
    }

    public void DoGetHellBattleRequest()
    {
        // Message 1 requests the current run state. OnGetHellBattle may turn the reply into a
        // reset instead of a notification.
        mSocketManager.PushMessage(33, 1, null);
    }

    private void OnGetHellOrder(ASObject response, ASObject request)
    {
        // The raw response is forwarded without an ActionResult check, so listeners must read and
        // validate its fields themselves.
        NotifyAnObserver("GetHellOrderResult", response);
    }

    /// <summary>
    /// 请求上榜情况
    /// </summary>
    public void DoGetHellOrderRequest()
    {
        mSocketManager.PushMessage(33, 2, null);
    }

    private void OnResetHellStatus(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(actionResult))
        {
            // The run is over, so the cached floor goes back to 0 before the summary popup and the
            // new state request.
            mFloor = 0;

            List<ResourceValue> rewardvo = ObjectHelper.Get<List<ResourceValue>>(response["reward"]);

            //星星奖励
            if (rewardvo.Count > 0)
            {
                // An empty reward list skips the summary popup, but the state is still requested
                // again.
                RewardPopup.Show(rewardvo, (EventHandler)null, "[ffd800]本次闖關總結", 58, 0, "確 定");
            }

            DoGetHellBattleRequest();
        }
    }

    public void DoResetHellStatusRequest()
    {
        // Message 3 ends the current run. Its reply shows any star rewards and then asks for the
        // state again.
        mSocketManager.PushMessage(33, 3, null);
    }

    private void OnInitBreakHell(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(actionResult, false))
        {
            HellBattleVO hellBattleVO = ObjectHelper.Get<HellBattleVO>(response);

            // mFloor is reset only on success. A failed check still notifies, with
            // InitBreakHellFalseResult and null data, so views can react to a refused start.
            mFloor = 0;

            NotifyAnObserver("InitBreakHellResult", hellBattleVO);
        }
        else
        {
            NotifyAnObserver("InitBreakHellFalseResult", null);
        }
    }

    public void DoInitBreakHellRequest()
    {
        mSocketManager.PushMessage(33, 4, null);
    }

    private void OnChooseYesterdayAtt(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(actionResult))
        {
            HellBattleVO hellBattleVO = ObjectHelper.Get<HellBattleVO>(response);

            NotifyAnObserver("GoToPlay", hellBattleVO);
        }
    }

    public void DoChooseYesterdayAttRequest(ASObject obj)
    {
        // obj is sent as the request body unchanged.
        mSocketManager.PushMessage(33, 5, obj);
    }

    private void OnStartBreakHell(ASObject response, ASObject request)
    {
        // Message 6 carries a BattleFightValue under "data" instead of a top-level actionResult.
        // Any result other than 1 is ignored without notice.
        BattleFightValue battleFightValue = response["data"] as BattleFightValue;

        if (battleFightValue.actionResult.result == 1)
        {
            mSilver = battleFightValue.silver;

            NotifyAnObserver("StartBreakHellResult", battleFightValue.hellreward);

            // The local floor moves up only on a win. The state request that follows normally
            // replaces mFloor with the server's floor.
            if (battleFightValue.win == 1)
            {
                mFloor++;
            }

            DoGetHellBattleRequest();
        }
    }

    private void OnOpenHellStoreCallback(ASObject response, ASObject request)
    {
        // OPEN_HELL_STORE_SUCCEED carries true when fcount is positive and false when it is zero
        // or negative.
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            HellStoreValue hellStoreValue = ObjectHelper.Get<HellStoreValue>(response);

            if (hellStoreValue.fcount > 0)
            {
                NotifyAnObserver("OPEN_HELL_STORE_SUCCEED", true);
            }
            else
            {
                NotifyAnObserver("OPEN_HELL_STORE_SUCCEED", false);
            }
        }
    }

    public void DoStartBreakHellRequest(ASObject obj)
    {
        // No message is pushed here; the fight is started through BattleModel. The observer added
        // now removes itself in OnAttackFinish after the next BattleFinish.
        mBattleModel.AddObserver("BattleFinish", OnAttackFinish);

        // obj must hold type_level as a boxed int for this unboxing cast to succeed.
        int type_level = (int)obj["type_level"];

        mBattleModel.StartHellBattle(type_level);
    }

    private void OnAttackFinish(object data)
    {
        mBattleModel.RemoveObserver("BattleFinish", OnAttackFinish);

        // The fight outcome is only logged. Floor progress comes from OnStartBreakHell.
        BattleModel battleModel = ModelManager.GetModel<BattleModel>();

        if (battleModel.Result == BattleResult.Victory)
        {
            Logger.Log("戰鬥勝利！");
        }
        else
        {
            Logger.Log("戰鬥失敗！");
        }
    }

    private void OnAddCurAtt(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(actionResult))
        {
            HellBattleVO hellBattleVO = ObjectHelper.Get<HellBattleVO>(response);

            // Choosing yesterday's attribute (message 5) and adding a current attribute (message
            // 7) both end in the same GoToPlay notification.
            NotifyAnObserver("GoToPlay", hellBattleVO);
        }
    }

    public void DoAddCurAttRequest(ASObject obj)
    {
        mSocketManager.PushMessage(33, 7, obj);
    }

    public void DoBuyUnderHell()
    {
        mSocketManager.PushMessage(33, 14, null);
    }

    /// <summary>
    /// 返回购买地狱挑战次数
    /// </summary>
    private void OnBuyUnderHell(ASObject response, ASObject request)
    {
        // The ActionResult is read from the whole response. Success sends BuyUnderHellSuccess with
        // no data, and a failure sends nothing.
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(actionResult, false))
        {
            NotifyAnObserver("BuyUnderHellSuccess", null);
        }
    }

    /// <summary>
    /// 获取兑换列表
    /// </summary>
    public void DoHellExchangeList()
    {
        mSocketManager.PushMessage(33, 15, null);
    }

    /// <summary>
    /// 获取兑换列表返回
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void OnHellExchangeList(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(actionResult, false))
        {
            // 获取了目前每类型每物品已兑换次数
            List<HellExchangeVO> exchangeList = ObjectHelper.Get<List<HellExchangeVO>>(response["exchangelist"]);
            int count = exchangeList.Count;
            for (int i = 0; i < count; ++i)
            {
                // The shop_type is taken from the entry's XmlHellExchange row, and the VO is then
                // attached to the cached row. Each exid must therefore exist under that type in
                // the table loaded by the constructor, because both dictionary indexers require
                // their keys.
                int key = XmlModel.Get<XmlHellExchange>(exchangeList[i].exid).shop_type;
                mHellExchangeDict[key][exchangeList[i].exid].vo = exchangeList[i];
            }

            NotifyAnObserver("HELL_EXCHANGE_LIST_SUCCESS", null);
        }
    }

    /// <summary>
    /// 兑换物品
    /// </summary>
    /// <param name="exid"></param>
    /// <param name="num"></param>
    public void DoHellExchangeGoods(int exid, int num)
    {
        ASObject asObj = new ASObject();
        asObj["exid"] = exid;
        asObj["num"] = num;

        // Kept for the reply handler, which finds the exchange row by this id.
        mExid = exid;

        mSocketManager.PushMessage(33, 16, asObj);
    }

    private void OnHellExchangeGoods(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(actionResult, false))
        {
            // exid and num are rebuilt from the request that was sent. num scales the reward
            // amount shown below and is passed on with ExchangeGoodsResult.
            ASObject asObj = new ASObject();
            asObj["exid"] = (int)request["exid"];
            asObj["num"] = (int)request["num"];

            int num = (int)asObj["num"];

            XmlHellExchange xmlHellExchange = XmlModel.Get<XmlHellExchange>(mExid);
            // Rows with an empty exchage_things return before ExchangeGoodsResult is sent, so
            // listeners get no notice for them.
            if (xmlHellExchange.exchage_things == string.Empty)
            {
                return;
            }

            // exchage_things is read as kind,id,amount. The first field picks the reward kind, the
            // second is the table id, and the third is the per-unit amount multiplied by num. For
            // example, "9,100,50" with num 3 shows 150 of resource 100.
            string[] prices = xmlHellExchange.exchage_things.Split(',');

            // Kind 5 and any kind not listed show no popup but still send ExchangeGoodsResult.
            switch (int.Parse(prices[0]))
            {
                case 1:
                    XmlItemArm xmlItemArm = XmlModel.Get<XmlItemArm>(prices[1]);
                    ArrayList armList = new ArrayList();

                    ResourceValue armValue = new ResourceValue();
                    armValue.id = xmlItemArm.id;
                    armValue.num = int.Parse(prices[2])*num;
                    armValue.ctype = "item";

                    armList.Add(armValue.ToValue());
                    RewardPopup.Show(armList, (EventHandler)null, string.Empty, 95, 0, "確 定");
                    break;

                case 2:
                    XmlItemFragment xmlItemFragment = XmlModel.Get<XmlItemFragment>(prices[1]);
                    ArrayList fragmentList = new ArrayList();

                    ResourceValue fragmentValue = new ResourceValue();
                    fragmentValue.id = xmlItemFragment.id;
                    fragmentValue.num = int.Parse(prices[2])*num;
                    fragmentValue.ctype = "item_freagment";

                    fragmentList.Add(fragmentValue.ToValue());
                    RewardPopup.Show(fragmentList, (EventHandler)null, string.Empty, 95, 0, "確 定");
                    break;

                case 3:
                    XmlItemTreasure xmlItemTreasure = XmlModel.Get<XmlItemTreasure>(prices[1]);
                    ArrayList treasureList = new ArrayList();

                    ResourceValue treasureValue = new ResourceValue();
                    treasureValue.id = xmlItemTreasure.id;
                    treasureValue.num = int.Parse(prices[2])*num;
                    treasureValue.ctype = "treasure";

                    treasureList.Add(treasureValue.ToValue());
                    RewardPopup.Show(treasureList, (EventHandler)null, string.Empty, 95, 0, "確 定");
                    break;

                case 4:
                    XmlItemTreasureFragment xmlItemTreasureFragment = XmlModel.Get<XmlItemTreasureFragment>(prices[1]);
                    ArrayList treasureFragmentList = new ArrayList();

                    ResourceValue treasureFragmentValue = new ResourceValue();
                    treasureFragmentValue.id = xmlItemTreasureFragment.id;
                    treasureFragmentValue.num = int.Parse(prices[2])*num;
                    treasureFragmentValue.ctype = "treasure_freagment";

                    treasureFragmentList.Add(treasureFragmentValue.ToValue());
                    RewardPopup.Show(treasureFragmentList, (EventHandler)null, string.Empty, 95, 0, "確 定");
                    break;

                case 6:
                    XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect>(prices[1]);
                    ArrayList itemDirectlyList = new ArrayList();

                    ResourceValue itemDirectlyValue = new ResourceValue();
                    itemDirectlyValue.id = xmlItemDirect.id;
                    itemDirectlyValue.num = int.Parse(prices[2])*num;
                    itemDirectlyValue.ctype = "item_consume";

                    itemDirectlyList.Add(itemDirectlyValue.ToValue());
                    RewardPopup.Show(itemDirectlyList, (EventHandler)null, string.Empty, 95, 0, "確 定");
                    break;

                case 7:
                    XmlHero xmlHero = XmlModel.Get<XmlHero>(prices[1]);
                    ArrayList heroList = new ArrayList();

                    ResourceValue heroValue = new ResourceValue();
                    heroValue.id = xmlHero.id;
                    heroValue.num = int.Parse(prices[2])*num;
                    heroValue.ctype = "hero";

                    heroList.Add(heroValue.ToValue());
                    RewardPopup.Show(heroList, (EventHandler)null, string.Empty, 95, 0, "確 定");
                    break;

                case 8:
                    // Kind 8 shows the hero that the fragment composes into, so the id comes from
                    // compose_hero_id rather than from the fragment row.
                    XmlHerosDebris xmlHerosDebris = XmlModel.Get<XmlHerosDebris>(prices[1]);

                    XmlHero xmlHero2 = XmlModel.Get<XmlHero>(xmlHerosDebris.compose_hero_id);

                    ArrayList heroDebrisList = new ArrayList();

                    ResourceValue heroDebrisValue = new ResourceValue();
                    heroDebrisValue.id = xmlHero2.id;
                    heroDebrisValue.num = int.Parse(prices[2])*num;
                    heroDebrisValue.ctype = "hero_fragment";

                    heroDebrisList.Add(heroDebrisValue.ToValue());
                    RewardPopup.Show(heroDebrisList, (EventHandler)null, string.Empty, 95, 0, "確 定");
                    break;

                case 9:
                    XmlResourceBaseCell xmlResourceBaseCell = XmlModel.Get<XmlResourceBaseCell>(prices[1]);
                    ArrayList resourceList = new ArrayList();

                    ResourceValue resourceValue = new ResourceValue();
                    resourceValue.id = xmlResourceBaseCell.id;
                    resourceValue.num = int.Parse(prices[2])*num;
                    resourceValue.ctype = "resource";

                    resourceList.Add(resourceValue.ToValue());
                    RewardPopup.Show(resourceList, (EventHandler)null, string.Empty, 95, 0, "確 定");
                    break;
            }

            NotifyAnObserver("ExchangeGoodsResult", asObj);
        }
    }

    /// <summary>
    /// 查看奖励预览
    /// </summary>
    public void DoGetQuickView()
    {
        mSocketManager.PushMessage(33, 17, null);
    }

    /// <summary>
    /// 查看奖励预览回调
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void OnGetQuickView(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(actionResult, false))
        {
            // The preview list is forwarded as HELL_GET_QUICK_VIEW_SUCCESS. A failed check sends
            // nothing.
            List<ResourceValue> rewardList = ObjectHelper.Get<List<ResourceValue>>(response["rewardinfo"]);

            NotifyAnObserver("HELL_GET_QUICK_VIEW_SUCCESS", rewardList);
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    /// <param name="cstring"></param>
    public void DoChooseConsume(string cstring)
    {
        ASObject asObj = new ASObject();
        asObj["cstring"] = cstring;

        mSocketManager.PushMessage(33, 18, asObj);
    }

    /// <summary>
    /// 重置返回
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void OnChooseConsume(ASObject response, ASObject request)
    {
        // On success the state is requested again, and HELL_CHOOSE_CONSUME_SUCCESS is sent without
        // waiting for that refreshed state.
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(actionResult, false))
        {
            // 刷新数据
            DoGetHellBattleRequest();
            NotifyAnObserver("HELL_CHOOSE_CONSUME_SUCCESS", null);
        }
    }

    #region 接口方法

    /// <summary>
    /// 根据所选星械商店种类返回商店物品数据
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public ListCollection GetHellExchangeListByType(int type)
    {
        ListCollection listCollection = new ListCollection();

        // type must be a shop_type in the exchange table. Each call builds a new collection with
        // the rows in the dictionary's enumeration order.
        foreach (KeyValuePair<int, XmlHellExchange> kv in mHellExchangeDict[type])
        {
            listCollection.Add(kv.Value);
        }

        return listCollection;
    }

    /// <summary>
    /// 检查星械兑换物品得到红点
    /// </summary>
    /// <returns></returns>
    public bool CheckHellExchangeRedDot()
    {
        bool ret = false;

        //Red Dot logic. ATTENTION:magic number.
        foreach (KeyValuePair<int, XmlHellExchange> dict in mHellExchangeDict[4])
        {
            // Only shop type 4 is checked. A row turns on the red dot when the server has attached
            // its vo, mTopStar is strictly greater than need_stat, and times is positive. Rows
            // whose vo is still null never count.
            XmlHellExchange xml = dict.Value;
            if (xml.vo != null && mTopStar > xml.need_stat && xml.vo.times > 0)
            {
                ret = true;
                break;
            }
        }

        return ret;
    }

    #endregion 接口方法

    #region 属性

    /// <summary>
    /// TopFloor and Floor are read-only and change only in the server handlers. HellId, Silver,
    /// TopStar and UseStar can also be set from outside.
    /// </summary>
    public int HellId
    {
        get { return mHellId; }
        set { mHellId = value; }
    }

    public int Silver
    {
        get { return mSilver; }
        set { mSilver = value; }
    }

    public int TopStar
    {
        get { return mTopStar; }
        set { mTopStar = value; }
    }

    public int TopFloor
    {
        get { return mTopFloor; }
    }

    public int Floor
    {
        get { return mFloor; }
    }

    public int UseStar
    {
        get { return mUseStar; }
        set { mUseStar = value; }
    }

    #endregion 属性
}
