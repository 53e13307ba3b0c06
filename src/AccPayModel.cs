/*
 * Sends AccPay list and claim requests through the shared SocketManager and reports the replies to
 * observers such as AccPayController.
 */
using System.Collections.Generic;
using ProtoBuf;

public class AccPayModel : Model {
    private SocketManager mSocketManager;
    private List<List<ResourceValue>> mRewards;

    private int mIndex;

    public AccPayModel() {
        mSocketManager = SocketManager.GetInstance();
        // Callbacks are registered once, when the model is constructed, for the list and reward
        // actions of the activity module.
        mSocketManager.RegisterCallback((int)ModuleType.Activity, (int)ActivityAction.AccPayList, OnGetAccPayList);
        mSocketManager.RegisterCallback((int)ModuleType.Activity, (int)ActivityAction.AccPayReward, OnGetAccPayReward);
    }

    private void OnGetAccPayList(ASObject response, ASObject request) {
        // A failed check drops the reply without notifying, so the screen keeps whatever it showed
        // before.
        if (ActionResult.Check(response["actionResult"])) {
            AccPayVO vo = ObjectHelper.Get<AccPayVO>(response);
            NotifyAnObserver("GetAccPayListResult", vo);
        }
    }

    public void DoGetAccPayListRequest(ASObject obj) {
        mSocketManager.PushMessage((int)ModuleType.Activity, (int)ActivityAction.AccPayList, obj);
    }

    private void OnGetAccPayReward(ASObject response, ASObject request) {
        if (ActionResult.Check(response)) {
            // Shows the rewards of the tier whose index the controller stored before sending the
            // claim.
            List<ResourceValue> values = Rewards[mIndex];
            RewardPopup.Show(values, null, string.Empty, 95, 0, "確 定");
            // Echoes the request's gold threshold to observers, which match it against their rows'
            // val.
            int val = (int)request["gold"];
            NotifyAnObserver("GetAccPayRewardResult", val);
        }
    }

    public void DoGetAccPayRewardRequest(ASObject obj) {
        mSocketManager.PushMessage((int)ModuleType.Activity, (int)ActivityAction.AccPayReward, obj);
    }

    public List<List<ResourceValue>> Rewards {
        get { return mRewards; }
        set { mRewards = value; }
    }

    public int Index {
        get {
            return mIndex;
        }
        set {
            mIndex = value;
        }
    }
}
