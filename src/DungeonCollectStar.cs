using UnityEngine;

/// <summary>
/// Star-collection reward panel. Data is the ChangeHeroStarVO: stars collected (hasNum) against the
/// current XmlCollectStar step (starGetRewardStateAndId, the "has" of 4,18, as HandUpController and DungeonModel read it). Once enough stars are in, "Background/Get" claims reward1
/// and "Background/GetGold" the paid reward2 (upgrad_price gold); Close hides the panel.
/// </summary>
public class DungeonCollectStar : UIScriptBehaviour
{
    private UILabel mStars;
    private UIButton mGet;
    private UIButton mGetGold;

    protected override void Start()
    {
        mStars = UnityHelper.GetLabel(transform, "Background/Stars");
        mGet = UnityHelper.GetButton(transform, "Background/Get");
        mGetGold = UnityHelper.GetButton(transform, "Background/GetGold");
        EventDelegate.Add(mGet.onClick, delegate() { OnGet(0); });
        EventDelegate.Add(mGetGold.onClick, delegate() { OnGet(1); });
        EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Close").onClick, OnClose);
        DungeonModel model = ModelManager.GetModel<DungeonModel>();
        model.AddObserver("GetCollectStarSuccess", OnCollectStar);
        base.Start();
    }

    void OnDestroy()
    {
        ModelManager.GetModel<DungeonModel>().RemoveObserver("GetCollectStarSuccess", OnCollectStar);
    }

    private void OnCollectStar(object data)
    {
        InvalidNow();
    }

    protected override void CommitData()
    {
        ChangeHeroStarVO value = mData as ChangeHeroStarVO;
        XmlCollectStar step = value != null ? XmlModel.Get<XmlCollectStar>(value.starGetRewardStateAndId) : null;
        if (step == null)
        {
            mStars.text = string.Empty;
            mGet.isEnabled = mGetGold.isEnabled = false;
            return;
        }
        mStars.text = value.hasNum + "/" + step.star_need;
        mGet.isEnabled = mGetGold.isEnabled = value.hasNum >= step.star_need;
    }

    private void OnGet(int isGold)
    {
        AudioManager.PlayButtonSound();
        ChangeHeroStarVO value = mData as ChangeHeroStarVO;
        XmlCollectStar step = XmlModel.Get<XmlCollectStar>(value.starGetRewardStateAndId);
        ModelManager.GetModel<DungeonModel>().DoDungeonCollectStarReward(step.star_need, isGold);
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }
}
