/*
 * One item slot inside a handbook cell. Start instantiates a goods icon at 0.9 scale. CommitData
 * shows the current collect level in green when it reaches openLevel; otherwise it shows the
 * required level in red with a lock. A click on the icon is passed up as ON_CLICK_ACTIVATE.
 */
using UnityEngine;

public class UICollectHandbookCellBaseItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mGoodsItem;
    private UILabel mLevel;
    private UISprite mLock;
    protected override void Start()
    {
        GameObject obj = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject ui = Instantiate(obj) as GameObject;
        ui.transform.parent = this.transform;
        ui.transform.localScale = new Vector3(0.9f,0.9f,1);
        ui.transform.localPosition = Vector3.zero;
        mGoodsItem = ui.GetComponent<UIGoodsItemRenderer>();
        mGoodsItem.eventHandler = OnClickItem;
        mLevel = UnityHelper.GetLabel(transform, "Level");
        mLock = UnityHelper.GetSprite(transform,"Lock");
        base.Start();
    }

    protected override void CommitData()
    {
        HandbookCellListItemValue value = mData as HandbookCellListItemValue;
        if (value != null)
        {
            mGoodsItem.Data = value.itemData;
            // For example, level 2 against openLevel 4 shows a red "+4" with the lock, while level
            // 5 against openLevel 4 shows a green "+5" without it.
            if (value.level >= value.openLevel)
            {
                mLevel.pivot = UIWidget.Pivot.BottomRight;
                mLevel.text = ColorConfig.GreenString + "收藏+" + value.level;
            }
            else
            {
                mLevel.pivot = UIWidget.Pivot.Bottom;
                mLevel.text = ColorConfig.RedString + "收藏+" + value.openLevel;
            }
            mLock.gameObject.SetActive(value.level < value.openLevel);
        }
    }

    private void OnClickItem(string type,object data)
    {
        if (eventHandler != null)
        {
            // Sends null as data; the parent cell renderer ignores it and sends its own
            // HandbookListCellValue.
            eventHandler(CollectActivityEventType.ON_CLICK_ACTIVATE, null);
        }
    }
}
