using UnityEngine;

/// <summary>
/// Crystal store: every XmlGemExchange row, cloned from the hidden "List/Item" template, with its
/// name and its price in crystal shards. Data is the player's shard count (CuilianZhi), kept current
/// by UpdateCuilian. "Exchange" raises "CLICK_EXCHAGE" with the row, "Insert" raises "CLICK_INSERT"
/// and "Close" "CLOSE_SHOP".
/// </summary>
public class TreasureStoneStore : UIScriptBehaviour
{
    private UILabel mCuilian;

    protected override void Start()
    {
        mCuilian = UnityHelper.GetLabel(transform, "Top/Cuilian");
        UIGrid grid = UnityHelper.Get<UIGrid>(transform, "List");
        GameObject template = UnityHelper.GetObject(grid, "Item");
        template.SetActive(false);
        foreach (XmlGemExchange xml in XmlModel.GetAll<XmlGemExchange>())
        {
            GameObject row = NGUITools.AddChild(grid.gameObject, template);
            row.SetActive(true);
            UnityHelper.GetLabel(row, "Name").text = xml.name;
            UnityHelper.GetLabel(row, "Price").text = xml.buy_cuilian.ToString();
            XmlGemExchange value = xml;
            EventDelegate.Add(UnityHelper.GetButton(row, "Exchange").onClick, delegate() { Trigger("CLICK_EXCHAGE", value); });
        }
        grid.repositionNow = true;
        EventDelegate.Add(UnityHelper.GetButton(transform, "Bottom/Insert").onClick, delegate() { Trigger("CLICK_INSERT", null); });
        EventDelegate.Add(UnityHelper.GetButton(transform, "Top/Close").onClick, delegate() { Trigger("CLOSE_SHOP", null); });
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData is int)
        {
            UpdateCuilian((int)mData);
        }
    }

    public void UpdateCuilian(int value)
    {
        mData = value;
        if (mCuilian != null)
        {
            mCuilian.text = "結晶碎片：" + value;
        }
    }

    private void Trigger(string type, object data)
    {
        AudioManager.PlayButtonSound();
        if (onTrigger != null)
        {
            onTrigger(type, data);
        }
    }
}
