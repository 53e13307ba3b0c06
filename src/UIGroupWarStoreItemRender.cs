/*
 * Draws one group war store row. Start finds the labels and the buy button and creates a goods
 * item renderer child, then hides that child's name label. CommitData hands the row's item to the
 * child, copies the child's name into this row, takes the price and currency icon from the
 * XmlGvGShop entry for the row's sid, and enables Buy only while has is 0. A Buy click sends
 * click_buy with the row data to the row's event handler.
 */
using System;
using UnityEngine;

public class UIGroupWarStoreItemRender : UIItemRenderer
{
	private GameObject itemPrice;
	private UILabel labelItemName;
	private UILabel labelItemPrice;
	private UISprite spriteTypeIcon;
	private UIButton buttonBuy;
	private GameObject atlas;
	private GameObject atlasBg;
	private object dataObject; 
	
	private UILabel mName;
	private UIGoodsItemRenderer itemRenderer;
	
	protected override void Start()
	{
		itemPrice = UnityHelper.GetObject(transform, "ItemPrice");
		labelItemName = UnityHelper.Get<UILabel>(transform, "ItemName");
		labelItemPrice = UnityHelper.Get<UILabel>(itemPrice, "Price");
		buttonBuy = UnityHelper.Get<UIButton>(transform, "Buy");
		spriteTypeIcon = UnityHelper.GetSprite(itemPrice, "TypeIcon");
		
		EventDelegate.Add(buttonBuy.onClick, OnClickBuy);
		
		GameObject prefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
		GameObject obj = Instantiate(prefab) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		// The child renderer is placed at a fixed offset inside the row, at full scale.
		obj.transform.localPosition = new Vector3(-95, -2, 0);
		
		itemRenderer = obj.GetComponent<UIGoodsItemRenderer>();
		mName = UnityHelper.GetLabel(obj, "Name");
		// Hidden because its text and colour are shown in this row's own name label instead.
		mName.gameObject.SetActive(false);
		
		base.Start();
	}
	
	private void OnClickBuy()
	{
		AudioManager.PlayButtonSound();
		eventHandler("click_buy", mData);
	}
	
	private void OnClickItem(string type, object data)
	{
		// Only a clickGoodsItem event carrying data opens the item details.
		if (type == "clickGoodsItem" && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
	
	protected override void CommitData()
	{
		SecretStoreItemValue value = (SecretStoreItemValue)mData;
		if (value != null)
		{
			// Before Start has run, the child renderer is null, so the name and icon are skipped
			// while the price is still set.
			if (itemRenderer != null)
			{
				ResourceValue temp = new ResourceValue();
				temp.bid = value.bid;
				temp.id = value.id;
				temp.num = value.num;
				itemRenderer.Data = temp.ToValueByBID();
				itemRenderer.eventHandler = OnClickItem;
				
				// Read right after the child's Data is assigned, so the row takes the child's
				// current name text and colour.
				labelItemName.color = mName.color;
				labelItemName.text = mName.text;
			}
			
			XmlGvGShop xmlPrize = XmlModel.Get<XmlGvGShop>(value.sid);
			// spend_type needs at least two comma-separated fields, and the second picks the
			// currency icon; any other value keeps the previous sprite.
			string[] array = xmlPrize.spend_type.Split(new char[] { ',' });
			if (array[1] == "99902")
			{
				spriteTypeIcon.spriteName = "gold";
			}
			else if (array[1] == "99922")
			{
				spriteTypeIcon.spriteName = "godjade";
			}
			
			labelItemPrice.text = xmlPrize.spend_num.ToString();
			buttonBuy.isEnabled = value.has == 0;
		}
	}
	
}
