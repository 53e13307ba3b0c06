/*
 * Wraps a GoodsItemRenderer in a cell that shows an Add marker on every cell except the last.
 * Start creates the inner renderer with a 110 by 110 collider, and CommitData passes value.data
 * into it.
 */
using UnityEngine;

public class UIItemChangeGoodItemCellRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItem;
    private UISprite mSprAdd;

    protected override void Start()
    {
        GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject item = Instantiate(go) as GameObject;
        item.transform.parent = transform;
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        item.GetComponent<BoxCollider>().size = new Vector2(110, 110);

        mItem = item.GetComponent<UIGoodsItemRenderer>(); 
        // The handler is copied once at Start, so a handler assigned to this cell later never
        // reaches the inner item.
        mItem.eventHandler = eventHandler;
        mSprAdd = UnityHelper.GetSprite(transform, "Add");

        base.Start();
    }

	protected override void CommitData()
    {
        ItemChangeGoodItemCellValue value = mData as ItemChangeGoodItemCellValue;
        mSprAdd.gameObject.SetActive(!value.isLast);
        mItem.Data = value.data;
        base.CommitData();
	}
}
