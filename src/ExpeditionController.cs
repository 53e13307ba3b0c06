/*
 * Expedition screen: builds twelve floor nodes across three scroll sections, shows the reset count
 * and buttons, and drives fights, chest claims, revives and resets through the expedition model.
 * Start wires the buttons and observers, then calls DoInitialize. Each InitSucceed notice fills
 * the nodes from the model's ExpeditionValue and recomputes the reset state. Tapping a node body
 * opens a user-info panel, created on first use. Its trigger either fights at once or offers a
 * paid revive, whose BuyTimesSucceed notice then starts the fight on the floor kept in
 * mBackupFloor.
 */
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using System;

public class ExpeditionController : Controller
{
    private List<UIScriptBehaviour> mNodes;
    private UIScrollView mScrollView;

    private UILabel mResetLabel;
    private UIButton mResetButton;

    private UILabel mCostLabel;
    private UIButton mCostResetButton;

    private GameObject mHeart;
    private GameObject mDescription;

    private UIScriptBehaviour mUserinfo;
    /// <summary>
    /// False once the VIP reset allowance is used up; OnClickReset then shows a VIP hint instead of
    /// a confirmation.
    /// </summary>
    private bool mCanBuy;

    /// <summary>
    /// Floor picked before a paid revive, kept until BuyTimesSucceed arrives so the fight starts on
    /// that floor.
    /// </summary>
    private int mBackupFloor;

    private IExpeditionMoel mModel;

    protected override void Start()
    {
        CreateSubInfo();
        UIPanel panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        // The clip height follows the screen height: with RealHeight 960, w becomes 800 and y
        // becomes 800 / 2 − 30 = 370.
        Vector4 clip = panel.baseClipRegion;
        clip.w = Config.RealHeight - 160;
        clip.y = clip.w / 2f - 30;
        panel.baseClipRegion = clip;
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        mResetLabel = UnityHelper.GetLabel(transform, "Bottom/ResetTimes");
        mResetButton = UnityHelper.GetButton(transform, "Bottom/Reset");
        mCostLabel = UnityHelper.GetLabel(transform, "Bottom/CostReset/Cost");
        mCostResetButton = UnityHelper.GetButton(transform, "Bottom/CostReset");
        mHeart = UnityHelper.GetObject(transform, "Top/Heart");
        mDescription = UnityHelper.GetObject(transform, "Description");
        UIButton mDescButton = UnityHelper.GetButton(transform, "Top/Desc");
        UIButton mCloseDesc = UnityHelper.GetButton(mDescription, "Close");

        EventDelegate.Add(mResetButton.onClick, OnClickReset);
        EventDelegate.Add(mCostResetButton.onClick, OnClickReset);
        EventDelegate.Add(mDescButton.onClick, OnClickDesc);
        EventDelegate.Add(mCloseDesc.onClick, OnClickCloseDesc);

        mModel = ModelManager.GetModel("ExpeditionModel") as IExpeditionMoel;
        mModel.AddObserver("InitSucceed", OnInitSucceed);
        mModel.AddObserver("FightSucceed", OnFightSucceed);
        mModel.AddObserver("GetRewardSucceed", OnGetRewardSucceed);
        mModel.AddObserver("BuyTimesSucceed", OnBuyTimesSucceed);
        mModel.AddObserver("ResetFightSucceed", OnResetSucceed);

        // The observers are added before the first request is sent.
        mModel.DoInitialize();
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("InitSucceed", OnInitSucceed);
            mModel.RemoveObserver("FightSucceed", OnFightSucceed);
            mModel.RemoveObserver("GetRewardSucceed", OnGetRewardSucceed);
            mModel.RemoveObserver("BuyTimesSucceed", OnBuyTimesSucceed);
            mModel.RemoveObserver("ResetFightSucceed", OnResetSucceed);
            mModel = null;
        }
    }

    private void CreateSubInfo()
    {
        GameObject prefab = LoadAtModule("SubUserInfoBattle", "Controls");
        GameObject child = NGUITools.AddChild(gameObject, prefab);
        child.transform.localPosition = new Vector3(0, -70, 0);
    }

    private void CreateNode()
    {
        // The same four y offsets are used in each of the three ExpeditionPart sections. This
        // gives 12 nodes in the order part 0 j 0..3, then part 1, then part 2, and floorinfo index
        // i maps to that order.
        Vector3[] positions = new Vector3[]{
			new Vector3(0,208,0),new Vector3(0,442,0),
			new Vector3(0,642,0),new Vector3(0,892,0),
		};
        GameObject prefab = Load("ExpeditionNode");
        mNodes = new List<UIScriptBehaviour>();
        for (int i = 0; i < 3; i++)
        {
            string path = "ScrollView/ExpeditionPart" + i;
            GameObject part = UnityHelper.GetObject(transform, path);
            for (int j = 0; j < 4; j++)
            {
                GameObject child = NGUITools.AddChild(part, prefab);
                child.transform.localPosition = positions[j];
                UIScriptBehaviour node = ScriptManager.AddScript(child, "UIExpeditionNode");
                node.onTrigger = OnNodeTrigger;
                mNodes.Add(node);
            }
        }
    }

    private void CreateUserinfo()
    {
        GameObject prefab = Load("ExpeditionUserinfo");
        GameObject child = NGUITools.AddChild(gameObject, prefab);
        mUserinfo = ScriptManager.AddScript(child, "UIExpeditionUserinfo");
        mUserinfo.onTrigger = OnUserTrigger;
    }

    /// <summary>
    /// Also called directly after a reward claim. Nodes are built on the first call, and floorinfo
    /// entries beyond mNodes.Count are skipped.
    /// </summary>
    private void OnInitSucceed(object data)
    {
        if (mNodes == null)
        {
            CreateNode();
        }
        ExpeditionValue value = mModel.Data;
        for (int i = 0; i < value.floorinfo.Length; i++)
        {
            if (i < mNodes.Count)
            {
                mNodes[i].Data = value.floorinfo[i];
            }
        }

        mCanBuy = true;
        // The buttons only change when no resets remain (dreset 0). Otherwise they keep their
        // previous state and mCanBuy stays true.
        if (value.dreset == 0)
        {
            UserValue user = GlobalModel.GetUser();
            XmlVip vip = XmlModel.Get<XmlVip>(user.vip_lv);
            if (value.rnum < vip.conquer_reload_limit)
            {
                mResetButton.gameObject.SetActive(false);
                mCostResetButton.gameObject.SetActive(true);
                // Costs are '|'-separated and indexed by rnum, and the price is the second comma
                // field: "1,50|1,100" with rnum 1 shows 100.
                string[] cost = vip.conquer_reload_cost.Split('|');
                mCostLabel.text = cost[value.rnum].Split(',')[1];
            }
            else
            {
                mCanBuy = false;
                mCostResetButton.gameObject.SetActive(false);
                mResetButton.gameObject.SetActive(true);
                // Once the paid allowance is used up, the free reset button is shown, but enabled
                // only below VIP level 14.
                mResetButton.isEnabled = user.vip_lv < 14;
            }
        }

        mResetLabel.text = "剩餘重置次數：" + value.dreset;
        mHeart.SetActive(value.is_break == 1);
        // ext_icon slot 26 is set to 0 only when is_break is 0 and no resets remain; otherwise it
        // is set to 1.
        if(value.is_break == 0&&value.dreset==0)
        {
            GlobalModel.GetUser().ext_icon[26] = 0;
        }else
        {
            GlobalModel.GetUser().ext_icon[26] = 1;
        }
    }

    private void OnFightSucceed(object data)
    {
        mUserinfo.Call("Close");
    }

    private void OnGetRewardSucceed(object data)
    {
        // The model set the claimed chest's box to 2 before notifying, so redrawing from its data
        // refreshes that node.
        OnInitSucceed(null);
        RewardPopup.Show(data as List<ResourceValue>, null, string.Empty, 95, 0, "確 定");
    }

    private void OnBuyTimesSucceed(object data)
    {
        // Second half of the revive flow started in OnUserTrigger.
        mModel.DoFight(mBackupFloor);
    }

    private void OnResetSucceed(object data)
    {
        // ResetCallback has already requested a new init; here only the scroll position goes back
        // to the start.
        mScrollView.ResetPosition();
    }

    private void OnClickReset()
    {
        // Both reset buttons lead here. Without allowance the VIP hint is shown. Otherwise an
        // active free button selects the plain prompt, and the other prompt quotes the cost label.
        // In both prompts, detail 1u is treated as confirm and sends DoResetFight.
        if (!mCanBuy)
        {
            Alert.Show("提升VIP等級可獲得更多重置次數", string.Empty, 1u, null, null);
            return;
        }
        if (mResetButton.gameObject.activeSelf)
        {
            Alert.Show("要重置本次挑戰嗎?", string.Empty, 3u, null, delegate(uint detail)
            {
                if (detail == 1u)
                {
                    mModel.DoResetFight();
                }
            });
        }
        else
        {
            Alert.Show("是否花費" + mCostLabel.text + "元寶重置？", string.Empty, 3u, null, delegate(uint detail)
            {
                if (detail == 1u)
                {
                    mModel.DoResetFight();
                }
            });
        }
    }

    private void OnClickDesc()
    {
        mDescription.SetActive(true);
    }

    private void OnClickCloseDesc()
    {
        mDescription.SetActive(false);
    }

    private void OnNodeTrigger(string type, object data)
    {
        // ClickBody creates the user-info panel on first use and passes it the node data.
        // ClickChest requests the reward only for box 1, shows an alert for box 0, and ignores
        // other values such as 2 after a claim.
        if (type == "ClickBody")
        {
            if (mUserinfo == null)
            {
                CreateUserinfo();
            }
            mUserinfo.Data = data;
        }
        else if (type == "ClickChest")
        {
            ExpeditionNodeValue value = data as ExpeditionNodeValue;
            if (value.box == 0)
            {
                LabelAlert.Show("請先征服本片區域的守關英雄。", null);
            }
            else if (value.box == 1)
            {
                mModel.DoGetReward(value.floor_id);
            }
        }
    }

    private void OnUserTrigger(string type, object data)
    {
        ExpeditionValue value = mModel.Data;
        ExpeditionNodeValue node = data as ExpeditionNodeValue;
        // When is_break is 1 the fight starts directly. Otherwise a revive is offered while bnum
        // is below conquer_fight_limit, priced from conquer_fight_cost at index bnum. A missing
        // vip row does nothing.
        if (value.is_break == 1)
        {
            mModel.DoFight(node.floor_id);
        }
        else
        {
            UserValue user = GlobalModel.GetUser();
            XmlVip vip = XmlModel.Get<XmlVip>(user.vip_lv);
            if (vip != null)
            {
                if (value.bnum < vip.conquer_fight_limit)
                {
                    string[] cost = vip.conquer_fight_cost.Split('|');
                    int num = int.Parse(cost[value.bnum].Split(',')[1]);
                    Alert.Show("是否花費" + num + "元寶復活，繼續挑戰？", string.Empty, 3u, null, delegate(uint detail)
                    {
                        if (detail == 1u)
                        {
                            mBackupFloor = node.floor_id;
                            mModel.DoBuyTimes();
                        }
                    });
                }
                else
                {
                    LabelAlert.Show("今天的挑戰次數已用完。", null);
                }
            }
        }
    }
}
