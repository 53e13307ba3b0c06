using UnityEngine;

/// <summary>
/// A treasure offered on the crystal screen (TreasureStoneController's treasure list): its name in its quality colour
/// and its refine stage; a tap chooses it for socketing (CHOOSE_TREASURE_TO_INSERT).
/// </summary>
public class TreasureListItemRenderer : UIItemRenderer
{
    private UILabel mName;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        base.Start();
    }

    protected override void CommitData()
    {
        TreasureValue value = mData as TreasureValue;
        if (value != null)
        {
            XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
            mName.text = ColorConfig.QulityStr[xml.quality] + xml.name + "[-] [00FF00]精煉+" + value.refine;
        }
    }

    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler(TreasureStoneEventType.CHOOSE_TREASURE_TO_INSERT, mData);
        }
    }
}
