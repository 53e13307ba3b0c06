/*
 * Handles the attribute game's server traffic on module 41. Each Do method pushes one command: 1
 * view, 2 battle view, 3 battle, 4 treasure, 5 nature list, 6 add nature, 7 score reward, 8 reset.
 * The callback registered for that command in the constructor checks the ActionResult. On success,
 * view, battle view and nature list results go to observers; treasure, score reward, add nature
 * and reset results request a fresh view, and so does a won battle. Fights also watch the
 * BattleModel's start, error and finish events.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class AttributeGameModel : Model, IModel, IAttributeGameModel
{
    private SocketManager mSocket;

    private BattleModel mBattleModel;
    
    /// <summary>
    /// The last battle result, kept so OnAttackFinish can show its reward_info when the battle
    /// model reports the finish.
    /// </summary>
    private AttributeGameBattleVO mRewardList;

    public AttributeGameModel()
    {
        this.mSocket = SocketManager.GetInstance();
        this.mSocket.RegisterCallback(41, 1, new SocketCallback(this.OpenAttributeViewCallback), true);
        this.mSocket.RegisterCallback(41, 2, new SocketCallback(this.OpenBattleViewCallback), true);
        this.mSocket.RegisterCallback(41, 3, new SocketCallback(this.BattleActionCallback), true);
        this.mSocket.RegisterCallback(41, 4, new SocketCallback(this.GetTreasureAwardCallback), true);
        this.mSocket.RegisterCallback(41, 5, new SocketCallback(this.OpenAttributeNatureCallback), true);
        this.mSocket.RegisterCallback(41, 6, new SocketCallback(this.AddAttributeCallback), true);
        this.mSocket.RegisterCallback(41, 7, new SocketCallback(this.GetScoreAwardCallback), true);
        this.mSocket.RegisterCallback(41, 8, new SocketCallback(this.ResetAttributeCallback), true);
        this.mBattleModel = ModelManager.GetModel<BattleModel>();
    }

    private void OpenAttributeViewCallback(ASObject response, ASObject request)
    {
        {
            ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
            if (ActionResult.Check(result, true))
            {
                AttributeGameViewVO viewInfo = ObjectHelper.Get<AttributeGameViewVO>(response);
                this.NotifyAnObserver(AttributeGameEventType.OPEN_ATTRIBUTE_VIEW_RESULE, viewInfo);
            }
        }
    }

    public void DoOpenAttributeViewRequest()
    {
        this.mSocket.PushMessage(41, 1, null);
    }

    private void OpenBattleViewCallback(ASObject response, ASObject request)
    {
        {
            ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
            if (ActionResult.Check(result, false, true))
            {
                AttributeGameBattleViewVO viewInfo = ObjectHelper.Get<AttributeGameBattleViewVO>(response);
                this.NotifyAnObserver(AttributeGameEventType.OPEN_BATTLE_VIEW_RESULT, viewInfo);
            }
        }
    }

    public void DoOpenBattleViewRequest(ASObject obj)
    {
        this.mSocket.PushMessage(41, 2, obj);
    }

    private void BattleActionCallback(ASObject response, ASObject request)
    {
        {
            ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
            if (ActionResult.Check(result, false, true))
            {
                // Battle data comes from the info field. Its battle_key starts the report, and the
                // result is stored for OnAttackFinish.
                AttributeGameBattleVO battleInfo = ObjectHelper.Get<AttributeGameBattleVO>(response["info"]);
                this.mBattleModel.StartReportBattle(battleInfo.battle_key);
                this.mRewardList = battleInfo;
                if (battleInfo.win_flag == 1)
                {
                    this.DoOpenAttributeViewRequest();
                }
            }
        }
    }

    /// <summary>
    /// Observers are added before the request is pushed. Start removes start and error, finish
    /// removes itself, and error removes all three, so a normal fight leaves none behind.
    /// </summary>
    public void DoBattleActionRequest(ASObject obj)
    {
        this.mBattleModel.AddObserver("BattleStart", OnAttackBoss);
        this.mBattleModel.AddObserver("BattleError", OnAttackError);
        this.mBattleModel.AddObserver("BattleFinish", OnAttackFinish);
        this.mSocket.PushMessage(41, 3, obj);
    }

    private void OnAttackFinish(object data)
    {
        this.mBattleModel.RemoveObserver("BattleFinish", OnAttackFinish);
        // Rewards are shown only when win_flag is 1.
        if (this.mRewardList.win_flag == 1)
        {
            RewardPopup.Show(this.mRewardList.reward_info, null, string.Empty, 95, 0, "確 定");
        }
    }

    private void OnAttackBoss(object data)
    {
        this.mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
        this.mBattleModel.RemoveObserver("BattleError", OnAttackError);
    }

    private void OnAttackError(object data)
    {
        this.mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
        this.mBattleModel.RemoveObserver("BattleError", OnAttackError);
        this.mBattleModel.RemoveObserver("BattleFinish", OnAttackFinish);
    }

    private void GetTreasureAwardCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, false, true))
        {
            // Wraps the single granted item in a list for RewardPopup, then requests a fresh view.
            ResourceValue item = ObjectHelper.Get<ResourceValue>(response["info"]);
            List<ResourceValue> items = new List<ResourceValue>();
            items.Add(item);
            RewardPopup.Show(items, null, string.Empty, 95, 0, "確 定");
            this.DoOpenAttributeViewRequest();
        }
    }

    public void DoGetTreasureAwardRequest(ASObject obj)
    {
        this.mSocket.PushMessage(41, 4, obj);
    }

    private void OpenAttributeNatureCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, false, true))
        {
            AttributeListVO viewInfo = ObjectHelper.Get<AttributeListVO>(response);
            this.NotifyAnObserver(AttributeGameEventType.OPEN_ATTRIBUTE_NATURE_RESULT, viewInfo);
        }
    }

    public void DoOpenAttributeNatureRequest(ASObject obj)
    {
        this.mSocket.PushMessage(41, 5, obj);
    }

    private void AddAttributeCallback(ASObject response, ASObject request)
    {
        // Like the reset callback, this reads the ActionResult from the response itself rather
        // than from its actionResult field.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(result, false, true))
        {
            // Observers are told first, and the controller reloads the nature list on that notice;
            // then the view is requested.
            this.NotifyAnObserver(AttributeGameEventType.ADD_ATTRIBUTE_RESULT, null);
            this.DoOpenAttributeViewRequest();
        }
    }

    public void DoAddAttributeRequest(ASObject obj)
    {
        this.mSocket.PushMessage(41, 6, obj);
    }

    private void GetScoreAwardCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, false, true))
        {
            ResourceValue item = ObjectHelper.Get<ResourceValue>(response["info"]);
            List<ResourceValue> items = new List<ResourceValue>();
            items.Add(item);
            RewardPopup.Show(items, null, string.Empty, 95, 0, "確 定");
            this.DoOpenAttributeViewRequest();
        }
    }

    public void DoGetScoreAwardRequest(ASObject obj)
    {
        this.mSocket.PushMessage(41, 7, obj);
    }

    private void ResetAttributeCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(result, false, true))
        {
            this.DoOpenAttributeViewRequest();
        }
    }

    public void DoResetAttributeRequest()
    {
        this.mSocket.PushMessage(41, 8, null);
    }
}
