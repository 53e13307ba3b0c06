/*
 * Shows one reward slot: a goods renderer is created as a child at the slot's centre, and a
 * collected marker appears when the reward's get equals 1.
 */
using UnityEngine;

public class CupPlayGoodItemRenderer : UIItemRenderer
{
	GameObject mGet;
	UIGoodsItemRenderer mItem;

	protected override void Start()
	{
		mGet = UnityHelper.GetObject (transform, "Get");
		mGet.gameObject.SetActive (false);

		GameObject prefab = AssetManager.LoadAtControls ("GoodsItemRenderer");
		GameObject obj = Instantiate (prefab) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		
		mItem = obj.GetComponent<UIGoodsItemRenderer> ();
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		if (mData != null) {

			CupPlayValue value = (CupPlayValue) mData;

			mGet.gameObject.SetActive (value.get == 1);

			// The inner renderer receives the reward as converted by ToValueByBID.
			mItem.Data = value.ToValueByBID();
		}
	}
}
