/*
 * Builds the hero-show activity screen on the shared MoreActivity panel and pops up a reward box
 * when a reward can be claimed. Start clones the panel under this object and starts the
 * MoreActivityModel flow with show set to "1". It then asks HeroShowActivityModel for the activity
 * state and listens for that model's two events. OnHeroShowActivity reveals RewardPanel when cget
 * is 1, and HeroShowActivityReward hides it again and has CityModel recheck the activity.
 */
using UnityEngine;

public class HeroShowActivityController : MoreActivityController
{
    HeroShowActivityModel mAcModel;

    HeroShowActivityRewardController mRewardPnl;
    protected override void Start()
    {
        GameObject prefabPanel = AssetManager.LoadAtModule("MoreActivityModule", "MoreActivity");
        GameObject panelObj = Instantiate(prefabPanel) as GameObject;
        panelObj.transform.parent = gameObject.transform;
        panelObj.transform.localPosition = Vector3.zero;
        panelObj.transform.localScale = Vector3.one;
        // The clone's own MoreActivityController is removed so that only this subclass drives the
        // panel.
        Destroy(panelObj.GetComponent<MoreActivityController>());
        Destroy(panelObj.GetComponent<UIFullWidthAdjustor>());

        InitializeView(panelObj.transform);

        mModel = ModelManager.GetModel<MoreActivityModel>();
        mModel.AddObserver("Init_more_activity_succ", OnInitView);
        ASObject ob = new ASObject();
        ob["show"] = "1";
        mModel.DoAwesomeActivityActive(ob);

        mAcModel = ModelManager.GetModel<HeroShowActivityModel>();
        mAcModel.DoHeroShowAcitvityRequest();
        mAcModel.AddObserver("HeroShowActivity", OnHeroShowActivity);
        mAcModel.AddObserver("HeroShowActivityReward", HeroShowActivityReward);

        mRewardPnl = UnityHelper.Get<HeroShowActivityRewardController>(transform, "RewardPanel");
        // Stays hidden until the server reports cget 1.
        mRewardPnl.gameObject.SetActive(false);
    }

    void HeroShowActivityReward(object data)
    {
        mRewardPnl.gameObject.SetActive(false);
        CityModel model = ModelManager.GetModel<CityModel>();
        model.CheckHeroShowAc();
    }

    protected override void OnDestroy()
    {
        mAcModel.RemoveObserver("HeroShowActivity", OnHeroShowActivity);
        mAcModel.RemoveObserver("HeroShowActivityReward", HeroShowActivityReward);
        // Both HeroShowActivityModel observers are dropped before the base cleanup runs.
        base.OnDestroy();
    }

    void OnHeroShowActivity(object data)
    {
        HeroShowOnlineVO vo = (HeroShowOnlineVO)data;
        if (vo.cget == 1)
        {
            mRewardPnl.gameObject.SetActive(true);
        }
    }
}
