using UnityEngine;

/// <summary>
/// One reward slot on the crystal gamble wheel. Data is its XmlGemReward; a tap raises
/// "CLICK_GAMBLE_REWARD" with it.
/// </summary>
public class UIGambleRewardRender : UIItemRenderer
{
    private UISprite mIcon;
    private UILabel mName;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        UIEventListener.Get(gameObject).onClick = OnClick;
        base.Start();
    }

    protected override void CommitData()
    {
        XmlGemReward reward = mData as XmlGemReward;
        if (reward != null)
        {
            mIcon.spriteName = reward.icon;
            mName.text = reward.name;
        }
    }

    private void OnClick(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("CLICK_GAMBLE_REWARD", mData);
        }
    }
}
