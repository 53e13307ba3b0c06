/*
 * Sends list and claim requests for the gift activity actions and turns their replies into
 * observer notifications, using the same notification names as AccPayModel.
 */
using System.Collections.Generic;
using ProtoBuf;

public class AccPayGiftModel : Model {
    private SocketManager mSocketManager;
    private List<List<ResourceValue>> mRewards;

    private int mIndex;

    public AccPayGiftModel() {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback((int)ModuleType.Activity, (int)ActivityAction.AccPayGiftList, OnGetAccPayGiftList);
        mSocketManager.RegisterCallback((int)ModuleType.Activity, (int)ActivityAction.AccPayGiftReward, OnGetAccPayGiftReward);
    }

    private void OnGetAccPayGiftList(ASObject response, ASObject request) {
        // Only a reply that passes the actionResult check is converted to AccPayVO and announced.
        if (ActionResult.Check(response["actionResult"])) {
            AccPayVO vo = ObjectHelper.Get<AccPayVO>(response);
            NotifyAnObserver("GetAccPayListResult", vo);
        }
    }

    public void DoGetAccPayGiftListRequest(ASObject obj) {
        mSocketManager.PushMessage((int)ModuleType.Activity, (int)ActivityAction.AccPayGiftList, obj);
    }

    private void OnGetAccPayGiftReward(ASObject response, ASObject request) {
        if (ActionResult.Check(response)) {
            // Rewards and Index are set by the controller before the claim is sent, and the popup
            // shows the tier at that index.
            List<ResourceValue> values = Rewards[mIndex];
            RewardPopup.Show(values, null, string.Empty, 95, 0, "確 定");
            // The gold threshold is read from the original request, not the reply, and passed on
            // so the controller can find the claimed rows.
            int val = (int)request["gold"];
            NotifyAnObserver("GetAccPayRewardResult", val);
        }
    }

    public void DoGetAccPayRewardGiftRequest(ASObject obj) {
        mSocketManager.PushMessage((int)ModuleType.Activity, (int)ActivityAction.AccPayGiftReward, obj);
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
