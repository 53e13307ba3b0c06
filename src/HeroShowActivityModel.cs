/// <summary>
/// Talks to the server for the hero-show activity: message (23, 3) fetches its state and (23, 4)
/// claims the reward, and each is sent with no body. Both callbacks check actionResult and read the
/// response as a HeroShowOnlineVO. The state callback then notifies "HeroShowActivity" with the VO.
/// The reward callback shows a RewardPopup of awardvo and notifies "HeroShowActivityReward" with
/// null. A failed check notifies nobody.
/// </summary>
public class HeroShowActivityModel : Model
{
    SocketManager mSocketManager;

    public HeroShowActivityModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(23, 3, HeroShowAcitvityCallback, true);
        mSocketManager.RegisterCallback(23, 4, HeroShowAcitvityRewardCallback, true);
    }

    void HeroShowAcitvityRewardCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, false))
        {
            HeroShowOnlineVO vo = ObjectHelper.Get<HeroShowOnlineVO>(response);
            RewardPopup.Show(vo.awardvo, null, string.Empty, 95, 0, "確 定");
            // Observers get no payload; they only learn that the claim succeeded.
            NotifyAnObserver("HeroShowActivityReward", null);
        }
    }


    public void DoHeroShowAcitvityRewardRequest()
    {
        mSocketManager.PushMessage(23, 4, null);
    }

    void HeroShowAcitvityCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, false))
        {
            HeroShowOnlineVO vo = ObjectHelper.Get<HeroShowOnlineVO>(response);
            NotifyAnObserver("HeroShowActivity", vo);
        }
    }


    public void DoHeroShowAcitvityRequest()
    {
        mSocketManager.PushMessage(23, 3, null);
    }
}
