using UnityEngine;

/// <summary>
/// Base of plain list rows: a tap on the row raises "ClickItem" with its data. Subclasses find their
/// children in Start and draw mData in CommitData.
/// </summary>
public class UIItemListItemRenderers : UIItemRenderer
{
    protected override void Start()
    {
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    private void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("ClickItem", mData);
        }
    }
}
