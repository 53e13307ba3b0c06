/*
 * Renders one first-charge reward as a goods icon with an optional highlight effect. CommitData
 * converts the ResourceValue through ToValueByBID for the icon and turns on Effect only when tid
 * is 1. A click anywhere on the row shows that item's details.
 */
using UnityEngine;

public class FirstChargeItemRenderer : UIItemRenderer
{
	private UIGoodsItemRenderer mItem;
	private GameObject mEffect;

	protected override void Start ()
	{
		GameObject goodsItemRendererGo = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject goodsItemRendererItemRender = Instantiate(goodsItemRendererGo) as GameObject;
		goodsItemRendererItemRender.transform.parent = gameObject.transform;
		goodsItemRendererItemRender.transform.localPosition = Vector3.zero;
		goodsItemRendererItemRender.transform.localScale = Vector3.one;
		
		mItem = goodsItemRendererItemRender.GetComponent<UIGoodsItemRenderer>();

		// The click is bound to the whole row object, not just to the icon.
		UIEventListener.Get (gameObject).onClick = OnClickItem;

		mEffect = UnityHelper.GetObject (transform, "Effect");
		// The effect starts hidden until CommitData decides from tid.
		mEffect.SetActive (false);

		base.Start();
	}

	void OnClickItem (GameObject go)
	{
		ResourceValue resourceValue = (ResourceValue)mData;
		object _resourceValue = resourceValue.ToValueByBID ();
		UIGoodsItemRenderer.ShowItem(_resourceValue);
	}

	protected override void CommitData()
	{
		// Null data leaves the previous icon and effect state unchanged.
		if (mData != null)
		{
			ResourceValue resourceValue = (ResourceValue)mData;
			object _resourceValue = resourceValue.ToValueByBID();
			mItem.Data = _resourceValue;

			if (resourceValue.tid == 1)
			{
				mEffect.SetActive (true);
			}
			else
			{
				mEffect.SetActive (false);
			}
		}
	}
}
