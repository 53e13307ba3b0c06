/*
 * Runs the hell battle screen. Start lays out the view, wires the buttons and subscribes to the
 * model's named notifications, then asks the model for the battle state. Each reply lands in a
 * handler that either stores data or shows one sub-panel. CommitData redraws from mData, a
 * HellBattleVO, and picks which panel is visible. Most buttons send model requests instead of
 * changing the view, so the screen changes when the matching notification comes back. The mystery
 * shop popup, the pending record item and the store badge persist across calls until a purchase
 * succeeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HellBattleController : UIScriptBehaviour
{
    /// <summary>
    /// Shared model that sends every request from this screen and raises the notifications handled
    /// below; set to null in OnDestroy after unsubscribing.
    /// </summary>
    private HellBattleModel mHellBattleModel;
    private Transform mHellBattleNormal;

    private HellBattleExplain mHellBattleExplain;

    private HellBattleRankController mHellBattleRank;

    private HellBattleBuffController mHellBattleBuff;

    private HellBattleWinBuffController mHellBattleWinBuff;

    private HellBattleCopyController mHellBattleCopy;

    private HellBattleStartController mHellBattleStart;

    private HellBattleRewardController mHellBattleReward;

    private HellBattleBuyController mHellBattleBuy;

    private UIScriptBehaviour mHellBattleAuto;

    private UIScriptBehaviour mHellBattleAutoReward;

    private UIButton mBtnExplain;

    private UIButton mBtnRank;

    private UIButton mBtnStart;

    private UIButton mBtnHellStore;

    private UIButton mBtnMysteryShop;

    private UILabel mLblPlayTimes;

    private UILabel mLblDesc;

    private UILabel mLblLeftTime;

    private GameObject hellBattleMysteryGO;
    /// <summary>
    /// Gift item waiting to be bought through the mystery shop; OnClickMysteryShop does nothing
    /// while it is null.
    /// </summary>
    private HellRecordItemVO recordItemVO;

    protected override void Start()
    {
        // The hell store callback added here is removed again in OnDestroy, so the two calls stay
        // paired.
        mHellBattleModel = ModelManager.GetModel<HellBattleModel>();
        mHellBattleModel.AddHellStoreCallback();
        mHellBattleModel.DoGetHellBattleRequest();
        // Each notification name maps to one handler; OnDestroy removes the same name and method
        // pairs, so any new subscription needs a matching removal there.
        mHellBattleModel.AddObserver("GetHellBattleResult", new NotificationObserver(OnGetHellBattleResult));
        mHellBattleModel.AddObserver("GetHellOrderResult", new NotificationObserver(OnGetHellOrderResult));
        mHellBattleModel.AddObserver("InitBreakHellResult", new NotificationObserver(OnInitBreakHellResult));
        mHellBattleModel.AddObserver("GoToPlay", new NotificationObserver(OnGoToPlay));
        mHellBattleModel.AddObserver("StartBreakHellResult", new NotificationObserver(OnStartBreakHellResult));
        mHellBattleModel.AddObserver("InitBreakHellFalseResult", new NotificationObserver(OnInitBreakHellFalseResult));
        mHellBattleModel.AddObserver("PreBuyHellResult", new NotificationObserver(OnPreBuyHellResult));
        mHellBattleModel.AddObserver("OPEN_HELL_STORE_SUCCEED", new NotificationObserver(OnOpenHellStoreSucceed));
        mHellBattleModel.AddObserver("PassThreeResult", new NotificationObserver(OnPassThreeResult));
        mHellBattleModel.AddObserver("BuyUnderHellSuccess", new NotificationObserver(OnBuyUnderHellSuccess));
        mHellBattleModel.AddObserver("HELL_GET_QUICK_VIEW_SUCCESS", new NotificationObserver(OnGetQuickViewSuccess));

        UITexture tex = UnityHelper.Get<UITexture>(transform, "Background");
        // The background is never shorter than 960; a RealHeight of 1136 gives 1136, while 800
        // still gives 960.
        tex.height = Math.Max(((int)Config.RealHeight), 960);
        // Moves the background down by half the screen height so it is centred on the screen; the
        // panels below use the same offset.
        tex.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f, 0);
        mHellBattleExplain = UnityHelper.Get<HellBattleExplain>(transform, "Explain");
        mHellBattleExplain.gameObject.SetActive(false);

        mHellBattleRank = UnityHelper.Get<HellBattleRankController>(transform, "HellBattleRankPanle");
        mHellBattleRank.gameObject.SetActive(false);

        Transform border = UnityHelper.Get<Transform>(transform, "HellBattleNormal/Border");
        border.localPosition = new Vector3(0, -100, 0);
        mBtnExplain = UnityHelper.GetButton(border, "BtnExplain");
        EventDelegate.Add(mBtnExplain.onClick, OnClickExplain);
        mBtnRank = UnityHelper.GetButton(border, "BtnRank");
        EventDelegate.Add(mBtnRank.onClick, OnClickRank);

        Transform bottom = UnityHelper.Get<Transform>(transform, "HellBattleNormal/Bottom");
        // Anchors the bottom block 140 units above the screen's lower edge, based on RealHeight.
        bottom.localPosition = new Vector3(-300, -Config.RealHeight + 120 + 20);
        mLblPlayTimes = UnityHelper.GetLabel(bottom, "LabelPlayTime");
        mLblPlayTimes.text = string.Empty;
        mLblDesc = UnityHelper.GetLabel(bottom, "LabelDesc");
        mLblDesc.text = string.Empty;
        mLblLeftTime = UnityHelper.GetLabel(bottom, "LabelLeftTime");
        mLblLeftTime.text = string.Empty;

        mBtnStart = UnityHelper.GetButton(transform, "HellBattleNormal/BtnStart");
        mBtnStart.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
        EventDelegate.Add(mBtnStart.onClick, OnClickStart);

        mHellBattleNormal = UnityHelper.Get<Transform>(transform, "HellBattleNormal");
        // The normal view starts hidden; CommitData shows it only after battle data arrives and
        // is_break is 0.
        mHellBattleNormal.gameObject.SetActive(false);

        mHellBattleBuff = UnityHelper.Get<HellBattleBuffController>(transform, "HellBattleBuffPanel");
        mHellBattleBuff.gameObject.SetActive(false);

        mHellBattleWinBuff = UnityHelper.Get<HellBattleWinBuffController>(transform, "HellBattleWinBuff");
        mHellBattleWinBuff.gameObject.SetActive(false);

        mHellBattleCopy = UnityHelper.Get<HellBattleCopyController>(transform, "HellBattleCopyPanel");
        mHellBattleCopy.gameObject.SetActive(false);

        mHellBattleStart = UnityHelper.Get<HellBattleStartController>(transform, "HellBattleStart");
        mHellBattleStart.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
        mHellBattleStart.gameObject.SetActive(false);

        mHellBattleReward = UnityHelper.Get<HellBattleRewardController>(transform, "HellBattleReward");
        mHellBattleReward.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
        mHellBattleReward.gameObject.SetActive(false);

        mHellBattleBuy = UnityHelper.Get<HellBattleBuyController>(transform, "HellBattleBuy");
        mHellBattleBuy.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
        mHellBattleBuy.gameObject.SetActive(false);

        mBtnHellStore = UnityHelper.GetButton(transform, "HellBattleNormal/Border/HellStore");
        EventDelegate.Add(mBtnHellStore.onClick, OnClickHellStore);

        mBtnMysteryShop = UnityHelper.GetButton(transform, "HellBattleNormal/Bottom/BtnMysteryShop");
        EventDelegate.Add(mBtnMysteryShop.onClick, OnClickMysteryShop);

        GameObject autoGo = UnityHelper.GetObject(transform, "HellBattleAuto");
        // The auto controller is attached by class name at runtime, so it is typed only as
        // UIScriptBehaviour; its trigger re-requests the battle state.
        mHellBattleAuto = ScriptManager.AddScript(autoGo, "HellBattleAutoController");
        mHellBattleAuto.onTrigger = OnHellBattleAutoTrigger;

        GameObject autoRewardGo = UnityHelper.GetObject(transform, "HellBattleAuto/Canvas/HellBattleAutoReward");
        mHellBattleAutoReward = ScriptManager.AddScript(autoRewardGo, "HellBattleAutoRewardController");

        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Level, 6, 12093, 0L);

        base.Start();
    }

    private void OnDestroy()
    {
        // Guards against Start never having run, in which case there is nothing to unsubscribe.
        if (mHellBattleModel != null)
        {
            mHellBattleModel.RemoveObserver("GetHellBattleResult", new NotificationObserver(OnGetHellBattleResult));
            mHellBattleModel.RemoveObserver("GetHellOrderResult", new NotificationObserver(OnGetHellOrderResult));
            mHellBattleModel.RemoveObserver("InitBreakHellResult", new NotificationObserver(OnInitBreakHellResult));
            mHellBattleModel.RemoveObserver("GoToPlay", new NotificationObserver(OnGoToPlay));
            mHellBattleModel.RemoveObserver("StartBreakHellResult", new NotificationObserver(OnStartBreakHellResult));
            mHellBattleModel.RemoveObserver("InitBreakHellFalseResult", new NotificationObserver(OnInitBreakHellFalseResult));
            mHellBattleModel.RemoveObserver("PreBuyHellResult", new NotificationObserver(OnPreBuyHellResult));
            mHellBattleModel.RemoveObserver("OPEN_HELL_STORE_SUCCEED", new NotificationObserver(OnOpenHellStoreSucceed));
            mHellBattleModel.RemoveObserver("PassThreeResult", new NotificationObserver(OnPassThreeResult));
            mHellBattleModel.RemoveObserver("BuyUnderHellSuccess", new NotificationObserver(OnBuyUnderHellSuccess));
            mHellBattleModel.RemoveObserver("HELL_GET_QUICK_VIEW_SUCCESS", new NotificationObserver(OnGetQuickViewSuccess));
            mHellBattleModel.RemoveHellStoreCallback();
            mHellBattleModel = null;
        }
    }

    /// <summary>
    /// The auto panel and its reward panel both receive the same notification payload.
    /// </summary>
    private void OnPassThreeResult(object data)
    {
        mHellBattleAuto.gameObject.SetActive(true);
        mHellBattleAuto.Data = data;
        mHellBattleAutoReward.Data = data;
    }

    private void OnHellBattleAutoTrigger(string type, object data)
    {
        // Ignores type and data and reloads the whole battle state, which comes back through
        // OnGetHellBattleResult.
        mHellBattleModel.DoGetHellBattleRequest();
    }

    private void OnOpenHellStoreSucceed(object data)
    {
        // The payload must be a boolean; any other value makes the cast throw.
        bool b = (bool)data;
        if (mBtnHellStore == null)
        {
            return;
        }
        XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("HellBattle");
        // The badge is found by its child name, so the name assigned when it is created must stay
        // "NumberFlag" or a duplicate is added on every notification.
        Transform redImg = mBtnHellStore.transform.Find("NumberFlag");
        // The badge appears only when the flag is true and the player meets the HellBattle open
        // level; in every other case any existing badge is destroyed.
        if (b && GlobalModel.GetUser().level >= xmlOpen.open_point)
        {
            if (redImg == null)
            {
                GameObject orgGo = AssetManager.LoadAtModule("NumberFlag", "City");
                GameObject numberFlagGo = Instantiate(orgGo) as GameObject;
                numberFlagGo.name = "NumberFlag";
                numberFlagGo.transform.parent = mBtnHellStore.transform;
                numberFlagGo.transform.localScale = Vector3.one;
                numberFlagGo.transform.localPosition = new Vector3(36, 33);
                UISprite sprite = mBtnHellStore.GetComponent<UISprite>();
                UISprite redSprite = numberFlagGo.GetComponent<UISprite>();
                if (sprite != null)
                {
                    // Draws the badge two depth steps above the button sprite so it stays on top;
                    // without a button sprite it keeps the prefab's depth.
                    redSprite.depth = sprite.depth + 2;
                }
            }
        }
        else
        {
            if (redImg != null)
            {
                Destroy(redImg.gameObject);
            }
        }
    }

    private void OnPreBuyHellResult(object data)
    {
        mHellBattleBuy.gameObject.SetActive(true);
        mHellBattleBuy.Data = data;
        // Sets Data and then calls InvalidNow on the buy panel, the same pair
        // OnGetHellBattleResult uses on this controller.
        mHellBattleBuy.InvalidNow();
    }

    private void OnInitBreakHellFalseResult(object data)
    {
        // When starting a run fails, the model is asked for pre-buy data; OnPreBuyHellResult,
        // subscribed to PreBuyHellResult, then opens the buy panel.
        mHellBattleModel.DoPreBuyHellResquest();
    }

    private void OnStartBreakHellResult(object data)
    {
        BattleHellRewardValue battleHellRewardValue = (BattleHellRewardValue)data;
        // A result with no reward opens nothing.
        if (battleHellRewardValue.reward != null)
        {
            mHellBattleReward.gameObject.SetActive(true);
            mHellBattleReward.Data = battleHellRewardValue;
        }
    }

    private void OnGoToPlay(object data)
    {
        mHellBattleNormal.gameObject.SetActive(false);
        mHellBattleBuff.gameObject.SetActive(false);
        mHellBattleWinBuff.gameObject.SetActive(false);
        mHellBattleStart.gameObject.SetActive(false);
        // A null payload falls back to mData, which must already hold a HellBattleVO from
        // OnInitBreakHellResult or OnGetHellBattleResult, or the cast fails.
        data = data != null ? data : mData;
        HellBattleVO vo = (HellBattleVO)data;
        mHellBattleCopy.gameObject.SetActive(true);
        mHellBattleCopy.Data = vo;
    }

    private void OnInitBreakHellResult(object data)
    {
        mHellBattleNormal.gameObject.SetActive(false);
        HellBattleVO hellVo = (HellBattleVO)data;
        // Stores the VO without calling InvalidNow, so CommitData does not run here, but
        // OnGoToPlay can still fall back to it.
        mData = hellVo;
        // last_day_add chooses the panel: 0 is the copy list, 1 is the buff panel with
        // last_property, 2 is the start panel; any other value leaves every panel hidden.
        if (hellVo.last_day_add == 0)
        {
            mHellBattleCopy.gameObject.SetActive(true);
            mHellBattleCopy.Data = hellVo;
        }
        if (hellVo.last_day_add == 1)
        {
            mHellBattleBuff.gameObject.SetActive(true);
            mHellBattleBuff.Data = hellVo.last_property;
        }
        if (hellVo.last_day_add == 2)
        {
            mHellBattleStart.gameObject.SetActive(true);
        }
    }

    private void OnGetHellOrderResult(object data)
    {
        mHellBattleRank.gameObject.SetActive(true);
        mHellBattleRank.Data = data;
    }

    private void OnGetHellBattleResult(object data)
    {
        // Every battle-state reply replaces mData and redraws through CommitData.
        mData = data;
        InvalidNow();
    }

    private void OnClickStart()
    {
      AudioManager.GetInstance().PlaySound("kaigao");
        // The reply comes back as InitBreakHellResult, or as InitBreakHellFalseResult, which leads
        // to the buy flow.
        mHellBattleModel.DoInitBreakHellRequest();
    }

    private void OnClickExplain()
    {
        AudioManager.PlayButtonSound();
        this.mHellBattleExplain.gameObject.SetActive(true);
    }

    private void OnClickRank()
    {
        AudioManager.PlayButtonSound();
        // The rank panel opens in OnGetHellOrderResult once the order list returns.
        mHellBattleModel.DoGetHellOrderRequest();
    }

    protected override void CommitData()
    {
        // Without data nothing is reset, so the panels keep their current state.
        if (mData != null)
        {
            // Every sub-panel is hidden first so that at most one of the branches below is visible
            // afterwards.
            mHellBattleNormal.gameObject.SetActive(false);
            mHellBattleBuff.gameObject.SetActive(false);
            mHellBattleWinBuff.gameObject.SetActive(false);
            mHellBattleStart.gameObject.SetActive(false);
            mHellBattleCopy.gameObject.SetActive(false);
            mHellBattleAuto.gameObject.SetActive(false);
            HellBattleWinBuffOneClickController.Hide();

            HellBattleVO hellBattle = (HellBattleVO)mData;
            // The labels are filled in text with NGUI colour tags, and MakePixelPerfect resizes
            // each one to its new text.
            mLblPlayTimes.text = "挑戰次數：" + hellBattle.reset_num;
            mLblPlayTimes.MakePixelPerfect();
            mLblDesc.text = "[01fd30]闖關：" + hellBattle.floor + "  得星：" + hellBattle.total_star;
            mLblDesc.MakePixelPerfect();
            mLblLeftTime.text = "上次闖關開始時間:\n[01fd30]" + hellBattle.break_start_time + "\n[f80202]闖關排名與初始屬性均以\n昨日闖關開始時間為準";
            mLblLeftTime.MakePixelPerfect();
            // Priority order: pending win buffs, then one-click quick view, then the idle normal
            // view, then the last_day_add panel. For example, is_break 1 with no tmp_property and
            // two quick_view entries opens the one-click popup.
            if (hellBattle.tmp_property != null && hellBattle.tmp_property.Count > 0 && hellBattle.is_break != 0)
            {
                mHellBattleWinBuff.gameObject.SetActive(true);
                mHellBattleWinBuff.Data = mData;
            }
            else if(hellBattle.quick_view.Count > 0 && hellBattle.is_break != 0)
            {
                HellBattleWinBuffOneClickController.Show(hellBattle, transform, null);
            }
            else if (hellBattle.is_break == 0)
            {
                mHellBattleNormal.gameObject.SetActive(true);
            }
            else
            {
                if (hellBattle.last_day_add == 0)
                {
                    mHellBattleCopy.gameObject.SetActive(true);
                    mHellBattleCopy.Data = hellBattle;
                }
                if (hellBattle.last_day_add == 1)
                {
                    mHellBattleBuff.gameObject.SetActive(true);
                    mHellBattleBuff.Data = hellBattle.last_property;
                }
                if (hellBattle.last_day_add == 2)
                {
                    mHellBattleStart.gameObject.SetActive(true);
                }
            }

            // The mystery shop button is shown only for a record item whose gift has a nonzero bid
            // and id; that item is kept for the shop click.
            if (hellBattle.record_item != null && hellBattle.record_item.gift.bid != 0 && hellBattle.record_item.gift.id != 0)
            {
                mBtnMysteryShop.gameObject.SetActive(true);
                recordItemVO = hellBattle.record_item;
            }
            else
            {
                mBtnMysteryShop.gameObject.SetActive(false);
            }
        }
    }

    private void OnClickHellStore()
    {
        XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("HellBattle");
        // Players below the HellBattle open level get a notice with the required level and the
        // store stays closed.
        if (GlobalModel.GetUser().level < xmlOpen.open_point)
        {
           LabelAlert.Show(xmlOpen.open_point + "級開放");
            return;
        }
        ModuleManager.Show("HellStoreNew");
    }

    private void OnClickMysteryShop()
    {
        if (recordItemVO == null)
        {
            return;
        }
        // The popup is created once, parented under this screen and centred like the other panels;
        // later clicks only reactivate it.
        if (hellBattleMysteryGO == null)
        {
            GameObject orgGo = AssetManager.LoadAtModule("HellBattleMysteryGiftPopup", "HellBattle");
            hellBattleMysteryGO = Instantiate(orgGo) as GameObject;
            hellBattleMysteryGO.transform.parent = this.transform;
            hellBattleMysteryGO.transform.localPosition = new Vector3(0, -(Config.RealHeight / 2f), 0);
            hellBattleMysteryGO.transform.localScale = Vector3.one;
        }
        else
        {
            hellBattleMysteryGO.SetActive(true);
        }
        HellBattleMysteryGiftPopup mysteryGiftPop = hellBattleMysteryGO.GetComponent<HellBattleMysteryGiftPopup>();
        // The handler and data are reassigned on every open, so the popup always shows the current
        // recordItemVO.
        mysteryGiftPop.eventHandler = HellBattleMySteryGiftHandler;
        mysteryGiftPop.Data = recordItemVO;
    }

    private void HellBattleMySteryGiftHandler(string type, object data)
    {
        if (type == "DoBuyUnderHell")
        {
            mHellBattleModel.DoBuyUnderHell();
            // Replaces the pending item with the one the popup reports, so the success handler
            // shows that gift.
            recordItemVO = data as HellRecordItemVO;
        }
    }

    private void OnBuyUnderHellSuccess(object data)
    {
        // close mystery gift
        if (hellBattleMysteryGO != null)
        {
            HellBattleMysteryGiftPopup mysteryGiftPop = hellBattleMysteryGO.GetComponent<HellBattleMysteryGiftPopup>();
            mysteryGiftPop.OnClickClose();
            // Drops the reference after closing, so the next shop click instantiates a new popup.
            hellBattleMysteryGO = null;
        }
        // show resource
        List<ResourceValue> list = new List<ResourceValue>();
        // Needs recordItemVO to still be set from the purchase request; it is cleared right after,
        // so later shop clicks return early.
        list.Add(recordItemVO.gift);
        RewardPopup.Show(list, null, string.Empty, 95, 0, "確 定");
        recordItemVO = null;
        // hide buy icon
        if (mBtnMysteryShop != null)
        {
            mBtnMysteryShop.gameObject.SetActive(false);
        }
    }

    private void OnGetQuickViewSuccess(object data)
    {
        // The one-click popup reports back through OneClickRewardHandler.
        HellBattleRewardOneClickController.Show(data, transform, OneClickRewardHandler);
    }

    private void OneClickRewardHandler(object data)
    {
        // Only the "OnClose" message matters; it reloads the battle state so CommitData redraws
        // after the one-click run.
        if ((string)data == "OnClose")
        {
            // refresh data
            mHellBattleModel.DoGetHellBattleRequest();
        }
    }
}
