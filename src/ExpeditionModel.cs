/*
 * Socket model for the expedition screen: the constructor registers replies for protocol 4 sub-ids
 * 22 to 26, the Do methods send the matching requests, and each callback updates mData or notifies
 * observers. The fight and reset replies also re-request initialization, so an InitSucceed notice
 * follows their own notices. Fights are started through BattleModel rather than by a socket
 * message here.
 */
using System.Collections.Generic;

public class ExpeditionModel : Model, IExpeditionMoel
{
    private ExpeditionValue mData;
    private SocketManager mSocket;

    public ExpeditionModel()
    {
        mSocket = SocketManager.GetInstance();
        // Replies with sub-id 23 are decoded as BattleFightValue, which FightCallback reads from
        // response["data"].
        mSocket.RegisterProtocol(4, 23, typeof(BattleFightValue));
        mSocket.RegisterCallback(4, 22, InitCallback, true);
        mSocket.RegisterCallback(4, 23, FightCallback, true);
        mSocket.RegisterCallback(4, 24, GetRewardCallback, true);
        mSocket.RegisterCallback(4, 25, BuyTimesCallback, true);
        mSocket.RegisterCallback(4, 26, ResetCallback, true);
    }

    private void InitCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mData = ObjectHelper.Get<ExpeditionValue>(response);
            NotifyAnObserver("InitSucceed");
        }
    }

    private void FightCallback(ASObject response, ASObject request)
    {
        BattleFightValue battle = response["data"] as BattleFightValue;
        // Fight success is judged by the result field instead of ActionResult.Check.
        if (battle.actionResult.result == 1)
        {
            DoInitialize();
            NotifyAnObserver("FightSucceed");
        }
    }

    private void GetRewardCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The floor id comes from the sent request. The matching floor's box is set to 2
            // locally, so the controller no longer treats that chest as claimable.
            int floorId = (int)request["floor_id"];
            for (int i = 0; i < mData.floorinfo.Length; i++)
            {
                if (mData.floorinfo[i].floor_id == floorId)
                {
                    mData.floorinfo[i].box = 2;
                    break;
                }
            }
            // The reward list is passed as the notice data, and the controller casts it to
            // List<ResourceValue>.
            List<ResourceValue> rs = ObjectHelper.Get<List<ResourceValue>>(response["rewardinfo"]);
            NotifyAnObserver("GetRewardSucceed", rs);
        }
    }

    private void BuyTimesCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            NotifyAnObserver("BuyTimesSucceed");
        }
    }

    private void ResetCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            DoInitialize();
            NotifyAnObserver("ResetFightSucceed");
        }
    }
    public ExpeditionValue Data
    {
        get
        {
            return mData;
        }
    }

    public void DoInitialize()
    {
        mSocket.PushMessage(4, 22, null);
    }

    public void DoFight(int floor)
    {
        BattleModel battle = ModelManager.GetModel<BattleModel>();
        battle.StartExpedtionBattle(floor);
    }

    public void DoGetReward(int floor)
    {
        ASObject aso = new ASObject();
        aso["floor_id"] = floor;
        mSocket.PushMessage(4, 24, aso);
    }

    public void DoBuyTimes()
    {
        mSocket.PushMessage(4, 25, null);
    }

    public void DoResetFight()
    {
        mSocket.PushMessage(4, 26, null);
    }
}
