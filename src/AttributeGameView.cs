/// <summary>
/// Bottom bar of the elemental trial (added by name on Background/Pnl by AttributeGameController): the player's score
/// and resets left, and the chest shop, rules and reset buttons, whose clicks go up to the controller; reset carries
/// the current view data.
/// </summary>
public class AttributeGameView : UIScriptBehaviour
{
    private UILabel mLblScore;

    private UILabel mLblReset;

    protected override void Start()
    {
        this.mLblScore = UnityHelper.GetLabel(this.transform, "LabelScore");
        this.mLblReset = UnityHelper.GetLabel(this.transform, "LabelReset");
        EventDelegate.Add(UnityHelper.GetButton(this.transform, "BtnShop").onClick, this.OnClickShop);
        EventDelegate.Add(UnityHelper.GetButton(this.transform, "BtnExplain").onClick, this.OnClickExplain);
        EventDelegate.Add(UnityHelper.GetButton(this.transform, "BtnReset").onClick, this.OnClickReset);
        base.Start();
    }

    private void OnClickShop()
    {
        this.onTrigger(AttributeGameEventType.ON_CLICK_ATTRIBUTE_SHOP, this.mData);
    }

    private void OnClickExplain()
    {
        this.onTrigger(AttributeGameEventType.ON_CLICK_ATTRIBUTE_EXPLAIN, this.mData);
    }

    /// <summary>
    /// Nothing to reset before the first view reply.
    /// </summary>
    private void OnClickReset()
    {
        if (this.mData != null)
        {
            this.onTrigger(AttributeGameEventType.ON_CLICK_ATTRIBUTE_RESET, this.mData);
        }
    }

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            AttributeGameInfoVO info = ((AttributeGameViewVO)this.mData).info;
            this.mLblScore.text = "積分：" + info.score;
            this.mLblReset.text = "免費重置：" + info.num_free + "  付費重置：" + info.num_cost;
        }
    }
}
