/*
 * Runs the bag screen. It builds three tabs (items, treasures and a collection view), wires their
 * toggles, buttons and list events, and turns player actions into BagModel requests. Start must
 * run InitializeView before InitializeEvent, because the handlers attach to widgets that
 * InitializeView looks up. GlobalModel item and treasure updates are forwarded into BagModel's
 * cached lists. BagModel success notices then refresh the capacity label. OnDestroy detaches every
 * observer, clears the model caches and resets BagModel.DefaultOpen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BagController : MonoBehaviour
{
	private UIToggle mTabDirect;

	private UIToggle mTabTreasure;

	private UILabel mLabelCapacity;

	private UIButton mButtonExpand;

	private UIButton mButtonSell;

	private UIPanel mListPanel;

	private UIListContent mListContent;

	/// <summary>
	/// Created by UseDirect the first time it is needed, then reused and only reactivated.
	/// </summary>
	private BagUseWindowController mUseController;

	/// <summary>
	/// Created lazily by UseDirect in the same way as mUseController.
	/// </summary>
	private BagSelectRewardWindowController mSelectController;

	private BagModel mBagModel;

	private GlobalModel mGlobalModel;

	private GameObject mBottom;

	private UIToggle mTabTreasureCollect;

	private TreasureBuffController mTreasureBuff;

	private GameObject mTreasureFlag;

	private GameObject mCollectFlag;

	/// <summary>
	/// Bag id of the last list tab shown: 6 for items and 3 for treasures, as in the sell and
	/// expand requests. It stays 0 until a list tab has opened. OnChangeTreasureCollect reads it to
	/// restore that tab when the collection tab is refused.
	/// </summary>
	private int mBagFlag;

	public BagController()
	{
	}

	protected void Start()
	{
		this.InitializeView();
		this.InitializeEvent();
		// Badges are only evaluated when the navigation flag "Bag" is set.
		if (NavigationHelper.HasFlag("Bag"))
		{
			this.CheckTreasureFlag();
			this.CheckTreasureInsertFlag();
		}
	}

	protected void OnDestroy()
	{
		// mBagModel is set only by InitializeEvent, so this block also covers the case where setup
		// never ran.
		if (this.mBagModel != null)
		{
			if (NavigationHelper.HasFlag("Bag"))
			{
				NavigationHelper.RemoveFlag("Bag");
			}
			if (NavigationHelper.HasNewFlag("Bag"))
			{
				NavigationHelper.RemoveNew("Bag");
			}
			NavigationHelper.RemoveDirectNew();
			NavigationHelper.RemoveTreasureNew();
			// Dropping the model's cached collections makes the next opening rebuild them from
			// GlobalModel.
			this.mBagModel.Clear();
			this.mBagModel.RemoveObserver("StrengthenSucceed", new NotificationObserver(this.OnStrengthenSucceed));
			this.mBagModel.RemoveObserver("SellSucceed", new NotificationObserver(this.OnSellSucceed));
			this.mBagModel.RemoveObserver("ExpandSucceed", new NotificationObserver(this.OnExpandSucceed));
			this.mBagModel = null;
		}
		if (this.mGlobalModel != null)
		{
			this.mGlobalModel.RemoveObserver("UpdateDirect", new NotificationObserver(this.OnUpdateDirect));
			this.mGlobalModel.RemoveObserver("UpdateTreasure", new NotificationObserver(this.OnUpdateTreasure));
			this.mGlobalModel = null;
		}
		// Resets to 0 so the next opening selects the items tab unless DefaultOpen is set again
		// beforehand.
		BagModel.DefaultOpen = 0;
	}

	private void InitializeView()
	{
		Transform transforms = base.transform.Find("Menu");
		this.mButtonExpand = UnityHelper.Get<UIButton>(transforms, "ButtonExpand");
		UIGrid tabGrid = UnityHelper.Get<UIGrid>(transforms, "Tab");
		this.mTabDirect = ToggleTabController.Show(tabGrid.transform, "道具", 1, 156, 66);
		this.mTabDirect.value = true;
		this.mTabTreasure = ToggleTabController.Show(tabGrid.transform, "寶物", 1, 156, 66);
		this.mTabTreasureCollect = ToggleTabController.Show(tabGrid.transform, "奇珍異寶", 1, 156, 66);
		// The collection tab is shown exactly when Config.IsHideNewModules is true.
		this.mTabTreasureCollect.gameObject.SetActive(Config.IsHideNewModules);
		// Tabs are added in the order items, treasures, collection; repositionNow makes the grid
		// lay them out again.
		tabGrid.repositionNow = true;
		this.mButtonSell = UnityHelper.Get<UIButton>(transforms, "ButtonSell");
		this.mLabelCapacity = UnityHelper.Get<UILabel>(base.transform, "Bottom/LabelCapacity");
		this.mListPanel = UnityHelper.Get<UIPanel>(base.transform, "ListPanel");
		this.mListContent = this.mListPanel.GetComponentInChildren<UIListContent>();
		this.mListContent.eventHandler = new TypeEventHandler(this.OnTriggerEvent);
		// The clip height is the screen height minus 416 plus 30, and y is shifted down by half of
		// it so the top edge stays put. For example, RealHeight 960 gives w = 574 and y = -287.
		Vector4 clipRegion = this.mListPanel.baseClipRegion;
		clipRegion.w = Config.RealHeight - 416f + 30f;
		clipRegion.y = -clipRegion.w / 2f;
		this.mListPanel.baseClipRegion = clipRegion;
		// DefaultOpen 0 selects the items tab; any other value selects the treasure tab.
		this.mTabDirect.value = BagModel.DefaultOpen == 0;
		this.mTabTreasure.value = !(BagModel.DefaultOpen == 0);
		this.mBottom = UnityHelper.GetObject(base.transform, "Bottom");
		this.mTreasureBuff = UnityHelper.Get<TreasureBuffController>(base.transform, "TreasureCollectfPanel");
		// The badges are child objects named "Flag" under each tab.
		this.mTreasureFlag = UnityHelper.GetObject(this.mTabTreasure, "Flag");
		this.mCollectFlag = UnityHelper.GetObject(this.mTabTreasureCollect, "Flag");
	}

	private void InitializeEvent()
	{
		this.mBagModel = ModelManager.GetModel<BagModel>();
		this.mBagModel.AddObserver("StrengthenSucceed", new NotificationObserver(this.OnStrengthenSucceed));
		this.mBagModel.AddObserver("SellSucceed", new NotificationObserver(this.OnSellSucceed));
		this.mBagModel.AddObserver("ExpandSucceed", new NotificationObserver(this.OnExpandSucceed));
		this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
		this.mGlobalModel.AddObserver("UpdateDirect", new NotificationObserver(this.OnUpdateDirect));
		this.mGlobalModel.AddObserver("UpdateTreasure", new NotificationObserver(this.OnUpdateTreasure));
		EventDelegate.Add(this.mButtonSell.onClick, new EventDelegate.Callback(this.OnClickSell));
		EventDelegate.Add(this.mButtonExpand.onClick, new EventDelegate.Callback(this.OnClickExpand));
		EventDelegate.Add(this.mTabDirect.onChange, new EventDelegate.Callback(this.OnChangeDirect));
		EventDelegate.Add(this.mTabTreasure.onChange, new EventDelegate.Callback(this.OnChangeTreasure));
		EventDelegate.Add(this.mTabTreasureCollect.onChange, new EventDelegate.Callback(this.OnChangeTreasureCollect));
	}

	private void CheckTreasureFlag()
	{
		// Turns the treasure badge on as soon as one treasure is new. This method never turns the
		// badge off.
		List<TreasureValue> list = this.mGlobalModel.Treasures;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].isNew)
			{
				this.mTreasureFlag.SetActive(true);
				break;
			}
		}
	}

	private void CheckCollectFlag()
	{
		// The badge is left untouched unless the player holds at least 115 of direct item 12093
		// and meets the level required by the "TreasureCollect" open condition.
		DirectValue direct = this.mGlobalModel.GetDirectByID(12093);
		if (direct == null || direct.num < 115)
		{
			return;
		}
		XmlOpenConditions xmlOpenConditions = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
		if (xmlOpenConditions == null)
		{
			return;
		}
		UserValue user = this.mGlobalModel.User;
		if (user.level >= xmlOpenConditions.open_point)
		{
			List<CollectInfoVO> treasuresCollect = this.mGlobalModel.TreasuresCollect;
			for (int i = 0; i < treasuresCollect.Count; i++)
			{
				// This is true when an entry has activate == 1 or redDot == 1; the first such
				// entry lights the badge.
				if ((treasuresCollect[i].activate == 1 ? true : treasuresCollect[i].redDot == 1))
				{
					this.mCollectFlag.SetActive(true);
					break;
				}
			}
		}
	}

	private void CheckTreasureInsertFlag()
	{
		// If the badge is already on from new treasures, it stays on; otherwise it is
		// shown when a treasure can be inserted.
		this.mTreasureFlag.SetActive((this.mTreasureFlag.activeSelf ? true : this.mGlobalModel.isHasTreasureCanInsert));
	}

	private void OnStrengthenSucceed(object data)
	{
		// Rebinds the list to the treasure cache, then recounts capacity from the new
		// DataProvider.
		this.mListContent.DataProvider = this.mBagModel.GetAllTreasures();
		this.UpdateCapactiy();
	}

	private void OnRefineSucceed(object data)
	{
	}

	private void OnSellSucceed(object data)
	{
		SellItemPopup.Reset();
		this.UpdateCapactiy();
	}

	private void OnExpandSucceed(object data)
	{
		LabelAlert.Show("擴儲成功", null);
		this.UpdateCapactiy();
	}

	private void OnUpdateDirect(object data)
	{
		// Each update goes to both the bag list and the sell list; each call returns at once if
		// that cache has not been built.
		DirectValue direct = data as DirectValue;
		this.mBagModel.UpdateDirect(direct);
		this.mBagModel.UpdateDirectForSell(direct);
	}

	private void OnUpdateTreasure(object data)
	{
		TreasureValue treasure = data as TreasureValue;
		this.mBagModel.UpdateTreasure(treasure);
		this.mBagModel.UpdateTreasureForSell(treasure);
	}

	/// <summary>
	/// Each expand entry is a "capacity,cost" string. The entry whose capacity equals the current
	/// maximum plus one step is priced in a confirm dialog, and only button 1 sends the request.
	/// For example, with max_direct 40 and each 5, an entry "45,100" is offered at 100. If no entry
	/// matches, nothing appears; each matching entry opens its own dialog.
	/// </summary>
	private void OnClickExpand()
	{
		UserValue user = GlobalModel.GetUser();
		if (this.mTabDirect.value)
		{
			XmlBagAdd bagAdd = XmlModel.Get<XmlBagAdd>(6);
			// Once the maximum from config is reached, no price lookup is attempted.
			if (user.max_direct >= bagAdd.max)
			{
				LabelAlert.Show("攜帶數量已達上限，無法繼續購買", null);
				return;
			}
			for (int i = 0; i < bagAdd.expand.Length; i++)
			{
				if (bagAdd.expand[i] != string.Empty)
				{
					string[] strArrays = bagAdd.expand[i].Split(new char[] { ',' });
					if (int.Parse(strArrays[0]) == user.max_direct + bagAdd.each)
					{
						Alert.Show(string.Concat(new object[] { "購買", bagAdd.each, "個道具背包攜帶數量\n需要花費", int.Parse(strArrays[1]), "元寶" }), string.Empty, 3u, null, (uint detail) => {
							if (detail == 1u)
							{
								this.mBagModel.DoExpandBag(6);
							}
						});
					}
				}
			}
		}
		else if (this.mTabTreasure.value)
		{
			// Same flow as the items branch, using config 3 and max_treasure.
			XmlBagAdd xmlBagAdd = XmlModel.Get<XmlBagAdd>(3);
			if (user.max_treasure >= xmlBagAdd.max)
			{
				LabelAlert.Show("攜帶數量已達上限，無法繼續購買", null);
				return;
			}
			for (int j = 0; j < xmlBagAdd.expand.Length; j++)
			{
				if (xmlBagAdd.expand[j] != string.Empty)
				{
					string[] strArrays1 = xmlBagAdd.expand[j].Split(new char[] { ',' });
					if (int.Parse(strArrays1[0]) == user.max_treasure + xmlBagAdd.each)
					{
						Alert.Show(string.Concat(new object[] { "購買", xmlBagAdd.each, "個寶物背包攜帶數量\n需要花費", int.Parse(strArrays1[1]), "元寶" }), string.Empty, 3u, null, (uint detail) => {
							if (detail == 1u)
							{
								this.mBagModel.DoExpandBag(3);
							}
						});
					}
				}
			}
		}
	}

	/// <summary>
	/// Opens the sell popup with the matching sell collection, row prefab and bag id. OnSellItems
	/// receives whatever the popup passes back.
	/// </summary>
	private void OnClickSell()
	{
		if (this.mTabDirect.value)
		{
			GameObject gameObject = AssetManager.LoadAtModule("BagDirectSellRenderer", "Bag");
			SellItemPopup.Show(this.mBagModel.GetAllDirectForSell(), gameObject, 6, new EventHandler(this.OnSellItems));
		}
		else if (this.mTabTreasure.value)
		{
			GameObject gameObject1 = AssetManager.LoadAtModule("BagTreasureSellRenderer", "Bag");
			SellItemPopup.Show(this.mBagModel.GetAllTreasureForSell(), gameObject1, 3, new EventHandler(this.OnSellItems));
		}
	}

	private void OnSellItems(object data)
	{
		ArrayList arrayLists = data as ArrayList;
		// A null or empty selection only shows an alert, and no request is sent.
		if (arrayLists == null || arrayLists.Count == 0)
		{
			LabelAlert.Show("還沒有選擇需要出售的物品", null);
			return;
		}
		if (this.mTabDirect.value)
		{
			this.SellDirect(arrayLists);
		}
		else if (this.mTabTreasure.value)
		{
			this.SellTreasure(arrayLists);
		}
	}

	/// <summary>
	/// Builds "etid:num|" for each DirectValue, keeping the trailing separator. For example, etid
	/// 11 ×3 and etid 12 ×1 give "11:3|12:1|". Elements of any other type are skipped.
	/// </summary>
	private void SellDirect(ArrayList list)
	{
		string empty = string.Empty;
		for (int i = 0; i < list.Count; i++)
		{
			DirectValue item = list[i] as DirectValue;
			if (item != null)
			{
				string str = empty;
				empty = string.Concat(new object[] { str, item.etid, ":", item.num, "|" });
			}
		}
		this.mBagModel.DoSellItem(6, empty);
	}

	/// <summary>
	/// Same format as SellDirect, built from TreasureValue entries and sent with bag id 3.
	/// </summary>
	private void SellTreasure(ArrayList list)
	{
		string empty = string.Empty;
		for (int i = 0; i < list.Count; i++)
		{
			TreasureValue item = list[i] as TreasureValue;
			if (item != null)
			{
				string str = empty;
				empty = string.Concat(new object[] { str, item.etid, ":", item.num, "|" });
			}
		}
		this.mBagModel.DoSellItem(3, empty);
	}

	/// <summary>
	/// Dispatches on the config minor_type. 7 opens the reward-choice window, and 8 sends a
	/// treasure map request by item_id. Otherwise the required item is checked first. Then 5 opens
	/// renaming, a stack of one is used at once, types 1, 3 and 6 with more than one open the use
	/// window, and everything else uses one. Unknown item ids do nothing.
	/// </summary>
	private void UseDirect(DirectValue value)
	{
		XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect>(value.item_id);
		if (xmlItemDirect == null)
		{
			return;
		}
		if (xmlItemDirect.minor_type == 7)
		{
			if (this.mSelectController == null)
			{
				GameObject gameObject = AssetManager.LoadAtModule("BagSelectRewardWindow", "Bag");
				GameObject gameObjects = UnityEngine.Object.Instantiate(gameObject) as GameObject;
				// Assigning transform.parent keeps the world scale, so the local scale is reset to
				// one after reparenting.
				gameObjects.transform.parent = base.transform;
				gameObjects.transform.localScale = Vector3.one;
				this.mSelectController = gameObjects.GetComponent<BagSelectRewardWindowController>();
			}
			this.mSelectController.gameObject.SetActive(true);
			this.mSelectController.Data = value;
		}
		else if (xmlItemDirect.minor_type != 8)
		{
			// If need_item is set and the player lacks it, an alert is shown and nothing is used.
			// Items with buy_shop above 0 get ItemAlert for the missing item; the rest get a plain
			// alert naming it.
			if (xmlItemDirect.need_item != 0)
			{
				DirectValue directByID = this.mGlobalModel.GetDirectByID(xmlItemDirect.need_item);
				if (directByID == null)
				{
					XmlItemDirect xmlItemDirect1 = XmlModel.Get<XmlItemDirect>(xmlItemDirect.need_item);
					if (xmlItemDirect1.buy_shop <= 0)
					{
						Alert.Show(string.Concat("需要1個", xmlItemDirect1.name), string.Empty, 1u, null, null);
					}
					else
					{
						ItemAlert.Show(ItemAlert.OTHERS, xmlItemDirect1.id);
					}
					return;
				}
			}
			if (xmlItemDirect.minor_type == 5)
			{
				ChangeNamePopup.Show();
			}
			else if (value.num <= 1)
			{
				this.mBagModel.DoUseDirect(value.etid, 1, 0);
			}
			else if (xmlItemDirect.minor_type == 1 || xmlItemDirect.minor_type == 3 || xmlItemDirect.minor_type == 6)
			{
				if (this.mUseController == null)
				{
					GameObject gameObject1 = AssetManager.LoadAtModule("BagUseWindow", "Bag");
					GameObject gameObjects1 = UnityEngine.Object.Instantiate(gameObject1) as GameObject;
					gameObjects1.transform.parent = base.transform;
					gameObjects1.transform.localScale = Vector3.one;
					this.mUseController = gameObjects1.GetComponent<BagUseWindowController>();
				}
				this.mUseController.gameObject.SetActive(true);
				this.mUseController.Data = value;
			}
			else
			{
				this.mBagModel.DoUseDirect(value.etid, 1, 0);
			}
		}
		else
		{
			this.mBagModel.DoUseTreasureMap(value.item_id);
		}
	}

	private void OnChangeDirect()
	{
		// onChange fires both when a tab turns on and when it turns off; only the tab turning on
		// rebuilds the view.
		if (this.mTabDirect.value)
		{
			this.mListPanel.gameObject.SetActive(true);
			this.mButtonSell.gameObject.SetActive(true);
			this.mButtonExpand.gameObject.SetActive(true);
			// The renderer is assigned before DataProvider, so the new rows use the item prefab.
			this.mListContent.ItemRenderer = AssetManager.LoadAtModule("BagDirectRenderer", "Bag");
			this.mListContent.DataProvider = this.mBagModel.GetAllDirect();
			this.mListContent.InvalidAnimateNow(1);
			this.mBottom.SetActive(true);
			// Runs after DataProvider is set, because the label counts the rows in it.
			this.UpdateCapactiy();
			this.mTreasureBuff.gameObject.SetActive(false);
			this.mBagFlag = 6;
		}
	}

	private void OnChangeTreasure()
	{
		if (this.mTabTreasure.value)
		{
			this.mListPanel.gameObject.SetActive(true);
			this.mButtonSell.gameObject.SetActive(true);
			this.mButtonExpand.gameObject.SetActive(true);
			this.mListContent.ItemRenderer = AssetManager.LoadAtModule("BagTreasureRenderer", "Bag");
			this.mListContent.DataProvider = this.mBagModel.GetAllTreasures();
			this.mListContent.InvalidAnimateNow(1);
			this.mBottom.SetActive(true);
			this.UpdateCapactiy();
			this.mTreasureBuff.gameObject.SetActive(false);
			// Opening the treasure tab clears its badge.
			this.mTreasureFlag.SetActive(false);
			this.mBagFlag = 3;
		}
	}

	/// <summary>
	/// Below the open level, the collection tab is switched back off and the tab recorded in
	/// mBagFlag is switched back on. If mBagFlag is still 0, neither list tab is restored.
	/// Otherwise the buff panel replaces the list, buttons and bottom bar, and the collection badge
	/// is cleared.
	/// </summary>
	private void OnChangeTreasureCollect()
	{
		if (!this.mTabTreasureCollect.value)
		{
			return;
		}
		XmlOpenConditions xmlOpenConditions = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
		UserValue user = GlobalModel.GetUser();
		if (xmlOpenConditions.open_point > user.level)
		{
			LabelAlert.Show(string.Concat(xmlOpenConditions.name, xmlOpenConditions.point_out), null);
			UIToggledObjects component = this.mTabTreasureCollect.GetComponent<UIToggledObjects>();
			component.Set(false);
			if (this.mBagFlag == 6)
			{
				component = this.mTabDirect.GetComponent<UIToggledObjects>();
				component.Set(true);
				this.mTabDirect.value = true;
			}
			if (this.mBagFlag == 3)
			{
				component = this.mTabTreasure.GetComponent<UIToggledObjects>();
				component.Set(true);
				this.mTabTreasure.value = true;
			}
			return;
		}
		this.mTreasureBuff.gameObject.SetActive(true);
		this.mTreasureBuff.InvalidNow();
		this.mListPanel.gameObject.SetActive(false);
		this.mButtonSell.gameObject.SetActive(false);
		this.mButtonExpand.gameObject.SetActive(false);
		this.mBottom.SetActive(false);
		this.mCollectFlag.SetActive(false);
	}

	/// <summary>
	/// Shows the row count over the item capacity when the items tab is on; in every other case it
	/// shows the treasure capacity. For example, 12 rows with max_treasure 50 read "12/50". The
	/// count is list entries, not summed num.
	/// </summary>
	private void UpdateCapactiy()
	{
		UserValue user = GlobalModel.GetUser();
		if (this.mTabDirect.value)
		{
			this.mLabelCapacity.text = string.Concat(new object[] { "攜帶數: [00ff00]", this.mListContent.DataProvider.Count, "/", user.max_direct });
		}
		else
		{
			this.mLabelCapacity.text = string.Concat(new object[] { "攜帶數: [00ff00]", this.mListContent.DataProvider.Count, "/", user.max_treasure });
		}
	}

	/// <summary>
	/// Routes list and popup events by type string; unknown types are ignored. The treasure popup
	/// receives this method as its handler, so its "TreasureStrengthen" and "TreasureRefine" events
	/// come back here.
	/// </summary>
	private void OnTriggerEvent(string type, object data)
	{
		switch (type)
		{
			case "ClickItem":
				DirectPopup.Show(data);
				break;
			case "ClickTreasure":
				TreasurePopup.Show(data as TreasureValue, "Strengthen|Refine", new TypeEventHandler(this.OnTriggerEvent));
				break;
			case "UseItem":
				this.UseDirect(data as DirectValue);
				break;
			case "TreasureStrengthen":
				EquipPromotePopup.Show(EquipPromoteType.TreasureStrengthen, data as TreasureValue, null, null, 0);
				break;
			case "TreasureRefine":
				EquipPromotePopup.Show(EquipPromoteType.TreasureRefine, data as TreasureValue, null, null, 0);
				break;
		}
	}

	/// <summary>
	/// sender is the treasure to strengthen and data holds the material treasures, which must
	/// contain at least one entry. Their etids are comma-joined, so 5, 9 and 12 give "5,9,12".
	/// </summary>
	private void OnStrengthenTreasure(object sender, object data)
	{
		TreasureValue treasureValue = sender as TreasureValue;
		ArrayList arrayLists = data as ArrayList;
		string str = (arrayLists[0] as TreasureValue).etid.ToString();
		for (int i = 1; i < arrayLists.Count; i++)
		{
			str = string.Concat(str, ",", (arrayLists[i] as TreasureValue).etid);
		}
		this.mBagModel.DoStrengthen(treasureValue.etid, str);
	}

	private void OnRefineTreasure(object data)
	{
		TreasureValue treasureValue = data as TreasureValue;
		this.mBagModel.DoRefine(treasureValue.etid);
	}
}
