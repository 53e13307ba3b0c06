/*
 * Sends sign-in info and award requests on the SERVICE_GIFT block and turns successful responses
 * into SinginInfoResult and SigninAwardResult notifications; any failure is shown as an alert. The
 * award callback reads the day from the echoed request and shows Rewards[day - 1]. Rewards must
 * therefore already hold the list that SignController builds in CommitData.
 */
using System.Collections.Generic;
using LuaInterface;

public class SignModel : Model
{
    private SocketManager mSocketManager;
    private List<List<ResourceValue>> mRewards;


    public SignModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback((int) SocketBlock.SERVICE_GIFT, (int) SocketAction.SERVICE_SIGN_GIFT_INFO,
                                        OnSigninInfo);
        mSocketManager.RegisterCallback((int) SocketBlock.SERVICE_GIFT, (int) SocketAction.SERVICE_SIGN_AWARD,
                                        OnSigninAward);
        mRewards = new List<List<ResourceValue>>();
    }


    private void OnSigninInfo(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        // Success means result equals 1. The info result comes from the actionResult field, while
        // the award result is read from the whole response.
        if (result.result == 1)
        {
            SignGiftVO data = ObjectHelper.Get<SignGiftVO>(response);
            NotifyAnObserver("SinginInfoResult", data);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    public void DoSinginInfoRequest()
    {
        mSocketManager.PushMessage((int) SocketBlock.SERVICE_GIFT, (int) SocketAction.SERVICE_SIGN_GIFT_INFO, null);
    }


    private void OnSigninAward(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            int day = (int) request["day"];
            // Day 1 maps to index 0; a day past the end of Rewards throws.
            List<ResourceValue> rewards = Rewards[day - 1];
            RewardPopup.Show(rewards, null, string.Empty, 95, 0, "確 定");
            NotifyAnObserver("SigninAwardResult", day);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    public void DoSigninAwardRequest(ASObject obj)
    {
        mSocketManager.PushMessage((int) SocketBlock.SERVICE_GIFT, (int) SocketAction.SERVICE_SIGN_AWARD, obj);
    }


    public List<List<ResourceValue>> Rewards
    {
        set { mRewards = value; }
        get { return mRewards; }
    }
}
