/*
 * Keeps the bag's list views and sends bag actions to the server. Do* methods push requests
 * through SocketManager. The constructor registers a callback for each matching reply, which
 * checks the result and then notifies observers or shows alerts. Four ListCollections are built
 * lazily by the GetAll* methods, patched by the Update* methods and discarded by Clear. After
 * Clear, the next GetAll* call rebuilds them from GlobalModel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BagModel : Model
{
	/// <summary>
	/// A one-shot request read by GetAllDirect. When it is 1, the first item with minor_type 8
	/// moves to the front, and the value is reset to 0.
	/// </summary>
	public static int SortType;

	private GlobalModel mGlobalModel;

	private SocketManager mSocketManager;

	private ListCollection mDirectCollection;

	private ListCollection mTreasureCollection;

	private ListCollection mDirectSellCollection;

	private ListCollection mTreasureSellCollection;

	public BagModel()
	{
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mSocketManager = SocketManager.GetInstance();
		// Each callback's number pair matches the PushMessage pair used by the Do* method that
		// sends that request.
		mSocketManager.RegisterCallback(3, 5, new SocketCallback(SellItemCallback), true);
		mSocketManager.RegisterCallback(3, 8, new SocketCallback(ExpandBagCallback), true);
		mSocketManager.RegisterCallback(3, 13, new SocketCallback(UseDirectCallback), true);
		mSocketManager.RegisterCallback(3, 15, new SocketCallback(StrengthenTreasureCallback), true);
		mSocketManager.RegisterCallback(3, 16, new SocketCallback(RefineTreasureCallback), true);
		mSocketManager.RegisterCallback(38, 1, new SocketCallback(UseTreasureMapCallback), true);
	}

	/// <summary>
	/// Read by BagController to pick the starting tab: 0 for items, anything else for treasures.
	/// </summary>
	public static int DefaultOpen = 0;
	
	private void SellItemCallback(ASObject response, ASObject request)
	{
		// Only replies for bags 6 and 3 are handled; either one raises SellSucceed on success.
		int mBid = (int)request["bid"];
		if (mBid != 6 && mBid != 3)
		{
			return;
		}
		if (!ActionResult.Check(response, true))
		{
			return;
		}
		else
		{
			if (mBid == 6)
			{
				NotifyAnObserver("SellSucceed", null);
			}
			else if (mBid == 3)
			{
				NotifyAnObserver("SellSucceed", null);
			}
			return;
		}
	}

	/// <summary>
	/// On success, the local maximum grows by the config step before observers are notified, so a
	/// capacity refresh reads the new value. For example, max_direct 40 with each 5 becomes 45.
	/// </summary>
	private void ExpandBagCallback(ASObject response, ASObject request)
	{
		int mBid = (int)request["bid"];
		if (mBid != 6 && mBid != 3)
		{
			return;
		}
		if (!ActionResult.Check(response, true))
		{
			return;
		}
		else
		{
			if (mBid == 6)
			{
				XmlBagAdd directBagAdd = XmlModel.Get<XmlBagAdd>(6);
				mGlobalModel.User.max_direct += directBagAdd.each;
			}
			else
			{
				XmlBagAdd treasureBagAdd = XmlModel.Get<XmlBagAdd>(3);
				mGlobalModel.User.max_treasure += treasureBagAdd.each;
			}
			NotifyAnObserver("ExpandSucceed", null);
			return;
		}
	}

	private void UseDirectCallback(ASObject response, ASObject request)
	{
		// DoUseDirect never sets "type", so a request carrying it is left alone here.
		if (request.ContainsKey("type"))
		{
			return;
		}
		if (!ActionResult.Check(response["actionResult"], true))
		{
			return;
		}
		List<ResourceValue> resourceValues = ObjectHelper.Get<List<ResourceValue>>(response["list"]);
		// A single silver, gold, order or "endurace" reward shows a short label; any other single
		// reward, or several rewards, opens RewardPopup.
		if (resourceValues.Count == 1)
		{
			if (resourceValues[0].ctype == "silver")
			{
				LabelAlert.Show(string.Concat("您獲得了 ", resourceValues[0].num, " 銀幣"), null);
			}
			else if (resourceValues[0].ctype == "gold")
			{
				LabelAlert.Show(string.Concat("您獲得了 ", resourceValues[0].num, " 元寶"), null);
			}
			else if (resourceValues[0].ctype == "order")
			{
				LabelAlert.Show(string.Concat("您獲得了 ", resourceValues[0].num, " 點體力"), null);
			}
			else if (resourceValues[0].ctype != "endurace")
			{
				RewardPopup.Show(resourceValues, null, string.Empty, 95, 0, "確 定");
			}
			else
			{
				LabelAlert.Show(string.Concat("您獲得了 ", resourceValues[0].num, " 點耐力"), null);
			}
		}
		else
		{
			RewardPopup.Show(resourceValues, null, string.Empty, 95, 0, "確 定");
		}
		NotifyAnObserver("UseItemSucceed", null);
	}

	private void StrengthenTreasureCallback(ASObject response, ASObject request)
	{
		if (!ActionResult.Check(response["actionResult"], true))
		{
			return;
		}
		// The reply is merged into GlobalModel, and the instance UpdateTreasure returns is what
		// observers receive.
		TreasureValue treasureValue = ObjectHelper.Get<TreasureValue>(response["datavo"]);
		treasureValue = this.mGlobalModel.UpdateTreasure(treasureValue);
		NotifyAnObserver("StrengthenSucceed", treasureValue);
	}

	private void RefineTreasureCallback(ASObject response, ASObject request)
	{
		// The result is read first, so its msg can be shown here when the check fails.
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (!ActionResult.Check(response["actionResult"], false))
		{
			LabelAlert.Show(result.msg, null);
			return;
		}
		TreasureValue treasureValue = ObjectHelper.Get<TreasureValue>(response["datavo"]);
		treasureValue = this.mGlobalModel.UpdateTreasure(treasureValue);
		NotifyAnObserver("RefineSucceed", treasureValue);
	}

	private void UseTreasureMapCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (!ActionResult.Check(response["actionResult"], false))
		{
			LabelAlert.Show(result.msg, null);
			return;
		}
		// The map model is marked as captain and loaded with the full reply before its module
		// opens.
		TreasureMapModel treasureMapModel = ModelManager.GetModel<TreasureMapModel>();
		treasureMapModel.IsCaptain = true;
		treasureMapModel.SetData(response);
		ModuleManager.Show("TreasureMap");
	}

	/// <summary>
	/// These four lookups are linear scans by etid. They return null when the cache is not built or
	/// no entry matches.
	/// </summary>
	private DirectValue GetDirectByTID(int tid)
	{
		if (this.mDirectCollection != null)
		{
			for (int i = 0; i < this.mDirectCollection.Count; i++)
			{
				DirectValue item = this.mDirectCollection[i] as DirectValue;
				if (item.etid == tid)
				{
					return item;
				}
			}
		}
		return null;
	}

	private DirectCheckValue GetDirectSellByTID(int tid)
	{
		if (this.mDirectSellCollection != null)
		{
			for (int i = 0; i < this.mDirectSellCollection.Count; i++)
			{
				DirectCheckValue item = this.mDirectSellCollection[i] as DirectCheckValue;
				if (item.direct.etid == tid)
				{
					return item;
				}
			}
		}
		return null;
	}

	private TreasureValue GetTreasureByTID(int tid)
	{
		if (this.mTreasureCollection != null)
		{
			for (int i = 0; i < this.mTreasureCollection.Count; i++)
			{
				TreasureValue item = this.mTreasureCollection[i] as TreasureValue;
				if (item.etid == tid)
				{
					return item;
				}
			}
		}
		return null;
	}

	private TreasureCheckValue GetTreasureSellByTID(int tid)
	{
		if (this.mTreasureSellCollection != null)
		{
			for (int i = 0; i < this.mTreasureSellCollection.Count; i++)
			{
				TreasureCheckValue item = this.mTreasureSellCollection[i] as TreasureCheckValue;
				if (item.treasure.etid == tid)
				{
					return item;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Does nothing before GetAllDirect builds the cache. An unknown etid is appended, a cached
	/// entry whose num is 0 is removed, and any other cached entry is refreshed through UpdateItem.
	/// </summary>
	public void UpdateDirect(DirectValue direct)
	{
		if (this.mDirectCollection == null)
		{
			return;
		}
		DirectValue directByTID = this.GetDirectByTID(direct.etid);
		if (directByTID == null)
		{
			this.mDirectCollection.Add(direct);
		}
		else if (directByTID.num != 0)
		{
			this.mDirectCollection.UpdateItem(directByTID);
		}
		else
		{
			this.mDirectCollection.Remove(directByTID);
		}
	}

	public void UpdateDirectForSell(DirectValue direct)
	{
		if (this.mDirectSellCollection == null)
		{
			return;
		}
		DirectCheckValue directSellByTID = this.GetDirectSellByTID(direct.etid);
		if (directSellByTID == null)
		{
			// New entries join the sell list only when the config marks them sell_able == 1,
			// matching GetAllDirectForSell.
			if (XmlModel.Get<XmlItemDirect>(direct.item_id).sell_able != 1)
			{
				return;
			}
			directSellByTID = new DirectCheckValue()
			{
				direct = direct
			};
			this.mDirectSellCollection.Add(directSellByTID);
		}
		else if (directSellByTID.direct.num != 0)
		{
			this.mDirectSellCollection.UpdateItem(directSellByTID);
		}
		else
		{
			this.mDirectSellCollection.Remove(directSellByTID);
		}
	}

	public void UpdateTreasure(TreasureValue treasure)
	{
		if (this.mTreasureCollection == null)
		{
			return;
		}
		TreasureValue treasureByTID = this.GetTreasureByTID(treasure.etid);
		if (treasureByTID == null)
		{
			this.mTreasureCollection.Add(treasure);
		}
		else if (treasureByTID.num != 0)
		{
			this.mTreasureCollection.UpdateItem(treasureByTID);
		}
		else
		{
			this.mTreasureCollection.Remove(treasureByTID);
		}
	}

	public void UpdateTreasureForSell(TreasureValue treasure)
	{
		if (this.mTreasureSellCollection == null)
		{
			return;
		}
		TreasureCheckValue treasureSellByTID = this.GetTreasureSellByTID(treasure.etid);
		if (treasureSellByTID == null)
		{
			// Treasures with hpos above 0, or without sell_able == 1, are never added, matching
			// GetAllTreasureForSell.
			if (treasure.hpos > 0 || XmlModel.Get<XmlItemTreasure>(treasure.item_id).sell_able != 1)
			{
				return;
			}
			treasureSellByTID = new TreasureCheckValue()
			{
				treasure = treasure
			};
			this.mTreasureSellCollection.Add(treasureSellByTID);
		}
		else if (treasureSellByTID.treasure.num != 0)
		{
			this.mTreasureSellCollection.UpdateItem(treasureSellByTID);
		}
		else
		{
			this.mTreasureSellCollection.Remove(treasureSellByTID);
		}
	}

	/// <summary>
	/// Each Do* method packs its fields into an ASObject and pushes it. The reply arrives in the
	/// callback registered for the same number pair.
	/// </summary>
	public void DoSellItem(int majorType, string istr)
	{
		ASObject request = new ASObject();
		request["bid"] = majorType;
		request["istr"] = istr;
		this.mSocketManager.PushMessage(3, 5, request);
	}

	public void DoExpandBag(int majorType)
	{
		ASObject request = new ASObject();
		request["bid"] = majorType;
		this.mSocketManager.PushMessage(3, 8, request);
	}

	public void DoUseDirect(int tid, int num, int inkey = 0)
	{
		ASObject request = new ASObject();
		request["etid"] = tid;
		request["num"] = num;
		request["inkey"] = inkey;
		this.mSocketManager.PushMessage(3, 13, request);
	}

	public void DoStrengthen(int tid, string istr)
	{
		ASObject request = new ASObject();
		request["etid"] = tid;
		request["istr"] = istr;
		this.mSocketManager.PushMessage(3, 15, request);
	}

	public void DoRefine(int tid)
	{
		ASObject request = new ASObject();
		request["etid"] = tid;
		this.mSocketManager.PushMessage(3, 16, request);
	}

	public void DoUseTreasureMap(int itemID)
	{
		ASObject request = new ASObject();
		request["item_id"] = itemID;
		this.mSocketManager.PushMessage(38, 1, request);
	}

	public ListCollection GetAllDirect()
	{
		// The first call wraps GlobalModel.Direct and sorts it with DirectComparer; later calls
		// return the same cached collection.
		if (this.mDirectCollection == null)
		{
			List<DirectValue> directs = this.mGlobalModel.Direct;
			this.mDirectCollection = new ListCollection(directs);
			((ArrayList)this.mDirectCollection).Sort(DirectComparer.Instance);
		}
		if (BagModel.SortType == 1)
		{
			BagModel.SortType = 0;
			for (int i = 0; i < this.mDirectCollection.Count; i++)
			{
				DirectValue item = this.mDirectCollection[i] as DirectValue;
				XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect>(item.item_id);
				if (xmlItemDirect != null && xmlItemDirect.minor_type == 8)
				{
					// If the first minor_type 8 item is already at index 0, nothing moves. If it
					// sits at index 4, it is removed and reinserted at 0, and the entries at 0 to
					// 3 shift to 1 to 4.
					if (i == 0)
					{
						break;
					}
					this.mDirectCollection.RemoveAt(i);
					this.mDirectCollection.Insert(0, item);
					break;
				}
			}
		}
		return this.mDirectCollection;
	}

	public ListCollection GetAllTreasures()
	{
		if (this.mTreasureCollection == null)
		{
			List<TreasureValue> treasures = this.mGlobalModel.Treasures;
			this.mTreasureCollection = new ListCollection(treasures);
			((ArrayList)this.mTreasureCollection).Sort(TreasureComparer.Instance);
		}
		return this.mTreasureCollection;
	}

	public ListCollection GetAllDirectForSell()
	{
		if (this.mDirectSellCollection == null)
		{
			List<DirectValue> directs = this.mGlobalModel.Direct;
			// List.Sort reorders the list returned by GlobalModel.Direct in place, before the
			// sellable entries are wrapped.
			directs.Sort(DirectValueComparer.Instance);
			this.mDirectSellCollection = new ListCollection();
			for (int i = 0; i < directs.Count; i++)
			{
				XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect>(directs[i].item_id);
				if (xmlItemDirect.sell_able == 1)
				{
					DirectCheckValue directCheckValue = new DirectCheckValue()
					{
						direct = directs[i]
					};
					this.mDirectSellCollection.Add(directCheckValue);
				}
			}
		}
		else
		{
			// On later calls, every checkbox is cleared, so the popup opens with nothing selected.
			for (int j = 0; j < this.mDirectSellCollection.Count; j++)
			{
				DirectCheckValue item = this.mDirectSellCollection[j] as DirectCheckValue;
				item.isSelected = false;
			}
		}
		return this.mDirectSellCollection;
	}

	public ListCollection GetAllTreasureForSell()
	{
		if (this.mTreasureSellCollection == null)
		{
			List<TreasureValue> treasures = this.mGlobalModel.Treasures;
			treasures.Sort(TreasureValueComparer.Instance);
			this.mTreasureSellCollection = new ListCollection();
			for (int i = 0; i < treasures.Count; i++)
			{
				if (treasures[i].hpos <= 0)
				{
					XmlItemTreasure xmlItemTreasure = XmlModel.Get<XmlItemTreasure>(treasures[i].item_id);
					if (xmlItemTreasure.sell_able == 1)
					{
						TreasureCheckValue treasureCheckValue = new TreasureCheckValue()
						{
							treasure = treasures[i],
							isSelected = false
						};
						this.mTreasureSellCollection.Add(treasureCheckValue);
					}
				}
			}
		}
		else
		{
			// Same reset as the item sell list.
			for (int j = 0; j < this.mTreasureSellCollection.Count; j++)
			{
				TreasureCheckValue item = this.mTreasureSellCollection[j] as TreasureCheckValue;
				item.isSelected = false;
			}
		}
		return this.mTreasureSellCollection;
	}

	/// <summary>
	/// Empties and nulls all four caches. Until the next GetAll* call, the Update* methods return
	/// without doing anything.
	/// </summary>
	public void Clear()
	{
		if (this.mDirectCollection != null)
		{
			this.mDirectCollection.Clear();
			this.mDirectCollection = null;
		}
		if (this.mTreasureCollection != null)
		{
			this.mTreasureCollection.Clear();
			this.mTreasureCollection = null;
		}
		if (this.mDirectSellCollection != null)
		{
			this.mDirectSellCollection.Clear();
			this.mDirectSellCollection = null;
		}
		if (this.mTreasureSellCollection != null)
		{
			this.mTreasureSellCollection.Clear();
			this.mTreasureSellCollection = null;
		}
	}
}
