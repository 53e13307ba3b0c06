using UnityEngine;

/// <summary>
/// Activity-score chest of the "become strong" screen. Data is its List_scoreValue: finish 0 not
/// reached, 1 ready to open (a tap asks for the reward with "Active_receive_award" and the chest id),
/// 2 opened.
/// </summary>
public class UIActiveChestItemRenderer : UIItemRenderer
{
    private UISprite mChest;

    protected override void Start()
    {
        mChest = UnityHelper.GetSprite(transform, "Chest");
        UIEventListener.Get(gameObject).onClick = OnClickChest;
        base.Start();
    }

    protected override void CommitData()
    {
        List_scoreValue value = mData as List_scoreValue;
        if (value != null)
        {
            mChest.spriteName = "active_chest_" + value.finish;
        }
    }

    // Not named OnClick: the tap's own OnClick message would reach it as well as UIEventListener.
    private void OnClickChest(GameObject go)
    {
        List_scoreValue value = mData as List_scoreValue;
        if (value != null && value.finish == 1 && eventHandler != null)
        {
            eventHandler("Active_receive_award", value.id);
        }
    }
}
