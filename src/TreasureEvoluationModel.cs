/*
 * Holds the evolution feature's state and its server traffic. Do methods push requests through the
 * socket singleton, and the callbacks registered in the constructor check each reply's action
 * result, store what it carries (platform level, last evolution result, store contents) and notify
 * observers by name. List builders turn config rows into ListCollections on demand: material slots
 * for a level, eligible treasures, failure and target rewards, and store items. The material list
 * is kept so UpdateMaterial can fill a slot in the same collection the screen shows.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureEvoluationModel : Model,IModel,ITreasureEvoluationModel
{
	private SocketManager mSocket;
	private GlobalModel mGlobalModel;
	
	private ListCollection mStoreItemCollection;
	private ListCollection mSoreItemCollection;
	private ListCollection mMaterialCollection;
	private TreasureEvoluationStoreValue mStoreValue;
	private TreasureEvoluationStoreItemValue mSelectedItem;
	private TreasureEvoluationListValue mEvolutionRewardValue;
	
	//所选择的材料
	public TreasureValue selectedTreasure;
	
	private int mPeiTaiLevel;
	
	
	public TreasureEvoluationModel():base()
	{
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mSocket = SocketManager.GetInstance();
		this.selectedTreasure = new TreasureValue();
		// Each reply code pairs with the request code a Do method below pushes: 46 open, 40
		// evolve, 37 store, 38 buy, 39 refresh, 47 chest.
		mSocket.RegisterCallback(3, 46, OnOpenTreasureEvoluationCallback, true);
		mSocket.RegisterCallback(3, 40, TreasureEvoluationCallback, true);
		
		mSocket.RegisterCallback(3, 37, OnOpenStoreCallback, true);
		mSocket.RegisterCallback(3, 38, OnBuyStoreItemCallback, true);
		mSocket.RegisterCallback(3, 39, OnRefreshStoreItemCallback, true);
        mSocket.RegisterCallback(3, 47, OnChangeTechnologyBoxCallback, true);
	}
	
	public ListCollection EvoluationTargetListCollection
	{
		get
		{
			return EvoluationTargetList();
		}
	}
	
	public ListCollection EvoluationFailedList(int EvoluationType)
	{
		return GetFailList(EvoluationType);
	}
	
	public ListCollection TreasureEvoluationListCollection
	{
		get
		{
			return GetTreasuresList();
		}
	}
	
	public TreasureValue SelectedTreasure
	{
		get
		{
			return this.selectedTreasure;
		}
		set
		{
			this.selectedTreasure = value;
		}
	}
	
	public void DoTreasureEvoluation(ASObject data)
	{
		mSocket.PushMessage(3, 40, data);
	}
	
	public void DoOpenTreasureEvoluation()
	{
		mSocket.PushMessage(3, 46, null);
	}
	
	public void DoOpenStore()
	{
		mSocket.PushMessage(3, 37, null);
	}
	
	public void DoBuyStoreItem(int sid, int id)
	{
		ASObject data = new ASObject();
		data["sid"] = sid;
		data["id"] = id;
		mSocket.PushMessage(3, 38, data);
	}
	
	public void DoRefreshStore(int from = 0)
	{
		ASObject data = new ASObject();
		mSocket.PushMessage(3, 39, data);
	}
	
	public void DoRefreshlStore(int from = 0)
	{
		ASObject data = new ASObject();
		data["from"] = from;
		mSocket.PushMessage(33, 12, data);
	}

    // 科技槽领取
    public void DoChangeTechnologyBox()
    {
        ASObject data = new ASObject();
        data["id"] = 1; // 科技宝箱ID(表里取)
        data["num"] = 1; // 个数
        mSocket.PushMessage(3, 47, data);
    }
	
	public int PeiTaiLevel
	{
		get
		{
			return mPeiTaiLevel;
		}
	}
	
	public TreasureEvoluationListValue EvolutionRewardValue
	{
		get
		{
			return mEvolutionRewardValue;
		}
	}
	
    /// <summary>
    /// The open reply carries lv, the platform level that the list builders and the screen's redraw
    /// read.
    /// </summary>
    private void OnOpenTreasureEvoluationCallback(ASObject response,ASObject request)
    {
		bool result = ActionResult.Check(response["actionResult"],ActionResult.Type.LABEL);
        if (result)
        {
			mPeiTaiLevel = (int)response["lv"];
			NotifyAnObserver("OPEN_TREASURE_EVOLUATION_SUCCEED",null);
        }
    }

	/// <summary>
	/// A passing reply replaces the stored result and level before notifying, so observers read the
	/// new EvolutionRewardValue; suc equal to 1 picks the success name, any other value the
	/// ordinary failure. A reply that fails the check sends TREASURE_EVOLUATION_TRUE_FAILED and
	/// keeps the previous result.
	/// </summary>
	private void TreasureEvoluationCallback(ASObject response, ASObject request)
	{
		bool result = ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL);
        if (result)
        {
			mEvolutionRewardValue = ObjectHelper.Get<TreasureEvoluationListValue>(response);
			mPeiTaiLevel = mEvolutionRewardValue.lv;
			if (mEvolutionRewardValue.suc == 1)
			{
				NotifyAnObserver("TreasureEvoluationSuccees", null);
			}
			else
			{
				NotifyAnObserver("TREASURE_EVOLUATION_FAILED", null);
			}
        }
		else
		{
			NotifyAnObserver("TREASURE_EVOLUATION_TRUE_FAILED", null);
		}
	}
	
	private void OnOpenStoreCallback(ASObject response,ASObject request)
	{
		bool result = ActionResult.Check(response["actionResult"],ActionResult.Type.LABEL);
        if (result)
        {
			mStoreValue = ObjectHelper.Get<TreasureEvoluationStoreValue>(response);
			NotifyAnObserver("OPEN_STORE_SUCCEED",null);
        }
	}
	
	/// <summary>
	/// The item chosen through UpdateSelected is marked as owned in the current collection, then
	/// the store is requested again so the stored contents refresh.
	/// </summary>
	private void OnBuyStoreItemCallback(ASObject response,ASObject request)
	{
		bool result = ActionResult.Check(response,ActionResult.Type.LABEL);
        if (result)
        {
			if (mSelectedItem!=null)
			{
				mSelectedItem.has = 1;
				mStoreItemCollection.UpdateItem(mSelectedItem);
			}
			DoOpenStore();
			LabelAlert.Show("兌換成功");
			NotifyAnObserver("BUY_STORE_ITEM_SUCCEED",null);
        }
	}
	
	private void OnRefreshStoreItemCallback(ASObject response,ASObject request)
	{
		bool result = ActionResult.Check(response["actionResult"],ActionResult.Type.LABEL);
        if (result)
        {
			LabelAlert.Show("重新整理成功");
			DoOpenStore();
        }
	}

    // 科技槽领取
    private void OnChangeTechnologyBoxCallback(ASObject response, ASObject request)
    {
        bool result = ActionResult.Check(response, ActionResult.Type.LABEL);
        if (result)
        {
            // 表中取奖励数据
            XmlTreasureBlankChest xmlBlankChest = XmlModel.Get<XmlTreasureBlankChest>(1);
            if (xmlBlankChest != null)
            {
                List<ResourceValue> successRewardList = new List<ResourceValue>();
                // gain holds pipe-separated bid:id:num entries, so "1:2:3|4:5:6" yields two
                // rewards. Without a chest row no popup appears, but observers are notified either
                // way.
                string[] gains = xmlBlankChest.gain.Split('|');
                for (int i = 0; i < gains.Length; i++)
                {
                    string[] gain = gains[i].Split(':');
                    ResourceValue value = new ResourceValue();
                    value.bid = int.Parse(gain[0]);
                    value.id = int.Parse(gain[1]);
                    value.num = int.Parse(gain[2]);
                    successRewardList.Add(value);
                }
                RewardPopup.Show(successRewardList, null, "[FFFF00]恭喜您獲得科技寶箱獎勵:");
            }
            NotifyAnObserver("CHANGE_TECHNOLOGY_BOX_SUCCEED", null);
        }
    }

	
	/** 获取列表*/
	private ListCollection GetStoreItemListCollection()
	{
		// Returns null until a store reply has arrived; otherwise each read of StoreItemCollection
		// clears the previous collection and builds a fresh one from shopList, so a caller holding
		// the old one sees it emptied.
		if (mStoreValue == null)
		{
			return null;
		}
		if (mStoreItemCollection!=null)
		{
			mStoreItemCollection.Clear();
			mStoreItemCollection = null;
		}
		
		List<TreasureEvoluationStoreItemValue> list = mStoreValue.shopList;
		mStoreItemCollection = new ListCollection();
		for (int i = 0; i < list.Count; i++) 
		{
			mStoreItemCollection.Add(list[i]);
		}
		return mStoreItemCollection;
	}
	
	public void UpdateSelected(TreasureEvoluationStoreItemValue value)
	{
		if (mSelectedItem != value)
		{
			mSelectedItem = value;
		}
	}
	
	/**获取宝物列表*/
	public ListCollection GetTreasuresList()
	{
		List<TreasureValue> treasures = mGlobalModel.Treasures;
		ListCollection list = new ListCollection();
		for (int i = 0; i < treasures.Count; i++)
		{
			XmlItemTreasure xmlTemp = XmlModel.Get<XmlItemTreasure>(treasures[i].item_id);
			// Keeps only treasures whose hpos, refine and level are all 0, whose config quality is
			// 4 and whose minor_type is 5 or 6, then sorts them with TreasureComparer.
			if (treasures[i].hpos == 0 && xmlTemp.quality == 4 && treasures[i].refine == 0 && treasures[i].level == 0)
			{
				if (xmlTemp.minor_type == 5 || xmlTemp.minor_type == 6 )
				{
					list.Add(treasures[i]);
				}
			}
		}
		list.Sort(TreasureComparer.Instance);
		return list;
	}
	
	public ListCollection GetFailList(int EvoluationType)
	{
		ListCollection list  = new ListCollection();
		XmlTreasureEvolved xmlTemp = XmlModel.Get<XmlTreasureEvolved>(EvoluationType);
		// fail_gain entries are pipe-separated bid,id,num triples, each converted with
		// ToValueByBID.
		string[] failPack = xmlTemp.fail_gain.Split('|');
		for (int i = 0; i < failPack.Length; i++)
		{
			string[] failItem = failPack[i].Split(',');
			ResourceValue value = new ResourceValue();
			value.bid = int.Parse(failItem[0]);
			value.id = int.Parse(failItem[1]);
			value.num = int.Parse(failItem[2]);
			list.Add(value.ToValueByBID());
		}
		return list;
	} 
	
	public ListCollection EvoluationTargetList()
	{
		ListCollection list = new ListCollection();
		XmlTreasureEvolved xmlTemp1 = XmlModel.Get<XmlTreasureEvolved>(1);
		// Always reads config row 1; each random entry becomes an unselected target wrapping the
		// converted treasure.
		string[] targetPack = xmlTemp1.random.Split('|');
		for (int i = 0; i < targetPack.Length; i++)
		{
			string[] targetItem = targetPack[i].Split(',');
			ResourceValue value = new ResourceValue();
			value.bid = int.Parse(targetItem[0]);
			value.id = int.Parse(targetItem[1]);
			value.num = int.Parse(targetItem[2]);
			TreasureEvoluationSelectItemValue value1 = new TreasureEvoluationSelectItemValue();
			value1.treasureValue = (TreasureValue)value.ToValueByBID();
			value1.isSelected = false;
			list.Add(value1);
		}
		return list;
	}
	
	/// <summary>
	/// Rebuilds the slots for a level: one resource slot per comma triple in spend, then
	/// purple_spend empty treasure slots, with pos counting from 1 across both. For example spend
	/// "1,2,3|4,5,6" and purple_spend 2 give resource slots 1 and 2 and treasure slots 3 and 4.
	/// </summary>
	public ListCollection EvoluationMaterialList(int level)
	{
		if (mMaterialCollection!=null)
		{
			mMaterialCollection.Clear();
			mMaterialCollection = null;
		}
		
		int index = 0;
		mMaterialCollection = new ListCollection();
		XmlTreasureBlank xmlBlank = XmlModel.Get<XmlTreasureBlank>(level);
		string[] materialBlankPack = xmlBlank.spend.Split('|');
		for (int i = 0; i < materialBlankPack.Length; i++)
		{
			index ++;
			string[] blankItem = materialBlankPack[i].Split(',');
			ResourceValue value = new ResourceValue();
			value.bid = int.Parse(blankItem[0]);
			value.id = int.Parse(blankItem[1]);
			value.num = int.Parse(blankItem[2]);
			TreasureEvoluationMaterialValue value1 = new TreasureEvoluationMaterialValue();
			value1.resourceValue = value;
			value1.isTreasure = false;
			value1.pos = index;
			mMaterialCollection.Add(value1);
		}
		
		for (int i = 0; i < xmlBlank.purple_spend; i++)
		{
			index ++;
			TreasureEvoluationMaterialValue value1 = new TreasureEvoluationMaterialValue();
			value1.resourceValue = null;
			value1.isTreasure = true;
			value1.treasure = null;
			value1.pos = index;
			mMaterialCollection.Add(value1);
		}
		return mMaterialCollection;
	}
	
	/// <summary>
	/// Sets the treasure on every slot whose pos matches and tells the collection the item changed;
	/// an unknown pos changes nothing. EvoluationMaterialList must have run first.
	/// </summary>
	public void UpdateMaterial(int pos , TreasureValue treasure)
	{
		for (int i = 0 ; i < mMaterialCollection.Count ; i++)
		{
			TreasureEvoluationMaterialValue value = mMaterialCollection[i] as TreasureEvoluationMaterialValue;
			if (value.pos == pos)
			{
				value.treasure = treasure;	
				mMaterialCollection.UpdateItem(value);
			}
		}
	}
	
	public TreasureEvoluationStoreValue StoreValue
	{
		get
		{
			return mStoreValue;
		}
	}
	
	public ListCollection StoreItemCollection
	{
		get
		{
			return GetStoreItemListCollection();
		}
	}
}
