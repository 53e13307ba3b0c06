/*
 * Shows one ItemValue through a goods renderer child made in Start from the "GoodsItemRenderer"
 * prefab, placed 45 units below this object. CommitData copies type, count and id into a single
 * reused ResourceValue and passes its ToValueByBID result to the child; null data hides the child.
 * OnClickItem, set as the child's handler, reacts only to "clickGoodsItem" with non-null data by
 * calling UIGoodsItemRenderer.ShowItem.
 */
using UnityEngine;


public class UIItemDetailRenderer : UIItemRenderer
{
    private ItemValue voData;
    private object dataObject;

	private ResourceValue val;
	private UIGoodsItemRenderer itemRenderer;


	public UIItemDetailRenderer()
	{
	}

	protected override void Start()
	{
		InitView();
		base.Start();
	}

	private void InitView()
	{
		GameObject prefab = AssetManager.LoadAtModule("GoodsItemRenderer","Controls");
		GameObject child = Instantiate(prefab) as GameObject;
		child.transform.parent = transform;
		child.transform.localScale = Vector3.one;
		child.transform.localPosition = new Vector3(0,-45,0);
		
		itemRenderer = child.GetComponent<UIGoodsItemRenderer>();

		val = new ResourceValue();
	}

	private void OnClickItem(string type, object data)
	{
		if(type == "clickGoodsItem" && data != null)
		{

			UIGoodsItemRenderer.ShowItem(data);
		}
	}
	

	protected override void CommitData()
	{
		voData = (ItemValue)mData;
		
        // val is null until InitView runs in Start, so the child is filled only after Start.
        if (val != null && voData != null)
        {     
            val.bid = voData.type;
			val.num = voData.count;
			val.id = voData.id;
            
			if(itemRenderer != null)
            {
                itemRenderer.gameObject.SetActive(true);
				itemRenderer.Data = val.ToValueByBID();
				itemRenderer.eventHandler = OnClickItem;
			}
        }
        else
        {
            itemRenderer.gameObject.SetActive(false);
        }
	}
}
