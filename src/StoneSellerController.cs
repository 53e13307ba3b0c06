/*
 * Runs the sell screen: a scrolling list of sellable stones that can be ticked on and off, a
 * running count and total price, and a Sell button that sends the ticked stones to StoneModel.
 * Rows report their tick state through OnTrigger, which keeps mSelectItems free of duplicates and
 * recomputes the totals. A "SellSucceed" notification from the model clears the selection. Back
 * hides this screen and shows the sibling Menu and Package objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoneSellerController : UIScriptBehaviour
{
	UIListLayout mLayout;
	StoneModel mModel;
	UILabel mSelectNumber;
	UILabel mSellPrice;
	List<StoneCheckValue> mSelectItems;
	protected override void Start()
	{
		UIPanel panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		// The clip height becomes the screen height less 256, and y is set to minus half of that
		// so the region's top edge stays at the panel origin. With RealHeight 1136, w is 880 and y
		// is -440.
		Vector4 region = panel.baseClipRegion;
		region.w = Config.RealHeight - 256;
		region.y = -region.w / 2;
		panel.baseClipRegion = region;
		
		mSelectNumber = UnityHelper.GetLabel(transform, "Bottom/Select/Label");
		mSellPrice = UnityHelper.GetLabel(transform, "Bottom/Price/Label");
		
		mSelectItems = new List<StoneCheckValue>();
		
		mModel = ModelManager.GetModel<StoneModel>();
		mModel.AddObserver("SellSucceed", new NotificationObserver(OnSellSucceed));
		
		mLayout = UnityHelper.Get<UIListLayout>(panel, "Layout");
		mLayout.ItemRenderer = AssetManager.LoadAtModule("StoneSellRender", "Stone");
		mLayout.EventHandler = new TypeEventHandler(OnTrigger);
		
		UIButton back = UnityHelper.GetButton(transform, "Menu/Back");
		UIButton sell = UnityHelper.GetButton(transform, "Bottom/Sell");
		
		EventDelegate.Add(sell.onClick, OnClickSell);
		EventDelegate.Add(back.onClick, OnClickBack);
		
		base.Start();
		// OnEnable ran before Start, with no mLayout yet; it is run again to load the list.
		OnEnable();
	}
		
	protected override void CommitData()
	{
		// Price is each stone's sell_num from its XmlFushi entry times its stack size, so 50 x 3
		// plus 20 x 1 shows 170. The count label shows the number of entries, not total stones.
		int price = 0;
		for(int i = 0;i < mSelectItems.Count;i++)
		{
			StoneCheckValue value = mSelectItems[i];
			if(value != null)
			{
				XmlFushi xmlStone = XmlModel.Get<XmlFushi>(value.stone.item_id);
				price += xmlStone.sell_num * value.stone.num;
			}
		}
		
		mSelectNumber.text = mSelectItems.Count.ToString();
		mSellPrice.text = price.ToString();
	}
	
	private void OnEnable()
	{
		if(mLayout != null)
		{
			// Reloads the list from the model each time the screen is shown again.
			mLayout.DataProvider = mModel.GetSellStones();
		}
	}
	
	private void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("SellSucceed", new NotificationObserver(OnSellSucceed));
			mModel = null;
		}
	}
	
	private void OnSellSucceed(object data)
	{
		LabelAlert.Show("出售成功",null);
		// The totals go back to zero. The list itself is not reloaded here.
		mSelectItems.Clear();
		CommitData();
	}
	
	private void OnTrigger(string type, object data)
	{
		// Each row hands back its StoneCheckValue with isSelected already toggled. The IndexOf
		// checks make repeated reports harmless, and only real changes redraw the totals.
		StoneCheckValue value = data as StoneCheckValue;
		if(value.isSelected)
		{
			if(mSelectItems.IndexOf(value) == -1)
			{
				mSelectItems.Add(value);
				CommitData();
			}
		}else
		{
			if(mSelectItems.IndexOf(value) != -1)
			{
				mSelectItems.Remove(value);
				CommitData();
			}
		}
	}
	
	private void OnClickBack()
	{
		GameObject menuGo = UnityHelper.GetObject(transform.parent, "Menu");
		GameObject packageGo = UnityHelper.GetObject(transform.parent, "Package");
		gameObject.SetActive(false);
		menuGo.SetActive(true);
		packageGo.SetActive(true);
		// Clearing the flags on the values keeps rows from coming back ticked. A fresh list then
		// replaces the old one, and both labels are reset by hand.
		for(int i = 0;i < mSelectItems.Count;i++)
		{
			mSelectItems[i].isSelected = false;
		}
		mSelectItems = new List<StoneCheckValue>();
		mSelectNumber.text = "0";
		mSellPrice.text = "0";
	}
	
	private void OnClickSell()
	{
		AudioManager.PlayButtonSound();
		
		if(mSelectItems.Count == 0)
		{
			LabelAlert.Show("還沒有選擇需要出售的符石",null);
			return;
		}
		// Builds etid:num pairs, each ending in '|' with the trailing separator kept, such as
		// "101:3|102:1|".
		string str = string.Empty;
		for(int i = 0;i < mSelectItems.Count;i++)
		{
			str = str + mSelectItems[i].stone.etid + ":" + mSelectItems[i].stone.num + "|";
		}
		mModel.DoSellStone(str);
	}
}
