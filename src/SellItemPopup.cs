/*
 * Runs a singleton sell popup that lists owned items of one major type, lets the player tick items
 * to sell, and shows the count and total sell value of the ticked set. Show creates or reuses the
 * instance, Set stores the list data and major type, and CommitData binds them to the list. Each
 * CHANGE event from the list, and each quality filter confirmed in a filter panel, moves an item
 * into or out of mSelectItems and recomputes the labels. The Sell button passes mSelectItems to
 * the caller's handler, and the popup stays open until Back or Hide closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using WPFramework;

public class SellItemPopup : UIAutoCommitBehaviour 
{
	#region Component fields

	// Content Info
	private UIListContent mListContent;
	private UILabel mSelectLabel;
	private UILabel mPriceLabel;
	private UILabel mSoulLabel;
	
	// Buttons
	private UIButton mBack;
	private UIButton mSell;
	private UIButton mFilter;

	private SellFilterPanel mFilterPanel;
    private TreasureSellFilterPanel mTreasureFilterPanel;

	#endregion

	#region Data fields
	// List Item
	private int mMajorType; // 物件大類型
	private GameObject mItemRenderer;
    /// <summary>
    /// Holds check-value wrappers: major type 7 is read as HeroCheckValue, 6 as DirectCheckValue
    /// and 3 as TreasureCheckValue, as the casts in OnListTrigger and the filters show.
    /// </summary>
    private ListCollection mDataProvider;
	// Select Item
	private ArrayList mSelectItems;
	
	// Sell Handler
	private EventHandler Handler;

	#endregion
	
	#region Initialization
	
	// Instance
	private static SellItemPopup mInstance = null;
	
	protected override void Start()
	{
		InitView();
		InitEvent();
		base.Start();
	}
	
	// Commit Data
	protected override void CommitData()
	{
		if(mDataProvider != null)
		{
			// Only major types 7 and 3 have filter panels in OnFilter, so the Filter button is
			// hidden for every other type.
			mFilter.gameObject.SetActive(mMajorType == 7 || mMajorType == 3);
			mListContent.ItemRenderer = mItemRenderer;
			mListContent.DataProvider = mDataProvider;
		}
	}
	
	// Init
	private void InitView()
	{
		UIPanel panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		Vector4 crapi = panel.baseClipRegion;
		// Sizes the scroll clip to the screen. With Config.RealHeight 1136 the height w is 1136 -
		// 416 + 30 = 750, and y = -375 puts the centre half the height down, so the top edge stays
		// at the panel origin.
		crapi.w = Config.RealHeight - 416 + 30;
		crapi.y = -crapi.w * 0.5f;
		panel.baseClipRegion = crapi;
		mListContent = panel.GetComponentInChildren<UIListContent>();
		mSelectLabel = UnityHelper.GetLabel(transform, "Bottom/Select/Label");
		mPriceLabel = UnityHelper.GetLabel(transform, "Bottom/Price/Label");
		mSoulLabel = UnityHelper.GetLabel(transform, "Bottom/Soul/Label");
		mBack = UnityHelper.GetButton(transform, "Top/Back");
		mSell = UnityHelper.GetButton(transform, "Bottom/Sell");
		mFilter = UnityHelper.GetButton(transform, "Top/Filter");
	}
	
	private void InitEvent()
	{
		EventDelegate.Add(mBack.onClick, OnBack);
		EventDelegate.Add(mSell.onClick, OnSell);
		EventDelegate.Add(mFilter.onClick, OnFilter);
		mListContent.eventHandler = OnListTrigger;
	}

	private void OnBack()
	{
		AudioManager.PlayButtonSound();
		Close();
	}

	private void OnSell()
	{
		AudioManager.PlayButtonSound();
		if(Handler != null)
		{
			// The selection is passed as is, and the popup neither closes nor clears it, so the
			// caller decides whether to call Reset or Hide afterwards.
			Handler(mSelectItems);
		}
	}

	private void OnFilter()
	{
		AudioManager.PlayButtonSound();
		if(mMajorType == 7)
		{
			// The filter panel is built once on first use, parented under this popup and reused
			// afterwards; only its visibility changes between uses.
			if(mFilterPanel == null)
			{
				GameObject go = AssetManager.LoadAtControls(AssetName.SELL_FILTER_PANEL) as GameObject;
				GameObject panel = Instantiate(go) as GameObject;
				panel.transform.parent = transform;
				panel.transform.localScale = Vector3.one;
				mFilterPanel = panel.GetComponent<SellFilterPanel>();
				mFilterPanel.Handler = OnConfirmFilter;
			}
			mFilterPanel.gameObject.SetActive(true);
		}
		else if(mMajorType == 3)
		{
            if (mTreasureFilterPanel == null)
            {
                GameObject go = AssetManager.LoadAtControls(AssetName.TREASURE_SELL_FILTER_PANEL) as GameObject;
                GameObject panel = Instantiate(go) as GameObject;
                panel.transform.parent = transform;
                panel.transform.localScale = Vector3.one;
                mTreasureFilterPanel = panel.GetComponent<TreasureSellFilterPanel>();
                mTreasureFilterPanel.Handler = OnConfirmFilter;
            }
            mTreasureFilterPanel.gameObject.SetActive(true);
		}
	}

	private void OnConfirmFilter(object data)
	{
		if(mFilterPanel != null)
		{
			mFilterPanel.gameObject.SetActive(false);
		}
        if (mTreasureFilterPanel != null)
        {
            mTreasureFilterPanel.gameObject.SetActive(false);
        }
        // The panel's data is read as a list of quality numbers, which the hero and treasure
        // filters compare in different ways.
        List<int> value = data as List<int>;
		if(mMajorType == 7)
		{
			FilterHero(value);
		}
		else if(mMajorType == 3)
		{
			FilterTreasure(value);
		}
	}

	private void OnListTrigger(string type, object data)
	{
		if(type == ListItemEvent.CHANGE)
		{
			if(mMajorType == 7)
			{
				ChangeHero(data as HeroCheckValue);
			}
			else if(mMajorType == 6)
			{
				ChangeDirect(data as DirectCheckValue);
			}
			else if(mMajorType == 3)
			{
				ChangeTreasure(data as TreasureCheckValue);
			}
		}
	}

	private void ChangeHero(HeroCheckValue value)
	{
		if(value.isSelected)
		{
			// The IndexOf guard keeps each hero in mSelectItems at most once and updates the
			// labels only when membership actually changes.
			if(mSelectItems.IndexOf(value.hero) == -1)
			{
				mSelectItems.Add(value.hero);
				UpdateHeroText();
			}
		}
		else
		{
			if(mSelectItems.IndexOf(value.hero) != -1)
			{
				mSelectItems.Remove(value.hero);
				UpdateHeroText();
			}
		}
	}
	
	/// <summary>
	/// Makes the selection match the chosen qualities: every hero whose quality is in the list
	/// becomes selected, and every other hero is deselected, including one whose XML entry is
	/// missing. UpdateItem refreshes the row and ChangeHero keeps mSelectItems and the labels in
	/// step; rows already in the right state are left alone.
	/// </summary>
	private void FilterHero(List<int> value)
	{
		for(int i = 0; i < mDataProvider.Count; i++)
		{
			HeroCheckValue hv = mDataProvider[i] as HeroCheckValue;
			XmlHero xmlHero = XmlModel.Get<XmlHero>(hv.hero.hero_id);
			if(xmlHero != null && value.IndexOf(xmlHero.quality) != -1)
			{
				if(!hv.isSelected)
				{
					hv.isSelected = true;
					mDataProvider.UpdateItem(hv);
					ChangeHero(hv);
				}
			}
			else
			{
				if(hv.isSelected)
				{
					hv.isSelected = false;
					mDataProvider.UpdateItem(hv);
					ChangeHero(hv);
				}
			}
		}
	}
	
	private void FilterTreasure(List<int> value)
	{
		for(int i = 0; i < mDataProvider.Count; i++)
		{
			TreasureCheckValue tv = mDataProvider[i] as TreasureCheckValue;
			XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(tv.treasure.item_id);
			// Treasure quality is shifted down by two before the lookup, so a filter entry of 1
			// matches treasures of quality 3.
			if(xmlTreasure != null && value.IndexOf(xmlTreasure.quality - 2) != -1)
			{
				if(!tv.isSelected)
				{
					tv.isSelected = true;
					mDataProvider.UpdateItem(tv);
					ChangeTreasure(tv);
				}
			}
			else
			{
				if(tv.isSelected)
				{
					tv.isSelected = false;
					mDataProvider.UpdateItem(tv);
					ChangeTreasure(tv);
				}
			}
		}
	}
	
	private void ChangeDirect(DirectCheckValue value)
	{
		if(value.isSelected)
		{
			if(mSelectItems.IndexOf(value.direct) == -1)
			{
				mSelectItems.Add(value.direct);
				UpdateDirectText();
			}
		}
		else
		{
			if(mSelectItems.IndexOf(value.direct) != -1)
			{
				mSelectItems.Remove(value.direct);
				UpdateDirectText();
			}
		}
	}

	private void ChangeTreasure(TreasureCheckValue value)
	{
		if(value.isSelected)
		{
			if(mSelectItems.IndexOf(value.treasure) == -1)
			{
				mSelectItems.Add(value.treasure);
				UpdateTreasureText();
			}
		}
		else
		{
			if(mSelectItems.IndexOf(value.treasure) != -1)
			{
				mSelectItems.Remove(value.treasure);
				UpdateTreasureText();
			}
		}
	}

	/// <summary>
	/// Recomputes the totals from scratch over the whole selection. Each hero's sell_num is split
	/// into a price part and a soul part, each part is split again, and its third field is the
	/// per-unit amount; with third fields 50 and 5 and num 2, the hero adds 100 to price and 10 to
	/// soul.
	/// </summary>
	private void UpdateHeroText()
	{
		int price = 0;
		int soul = 0;
		for(int i = 0; i < mSelectItems.Count; i++)
		{
			HeroValue value = mSelectItems[i] as HeroValue;
			if(value != null)
			{
				XmlHero xmlHero = XmlModel.Get<XmlHero>(value.hero_id);
				string[] temp = xmlHero.sell_num.Split(ConstDefine.SEPARATOR_SIGN_VERTICAL_BAR);
				string[] pricePack = temp[0].Split(ConstDefine.SEPARATOR_SIGN_C);
				string[] soulPack = temp[1].Split(ConstDefine.SEPARATOR_SIGN_C);
				price += int.Parse(pricePack[2]) * value.num;
				soul += int.Parse(soulPack[2]) * value.num;
			}
		}
		mSelectLabel.text = mSelectItems.Count.ToString();
		mPriceLabel.text = price.ToString();
		mSoulLabel.text = soul.ToString();
	}

	private void UpdateDirectText()
	{
		int price = 0;
		for(int i = 0; i < mSelectItems.Count; i++)
		{
			DirectValue value = mSelectItems[i] as DirectValue;
			if(value != null)
			{
				XmlItemDirect xmlEquip = XmlModel.Get<XmlItemDirect>(value.item_id);
				price += xmlEquip.sell_num * value.num;
			}
		}
		mSelectLabel.text = mSelectItems.Count.ToString();
		mPriceLabel.text = price.ToString();
	}

	private void UpdateTreasureText()
	{
		int price = 0;
		for(int i = 0; i < mSelectItems.Count; i++)
		{
			TreasureValue value = mSelectItems[i] as TreasureValue;
			if(value != null)
			{
				XmlItemTreasure xmlEquip = XmlModel.Get<XmlItemTreasure>(value.item_id);
				price += xmlEquip.sell_num * value.num;
			}
		}
		mSelectLabel.text = mSelectItems.Count.ToString();
		mPriceLabel.text = price.ToString();
	}
	
	#endregion
	
	#region Public Methods

	private void Set(ListCollection dataProvider, GameObject renderer, int majorType)
	{
		mMajorType = majorType;
		mDataProvider = dataProvider;
		mItemRenderer = renderer;
		// CommitData reads these three fields, so all of them are assigned before InvalidNow.
		InvalidNow();
	}
	
	private void Clear()
	{
		mSelectItems.Clear();
		mSelectLabel.text = "0";
		mPriceLabel.text = "0";
	}
	
	private void Open()
	{
		// A fresh selection list is created on every open, since Close sets it to null.
		mSelectItems = new ArrayList();
		// The city bottom bar is hidden while the popup is open and is shown again in Close.
		ModuleManager.CityBottom.SetActive(false);
		PopupManager.AddPopup(gameObject, true, false, null);
	}
	
	private void Close()
	{
		Handler = null;
		mSelectItems = null;
		// Clearing mInstance makes the next Show build a new popup instead of reusing this one.
		mInstance = null;
		ModuleManager.CityBottom.SetActive(true);
		PopupManager.RemovePopup(gameObject, true);
	}
	
	/// <summary>
	/// Only the first call creates and opens the popup. Later calls while it is open replace the
	/// handler and data on the same instance and keep the current selection.
	/// </summary>
	public static void Show(ListCollection dataProvider, GameObject renderer, int majorType, EventHandler handler)
	{
		if(mInstance == null)
		{
			GameObject go = AssetManager.LoadAtControls(AssetName.SELL_ITEM_POPUP) as GameObject;
			GameObject popup = Instantiate(go) as GameObject;
			mInstance = popup.GetComponent<SellItemPopup>();
			mInstance.Open();
		}
		mInstance.Handler = handler;
		mInstance.Set(dataProvider, renderer, majorType);
	}

	public static void Reset()
	{
		if(mInstance != null)
		{
			mInstance.Clear();
		}
	}
	
	public static void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();
		}
	}
	
	#endregion
}
