/*
 * Lists the player's genuine items in a scrolling bag panel. Start sizes the panel's clip region
 * to the screen height. Data copies the incoming list, and CommitData sorts the copy, resets each
 * item's markers, feeds the items to the list content and shows the count against max_genuine.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenuineBagController : UIAutoCommitBehaviour
{
	public UIPanel pnlBag;
	UIListContent mBagContent;
	ListCollection mBagCollection;
	UILabel mLabelCapacity;
	List<GenuineValue> mData;

	protected override void Start ()
	{
		// 背囊
		int bagGridHeight = (int)Config.RealHeight - 50 - 120 - 37 - 100;
		UISprite bg = UnityHelper.GetSprite(transform, "Bg");
		bg.transform.localPosition = new Vector3(0, -Config.RealHeight / 2);
		
		Vector4 pnlBagClipRegion = pnlBag.baseClipRegion;
		pnlBagClipRegion.w = bagGridHeight + 10;
		pnlBagClipRegion.y = -pnlBagClipRegion.w / 2;
		pnlBag.baseClipRegion = pnlBagClipRegion;
		pnlBag.transform.localPosition = new Vector3(0, -187f, 0);
		
		mBagCollection = new ListCollection ();
		mBagContent = pnlBag.GetComponentInChildren<UIListContent>();
		mBagContent.itemSize = 158;
		mBagContent.ItemRenderer = AssetManager.LoadAtModule("GenuineEquipItemRenderer", "Genuine");
		mLabelCapacity = UnityHelper.Get<UILabel>(transform, "Bottom/LabelCapacity");
		
		base.Start ();
	}


	public List<GenuineValue> Data
	{
		set 
		{
			// Copying keeps the sort below from reordering the caller's list.
			mData = new List<GenuineValue> (value);
		}
	}
			

	protected override void CommitData()
	{
		if (mData != null)
		{

			mBagCollection.Clear ();
			mData.Sort (GenuineValueComparer.Instance);
			foreach (GenuineValue val in mData)
			{	
				// Clears the shop and back markers so GenuineEquipItemRenderer shows the
				// strengthen buttons rather than exchange.
				val.item_type = 0;
				val.check = false;
				val.shop = 0;
				val.back = 0;
				mBagCollection.Add (val);
			}

			mBagContent.DataProvider = mBagCollection;
			mBagContent.InvalidAnimateNow (1);
			
			mLabelCapacity.text = "攜帶數: [00ff00]" + mBagContent.DataProvider.Count + "/" + GlobalModel.GetUser ().max_genuine;

			// Springs the panel 100 units down, and SetPos springs it back up, which gives a
			// bounce on each refresh.
			SpringPanel.Begin (pnlBag.gameObject, new Vector3 (0f, pnlBag.transform.localPosition.y - 100, 0f), 50f).onFinished = SetPos;

	

		}
	}

	private void SetPos()
	{
		SpringPanel.Begin (pnlBag.gameObject, new Vector3 (0f, pnlBag.transform.localPosition.y + 100, 0f), 40f);

	}

	public static XmlZhenqi setXmlZhenqi(GenuineValue val)
	{
		XmlZhenqi xmlObj = XmlModel.Get<XmlZhenqi> (val.item_id);
		
		return xmlObj;
	}

}
