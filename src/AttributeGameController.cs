/*
 * Runs the attribute game screen. It connects four UI panels and the route view to click handlers,
 * turns their clicks into attribute game model requests, and sends the model's four result
 * notifications back into panel data. Clicking an open route stores its id in mRouteId. Depending
 * on the route's level_style, it then opens a battle, claims a treasure or lists natures. Fights,
 * nature adds and nature list reloads all reuse mRouteId, so a route has to be opened before any
 * of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttributeGameController : Controller
{
    //===================Model对象=================
    private IAttributeGameModel mModel;

    private UIScriptBehaviour mAttributeGameCanvas;

    private UIScriptBehaviour mAttributeGameUserInfo;

    private UIScriptBehaviour mAttributeGameNatureCanvas;

    private UIScriptBehaviour mAttributeGameBoxCanvas;

    private UIScriptBehaviour mAttributeGameView;

    /// <summary>
    /// Id of the last open route clicked. The fight, add-nature and nature-reload requests all read
    /// it.
    /// </summary>
    private int mRouteId;

    private int mNatureId;

    private int mScore;

    /// <summary>
    /// Set to 1 when the nature panel is closed, then copied into every later view result as
    /// natureFlag. Nothing here sets it back to 0.
    /// </summary>
    private int mNatureFlag;

	/// <summary>
	/// 初始化
	/// </summary>
    protected override void Start()
    {
        this.mModel = ModelManager.GetModel("AttributeGameModel") as IAttributeGameModel;
        this.mModel.DoOpenAttributeViewRequest();
        // OnDestroy removes every observer added here, using the same event type and handler, so
        // the two lists must stay matched.
        this.mModel.AddObserver(AttributeGameEventType.OPEN_ATTRIBUTE_VIEW_RESULE, this.OnOpenAttributeViewResule);
        this.mModel.AddObserver(AttributeGameEventType.OPEN_BATTLE_VIEW_RESULT, this.OnOpenBattleViewResult);
        this.mModel.AddObserver(AttributeGameEventType.OPEN_ATTRIBUTE_NATURE_RESULT, this.OnOpenAttributeNatureResult);
        this.mModel.AddObserver(AttributeGameEventType.ADD_ATTRIBUTE_RESULT, this.OnAddAttributeResult);
        SubUserInfoController.Show(this.gameObject.transform, 60, -32, SubUserInfoType.Normal);
        var bgObj = UnityHelper.GetSprite(this.transform, "Background");
        // Moves the background down by half the real screen height. The nature and box canvases
        // get the same offset so they line up with it.
        bgObj.transform.localPosition = new Vector3(0,- Config.RealHeight / 2);
        var viewObj = UnityHelper.GetObject(this.transform, "ViewCanvas");
        this.mAttributeGameCanvas = ScriptManager.AddScript(viewObj, "AttributeGameCanvas");
        this.mAttributeGameCanvas.onTrigger = this.OnAttributeGameCanvas;
        var userInfoObj = UnityHelper.GetObject(this.transform, "AttributeGameUserinfo");
        this.mAttributeGameUserInfo = ScriptManager.AddScript(userInfoObj, "AttributeGameUserInfo");
        this.mAttributeGameUserInfo.transform.localPosition = Vector3.zero;
        this.mAttributeGameUserInfo.onTrigger = this.OnAttributeGameUserInfo;
        // Hidden until a battle view result arrives. Each view result hides it again.
        this.mAttributeGameUserInfo.gameObject.SetActive(false);
        var natureCanvasObj = UnityHelper.GetObject(this.transform, "AttributeGameNatureCanvas");
        this.mAttributeGameNatureCanvas = ScriptManager.AddScript(natureCanvasObj, "AttributeGameNatureCanvas");
        this.mAttributeGameNatureCanvas.transform.localPosition = new Vector3(0, -Config.RealHeight / 2);
        this.mAttributeGameNatureCanvas.onTrigger = this.OnAttributeGameNatureCanvas;
        this.mAttributeGameNatureCanvas.gameObject.SetActive(false);
        var boxCanvasObj = UnityHelper.GetObject(this.transform, "AttributeGameBoxCanvas");
        this.mAttributeGameBoxCanvas = ScriptManager.AddScript(boxCanvasObj, "AttrbuteGameBoxCanvas");
        this.mAttributeGameBoxCanvas.transform.localPosition = new Vector3(0, -Config.RealHeight / 2);
        this.mAttributeGameBoxCanvas.onTrigger = this.OnAttributeGameBoxCanvas;
        this.mAttributeGameBoxCanvas.gameObject.SetActive(false);
        var viewItem = UnityHelper.GetObject(bgObj, "Pnl");
        this.mAttributeGameView = ScriptManager.AddScript(viewItem, "AttributeGameView");
        // The route view sits under the background's Pnl child, so it moves with the background.
        this.mAttributeGameView.onTrigger = this.OnAttributeView;
        base.Start();
    }
    /// <summary>
    /// Unregisters the observers added in Start and drops the model reference. The null check lets
    /// this run even if Start never set the model.
    /// </summary>
    protected override void OnDestroy()
    {
        if (this.mModel != null)
        {
            this.mModel.RemoveObserver(AttributeGameEventType.OPEN_ATTRIBUTE_VIEW_RESULE, this.OnOpenAttributeViewResule);
            this.mModel.RemoveObserver(AttributeGameEventType.OPEN_BATTLE_VIEW_RESULT, this.OnOpenBattleViewResult);
            this.mModel.RemoveObserver(AttributeGameEventType.OPEN_ATTRIBUTE_NATURE_RESULT, this.OnOpenAttributeNatureResult);
            this.mModel.RemoveObserver(AttributeGameEventType.ADD_ATTRIBUTE_RESULT, this.OnAddAttributeResult);
            this.mModel = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Shop opens the box panel and explain shows the rules popup. Reset chooses a prompt from the
    /// free and paid reset counts and the player's XmlVip row.
    /// </summary>
    private void OnAttributeView(string type,object data)
    {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_SHOP)
        {
            this.mAttributeGameBoxCanvas.gameObject.SetActive(true);
        }
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_EXPLAIN)
        {
            ExplainPopup.Show("1.本玩法是映象玩法，你的對手都是和你實力差不多的玩家。\n2.每個關卡可獲得的積分是不同的，積分越高的關卡難度相對應的也越難。\n3.點選兌換按鈕可以使用積分兌換寶箱，需要積分點數越高的寶箱，其寶箱的獎勵也越豐富。\n4.本玩法的戰鬥是有特殊事件的，所以玩家在祭壇選擇屬性附加的時候要做好考慮。\n5.每日都有一次免費重置的機會，點選重置後所有祭壇附加的buff以及關卡記入都會清空。");
        }
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_RESET)
        {
            AttributeGameViewVO info = (AttributeGameViewVO)data;
            int vipLevel = GlobalModel.GetUser().vip_lv;
            XmlVip vip = XmlModel.Get<XmlVip>(vipLevel);
            if (vip != null)
            {
                // xunbao_cost is a list of entries separated by '|'. Each entry is split on ',',
                // and the price is at index 1.
                string[] cost = vip.xunbao_cost.Split('|');
                if (info.info.num_cost > 0)
                {
                    // The index counts paid resets already used. With xunbao_limit 3 and num_cost
                    // 3 the first entry is read; with num_cost 1 the third, so each paid reset
                    // shows the next price.
                    string[] data2 = cost[vip.xunbao_limit - info.info.num_cost].Split(',');
                    if (info.info.num_free == 0 && info.info.num_cost > 0)
                    {
                        Alert.Show("是否花費" + data2[1] + "元寶重置", string.Empty, StyleType.Yes_and_No, null, this.OnClickReset);
                    }
                }
            }
            // Counts the VIP rows whose xunbao_limit is 0. The hint below uses that count as the
            // VIP level, so three such rows make it name VIP3.
            List<XmlVip> list = XmlModel.GetAll<XmlVip>();
            int num = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].xunbao_limit == 0)
                {
                    num++;
                }
            }
            // The paid prompt above needs num_free to be 0, so this free prompt and the paid one
            // never both appear.
            if (info.info.num_free > 0)
            {
                Alert.Show("重置將立即結束本次挑戰，你決定要重置嗎？", string.Empty, StyleType.Yes_and_No, null, this.OnClickReset);
            }
            // Once no resets are left, a VIP row with no paid resets gets the VIP hint; any other
            // row gets the used-up message.
            if (info.info.num_free == 0 && info.info.num_cost == 0 && vip.xunbao_limit == 0)
            {
                LabelAlert.Show("達到VIP" + num + "或以上時，每日可獲得額外的重置機會", null);
            }
            if (info.info.num_free == 0 && info.info.num_cost == 0 && vip.xunbao_limit > 0)
            {
                LabelAlert.Show("重置次數已用完", null);
            }
        }
    }

    /// <summary>
    /// Alert callback for both reset prompts. Only a detail of 1 sends the reset; any other value
    /// does nothing.
    /// </summary>
    private void OnClickReset(uint detail)
    {
        if (detail == 1u)
        {
            this.mModel.DoResetAttributeRequest();
        }
    }

    /// <summary>
    /// Sends the reward row's exchang_num as the score field. The model then shows the reward and
    /// refreshes the view.
    /// </summary>
    private void OnAttributeGameBoxCanvas(string type, object data)
    {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_BOX)
        {
            ASObject request = new ASObject();
            XmlAttributeGameReward info = (XmlAttributeGameReward)data;
            request["score"] = info.exchang_num;
            this.mModel.DoGetScoreAwardRequest(request);
        }
    }

    /// <summary>
    /// Shows the nature panel and passes it the whole AttributeListVO, which the panel turns into
    /// its list.
    /// </summary>
    private void OnOpenAttributeNatureResult(object data)
    {
        this.mAttributeGameNatureCanvas.gameObject.SetActive(true);
        this.mAttributeGameNatureCanvas.Data = data;
    }

    /// <summary>
    /// A nature is sent for adding only when its finish is 0; clicking a finished one just records
    /// its id. Closing sets mNatureFlag and requests a fresh view.
    /// </summary>
    private void OnAttributeGameNatureCanvas(string type, object data)
    {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE)
        {
            AttributeNatureInfoVO info = (AttributeNatureInfoVO)data;
            this.mNatureId = info.id;
            if (info.finish == 0)
            {
                this.OnAddNature();
            }
        }
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE_CLOSE)
        {
            this.mNatureFlag = 1;
            this.mModel.DoOpenAttributeViewRequest();
        }
    }

    /// <summary>
    /// Builds the request from the stored route and the last clicked nature, so both ids must
    /// already be set.
    /// </summary>
    private void OnAddNature()
    {
        ASObject request = new ASObject();
        request["route_id"] = this.mRouteId;
        request["attribute_id"] = this.mNatureId;
        this.mModel.DoAddAttributeRequest(request);
    }

    private void OnClickBuyNature(uint detail)
    {
        if (detail == 1u)
        {
            this.OnAddNature();
        }
    }

    /// <summary>
    /// After a successful add, reloads the nature list for the same route so the chosen nature
    /// appears finished.
    /// </summary>
    private void OnAddAttributeResult(object data)
    {
        ASObject request = new ASObject();
        request["route_id"] = this.mRouteId;
        this.mModel.DoOpenAttributeNatureRequest(request);
    }

    private void OnOpenBattleViewResult(object data)
    {
        AttributeGameBattleViewVO info = (AttributeGameBattleViewVO)data;
        this.mAttributeGameUserInfo.gameObject.SetActive(true);
        this.mAttributeGameUserInfo.Data = info.info;
    }

    /// <summary>
    /// The fight request uses the stored mRouteId, not the data the panel sends.
    /// </summary>
    private void OnAttributeGameUserInfo(string type, object data)
    {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_FIGHT)
        {
            ASObject request = new ASObject();
            request["route_id"] = this.mRouteId;
            this.mModel.DoBattleActionRequest(request);
        }
    }

    /// <summary>
    /// Tags the result with mNatureFlag before the canvas sees it. The same object also goes to the
    /// route view and the box panel.
    /// </summary>
    private void OnOpenAttributeViewResule(object data)
    {
        AttributeGameViewVO info = (AttributeGameViewVO)data;
        info.natureFlag = this.mNatureFlag;
        this.mAttributeGameCanvas.Data = info;
        this.mAttributeGameView.Data = data;
        this.mAttributeGameBoxCanvas.Data = data;
        this.mAttributeGameUserInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// A route with flag &gt; 0 is stored and opened by level_style: 1 opens the battle view, 2
    /// claims the treasure, 3 opens the nature list. Other styles send nothing. A treasure route
    /// that is not open instead previews its possible rewards.
    /// </summary>
    private void OnAttributeGameCanvas(string type, object data)
    {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_ITEM)
        {
            AttributeRouteVO info = (AttributeRouteVO)data;
            XmlAttributegameRoute route = XmlModel.Get<XmlAttributegameRoute>(info.id);
            if (info.flag > 0)
            {
                ASObject request = new ASObject();
                request["route_id"] = info.id;
                this.mRouteId = info.id;
                if (route.level_style == 1)
                {
                    this.mModel.DoOpenBattleViewRequest(request);
                }
                if (route.level_style == 2)
                {
                    this.mModel.DoGetTreasureAwardRequest(request);
                }
                if (route.level_style == 3)
                {
                    this.mModel.DoOpenAttributeNatureRequest(request);
                }
            }
            else
            {
                if (route.level_style == 2)
                {
                    XmlAttributeGameTreasure info2 = XmlModel.Get<XmlAttributeGameTreasure>(route.level_style_01);
                    List<ResourceValue> list = new List<ResourceValue>();
                    // reward is a list of 'bid,id' pairs separated by '|'. For example,
                    // '7,1001|3,50' gives bid 7 id 1001 and bid 3 id 50. Each entry needs two
                    // integers or parsing throws.
                    string[] array = info2.reward.Split('|');
                    for (int i = 0; i < array.Length; i++)
                    {
                        string[] array2 = array[i].Split(',');
                        ResourceValue item = new ResourceValue();
                        item.bid = int.Parse(array2[0]);
                        item.id = int.Parse(array2[1]);
                        list.Add(item);
                    }
                    RewardPopup.Show(list, null, "[ffd800]通過前面關卡有機率獲得獎勵", 95, 0, "確 定");
                }
            }
        }
    }
}
