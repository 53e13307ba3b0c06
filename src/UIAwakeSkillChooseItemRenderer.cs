/*
 * A pick-list cell that wraps a GoodsItemRenderer child. CommitData draws the entry's res through
 * that child and shows the Selected sprite when isSelected is set. Clicks on the child are passed
 * up as "OnClick" with this cell's whole AwakiSkillChooseItemValue.
 */
using UnityEngine;

public class UIAwakeSkillChooseItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;
    private UISprite mOverLay;
    private UISprite mSprSelected;

    protected override void Start()
    {
        GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject obj = Instantiate(prefab) as GameObject;
        obj.transform.parent = gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        mItemRender = obj.GetComponent<UIGoodsItemRenderer>();
        mItemRender.eventHandler = OnClick;

        mOverLay = UnityHelper.GetSprite(transform, "OverLay");
        mOverLay.gameObject.SetActive(false);

        mSprSelected = UnityHelper.GetSprite(transform, "Selected");

        base.Start();
    }

    /// <summary>
    /// Passes mData rather than the child's goods data, so the listener gets the entry holding
    /// isSelected.
    /// </summary>
    private void OnClick(string type, object data)
    {
        if (eventHandler!=null)
        {
            eventHandler("OnClick",mData);
        }
    }

    protected override void CommitData()
    {
        base.CommitData();

        if (mData != null)
        {
            AwakiSkillChooseItemValue item = (AwakiSkillChooseItemValue)mData;
            mItemRender.Data = item.res.ToValue();
            mSprSelected.gameObject.SetActive(item.isSelected);
        }
    }
}
