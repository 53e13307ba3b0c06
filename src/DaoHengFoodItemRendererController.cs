/*
 * Shows one food stack on the feeding screen, with its affection gain and an item icon with count,
 * and reports a click to the owner as a "ClickFood" event carrying the food.
 */
using UnityEngine;

public class DaoHengFoodItemRendererController : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;
    private UILabel mLblExp;
    
    protected override void Start()
    {
		GameObject consumeObj = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject child = GameObject.Instantiate(consumeObj) as GameObject;
        child.transform.parent = this.gameObject.transform;
        child.transform.localPosition = new Vector3(60, 4, 0);
        child.transform.localScale = Vector3.one;
        // The icon's collider is removed so the icon does not take clicks meant for this item's
        // own listener.
        GameObject.Destroy(child.GetComponent<BoxCollider>());
        mItemRender = child.GetComponent<UIGoodsItemRenderer>();

        mLblExp = UnityHelper.GetLabel(transform, "LabelExp");

        UIEventListener.Get(this.gameObject).onClick = OnClickFood;
        base.Start();
    }

    private void OnClickFood(GameObject go)
    {
        // The owner must set eventHandler before any click; the feeding screen sets it to
        // OnClickFood.
        eventHandler("ClickFood", mData);
    }

    protected override void CommitData()
    {
        base.CommitData();
        DaoHengFood vo = (DaoHengFood)mData;

        mLblExp.text = "好感度" + ColorConfig.GreenString + "+" + vo.award_exp;
        mLblExp.MakePixelPerfect();

        ResourceValue value = new ResourceValue();
        value.id = vo.item_id;
        value.num = vo.num;
        value.ctype = "item_consume";
        mItemRender.Data = value.ToValue();
    }
}
