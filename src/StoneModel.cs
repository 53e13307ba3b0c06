/*
 * Keeps client-side stone state: the filter choices the list screens share, a cached filtered
 * list, a cached sell list, and the send and receive sides of each server stone action. Do*
 * methods push a request under a module and action number, and the constructor registers a
 * callback for each pair. A callback checks the result, merges returned stones into GlobalModel,
 * patches the cached lists or drops them, then notifies observers. Query methods build lists from
 * GlobalModel.Stones joined with the XmlFushi table, treating zero as "any" for each filter.
 */
using System.Collections.Generic;

public class StoneModel : Model
{
	/// <summary>
	/// The sell list is built on demand by GetSellStones and cached; it is set to null wherever its
	/// contents may be stale, so the next call rebuilds it.
	/// </summary>
	private ListCollection mSellStones;
	/// <summary>
	/// Holds the list last returned by GetStoneByFilter; callbacks update it in place so the screen
	/// showing it stays current, and null means nothing is tracked.
	/// </summary>
	private ListCollection mSelectStones;
	private int mSelectSuit;
	private int mSelectType;
	private int mSelectQuality;
	private int mSelectLevel;
	private int mSelectStar;
	private StoneValue mSelectStone;

	private GlobalModel mGlobalModel;
	private SocketManager mSocketManager;

	/// <summary>
	/// Starts true and is set back to true by the forge callbacks and Clear; it is read and written
	/// only through IsInvalid.
	/// </summary>
	private bool mIsInvalid = true;
	private int mIdentifyQuality1 = 1;
	/// <summary>
	/// Exposed as ForgeQuality.
	/// </summary>
	private int mIdentifyQuality2 = 1;



	public StoneModel()
	{
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mSocketManager = SocketManager.GetInstance();
		// Each pair matches the module and action numbers a Do* method pushes, so replies land in
		// these callbacks; for example, DoSmeltStone sends 31, 8, which ForgeStoneCallback
		// handles.
		mSocketManager.RegisterCallback(31, 7, new SocketCallback(this.InsertStoneCallback), true);
		mSocketManager.RegisterCallback(31, 8, new SocketCallback(this.ForgeStoneCallback), true);
		mSocketManager.RegisterCallback(31, 9, new SocketCallback(this.MultiForgeStoneCallback), true);
		mSocketManager.RegisterCallback(31, 13, new SocketCallback(this.RefineStoneCallback), true);
		mSocketManager.RegisterCallback(31, 17, new SocketCallback(this.DropStoneCallback), true);
		mSocketManager.RegisterCallback(3, 5, new SocketCallback(this.SellStoneCallback), true);
		mSocketManager.RegisterCallback(31, 18, new SocketCallback(UpStoneLevelCallback),true);
		mSocketManager.RegisterCallback(31, 19, new SocketCallback(DecomStoneCallback), true);
		mSelectSuit = 0;
		mSelectType = 0;
		mSelectQuality = 0;
		mSelectLevel = 0;
		mSelectStar = 0;

	}

    //主要用于宝石鉴定
	public static int Compare(object objA, object objB)
	{
		// Orders stones by their number of wash_add entries, most first: a stone with 3 sorts
		// before one with 1, since 1.CompareTo(3) is negative. Both arguments must be StoneValue.
		StoneValue stoA = objA as StoneValue;
        StoneValue stoB = objB as StoneValue;
		return stoB.wash_add.Length.CompareTo(stoA.wash_add.Length);
	}

	private void InsertStoneCallback(ASObject response, ASObject request)
	{
		// Merges each returned stone into the global list and the tracked list. Observers get the
		// last stone, or null if none came back, and the city red-dot flag is then recomputed.
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			List<StoneValue> list = new List<StoneValue>();
			ObjectHelper.SetValue(list, response["stoneList"]);
			StoneValue value = null;
			for (int i = 0; i < list.Count; ++i)
			{
				value = mGlobalModel.UpdateStone(list[i]);
				UpdateStone(value);
			}
			mSellStones = null;
			this.NotifyAnObserver("InsertSucceed", value);
			UpdateHeroEmptyStoneRedForCity();
		}
	}

	private void IdentifyStoneCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			List<StoneValue> list = new List<StoneValue>();
			ObjectHelper.SetValue(list, response["stoneList"]);
			StoneValue value = null;
			for (int i = 0; i < list.Count; ++i)
			{
				value = mGlobalModel.UpdateStone(list[i]);
				UpdateStone(value);
			}
			this.NotifyAnObserver("IdentifySucceed", value);
		}
	}

	private void ForgeStoneCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			List<StoneValue> list = new List<StoneValue>();
			ObjectHelper.SetValue(list, response["stoneList"]);

			// Forged stones are passed only to observers; instead of patching the caches, both
			// lists are dropped and IsInvalid is set, so screens refetch.
			this.NotifyAnObserver("ForgeSucceed", list);
			this.mIsInvalid = true;
			mSelectStones = null;	// 这一行，可以确保不执行即时刷新。
			this.mSellStones = null;
        }
    }

    private void MultiForgeStoneCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<StoneValue> list = new List<StoneValue>();
            ObjectHelper.SetValue(list, response["stoneList"]);

            // Handled the same way as a single forge, but observers receive MultiForgeSucceed.
            this.NotifyAnObserver("MultiForgeSucceed", list);
            this.mIsInvalid = true;
            mSelectStones = null;	// 这一行，可以确保不执行即时刷新。
            this.mSellStones = null;
        }
    }

	private void RefineStoneCallback(ASObject response, ASObject request)
	{
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			List<StoneValue> list = new List<StoneValue>();
			ObjectHelper.SetValue(list, response["stoneList"]);
			StoneValue value = null;
			for (int i = 0; i < list.Count; ++i)
			{
				value = mGlobalModel.UpdateStone(list[i]);
				UpdateStone(value);
			}
			// Observers are notified only when the response held at least one stone.
			if (list.Count > 0)
			{
				this.NotifyAnObserver("RefineSucceed", value);
			}
		}
	}

	private void DropStoneCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			List<StoneValue> list = new List<StoneValue>();
			ObjectHelper.SetValue(list, response["stoneList"]);
			StoneValue value = null;
			for (int i = 0; i < list.Count; ++i)
			{
				value = mGlobalModel.UpdateStone(list[i]);
				UpdateStone(value);
			}
			if (list.Count > 0)
			{
				this.NotifyAnObserver("DropSucceed", value);
			}
			// Recomputed even when no stone came back.
			UpdateHeroEmptyStoneRedForCity();
		}
	}

	private void SellStoneCallback(ASObject response, ASObject request)
	{
		// Module 3, action 5 is shared; only requests sent with bid 14, as DoSellStone does, are
		// handled here.
		int bid = (int)request["bid"];
		if (bid != 14)
		{
			return;
		}
		if (ActionResult.Check(response, ActionResult.Type.LABEL))
		{
			string istr = (string)request["istr"];
			string[] array = istr.Split(new char[]
			{
				'|'
			});
			// The last piece of istr is skipped, so each entry must end with '|': "101:2|102:1|"
			// splits into three pieces and handles ids 101 and 102. Only the part before ':' is
			// used.
			for (int i = 0; i < array.Length - 1; ++i)
			{
				string[] array2 = array[i].Split(new char[]
				{
					':'
				});
				int tid = int.Parse(array2[0]);
				// Both calls remove the id from the cached lists only if its num is already zero
				// or less.
				this.UpdateStone(tid);
				this.UpdateSellStone(tid);
			}
			this.NotifyAnObserver("SellSucceed", null);
		}
	}

	/// <summary>
	/// Requests an upgrade of stone tid, consuming the stones whose ids tidStr lists separated by
	/// commas, such as "12,15".
	/// </summary>
	public void DoUpStoneLevel(int tid,string tidStr)
	{
		ASObject obj = new ASObject();
		obj["etid"] = tid;
		obj["istr"] = tidStr;
		mSocketManager.PushMessage(31, 18, obj);
	}

	private void UpStoneLevelCallback(ASObject response, ASObject request)
	{
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{

			// Consumed stones are taken out of the tracked list and the global list before the
			// upgraded stone is merged.
			string istr = (string)request["istr"];
			string[] array = istr.Split(new char[]{','});
			for (int i = 0; i < array.Length; ++i)
			{
				int tid = int.Parse(array[i]);
				UpdateStone(tid);
                mGlobalModel.RemoveStone(tid);
			}

			List<StoneValue> list = new List<StoneValue>();
			ObjectHelper.SetValue(list, response["stoneList"]);
			int etid = (int)request["etid"];
			StoneValue preStone = null;
            // Read before the returned stones are merged, so useStone still has its old level, and
            // the copy keeps those old values for the popup. stoneList must hold at least one
            // stone.
            StoneValue useStone = mGlobalModel.GetStoneByTID(etid);
			if(useStone.level != list[0].level)
			{
				preStone = new StoneValue();
				preStone.Copy(useStone);
			}
			StoneValue curStone = null;
			for (int i = 0; i < list.Count; ++i)
			{
				curStone = mGlobalModel.UpdateStone(list[i]);
				UpdateStone(curStone);
			}
			// The popup appears only when the level actually changed; observers are notified
			// either way, with the last merged stone.
			if(preStone != null && preStone.level != curStone.level)
				StoneUpgradeSuccPopup.Show(preStone,curStone);
            NotifyAnObserver("UpgradeSuccess", curStone);
		}
	}

	/// <summary>
	/// With tid above zero, one stone is decomposed; otherwise tidStr lists the ids separated by
	/// commas, as the callback reads them.
	/// </summary>
	public void DoDecomStone(int tid,string tidStr)
	{
		ASObject obj = new ASObject();
		obj["etid"] = tid;
		obj["istr"] = tidStr;
		mSocketManager.PushMessage(31, 19, obj);
	}

	private void DecomStoneCallback(ASObject response, ASObject request)
	{
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			List<ResourceValue> list = ObjectHelper.Get<List<ResourceValue>>(response["rewardinfo"]);
			// The reward popup is shown before the local lists are trimmed.
			RewardPopup.Show(list, null, string.Empty, 95, 0, "確 定");
			int stoneTID = (int)request["etid"];
			// A positive etid takes precedence, and istr is then ignored.
			if(stoneTID > 0)
			{
				UpdateStone(stoneTID);
				mGlobalModel.RemoveStone(stoneTID);
			}
			else
			{
				string istr = (string)request["istr"];
				string[] array = istr.Split(new char[]{','});
				for (int i = 0; i < array.Length; ++i)
				{
					int tid = int.Parse(array[i]);
					UpdateStone(tid);
					mGlobalModel.RemoveStone(tid);
				}
			}
			NotifyAnObserver("DecomSuccess", null);
		}
	}

	/// <summary>
	/// Linear search of the tracked list, which must not be null; returns null when the id is
	/// absent.
	/// </summary>
	private StoneValue GetStoneByTID(int tid)
	{
		for (int i = 0; i < mSelectStones.Count; ++i)
		{
			StoneValue stone = mSelectStones[i] as StoneValue;
			if (stone.etid == tid)
			{
				return stone;
			}
		}
		return null;
	}

	private StoneCheckValue GetSellStoneByTID(int tid)
	{
		for (int i = 0; i < mSellStones.Count; ++i)
		{
			StoneCheckValue stone = mSellStones[i] as StoneCheckValue;
			if (stone.stone.etid == tid)
			{
				return stone;
			}
		}
		return null;
	}

	/// <summary>
	/// Keeps the tracked list in step with one changed stone. A stone not yet listed is added only
	/// if it matches the current Select* filters, a listed one with num zero or less is removed,
	/// and any other listed one is refreshed in place. Stones missing from the XmlFushi table are
	/// ignored.
	/// </summary>
	private void UpdateStone(StoneValue value)
	{
		if (mSelectStones == null)
		{
			return;
		}
		XmlFushi item = XmlModel.Get<XmlFushi>(value.item_id);
		if (item == null)
		{
			return;
		}
		StoneValue stone = this.GetStoneByTID(value.etid);
		if (stone == null)
		{
			if ((mSelectSuit == 0 || mSelectSuit == item.quality) &&
                (mSelectType == 0 || mSelectType == item.minor_type) &&
				(mSelectQuality == -1 || mSelectQuality == value.wash_add.Length) &&
                (mSelectLevel == 0 || mSelectLevel == value.level) &&
                (mSelectStar == 0 || mSelectStar == item.star))
			{
				mSelectStones.Add(value);
			}
		}
		else if (value.num <= 0)
		{
			mSelectStones.Remove(stone);
		}
		else
		{
			mSelectStones.UpdateItem(stone);
		}
	}

	/// <summary>
	/// Removes a gem by id only when its count has reached zero; does nothing while the list is null.
	/// </summary>
	private void UpdateStone(int tid)
	{
		if (mSelectStones == null)
		{
			return;
		}
		StoneValue stone = this.GetStoneByTID(tid);
		if (stone != null && stone.num <= 0)
		{
			mSelectStones.Remove(stone);
		}
	}

	/// <summary>
	/// Applies the rule of UpdateStone(int) to the sell list, whose entries wrap the stone.
	/// </summary>
	private void UpdateSellStone(int tid)
	{
		if (mSellStones == null)
		{
			return;
		}
		StoneCheckValue stone = this.GetSellStoneByTID(tid);
		if (stone != null && stone.stone.num <= 0)
		{
			mSellStones.Remove(stone);
		}
	}

	/// <summary>
	/// The hero position hpos is sent under the "suit" key.
	/// </summary>
	public void DoInsertStone(int hpos, int tid)
	{
		ASObject obj = new ASObject();
		obj["suit"] = hpos;
		obj["etid"] = tid;
		mSocketManager.PushMessage(31, 7, obj);
	}

	/// <summary>
	/// Three stone ids are smelted together, and the reply arrives in ForgeStoneCallback.
	/// </summary>
	public void DoSmeltStone(int tid1, int tid2, int tid3)
	{
		ASObject obj = new ASObject();
		obj["etid1"] = tid1;
		obj["etid2"] = tid2;
		obj["etid3"] = tid3;
		mSocketManager.PushMessage(31, 8, obj);
	}

    public void DoMultiSmeltStone(int quality)
    {
        ASObject obj = new ASObject();
        obj["quality"] = quality;
        mSocketManager.PushMessage(31, 9, obj);
    }

	/// <summary>
	/// Each stone in istr is written as "id:value|", the format SellStoneCallback reads back.
	/// </summary>
	public void DoSellStone(string istr)
	{
		ASObject obj = new ASObject();
		obj["bid"] = 14;
		obj["istr"] = istr;
		mSocketManager.PushMessage(3, 5, obj);
	}

	public void DoRefineStone(string lockArg, int tid)
	{
		ASObject obj = new ASObject();
		obj["lock"] = lockArg;
		obj["etid"] = tid;
		mSocketManager.PushMessage(31, 13, obj);
	}

	public void DoDropStone(int tid)
	{
		ASObject obj = new ASObject();
		obj["etid"] = tid;
		mSocketManager.PushMessage(31, 17, obj);
	}

	/// <summary>
	/// Replaces the tracked list, so later callbacks patch this result; a zero filter argument
	/// matches any value. With ignoreSuit true, stones whose suit field is nonzero are left out,
	/// and the result is sorted with StoneComparer.
	/// </summary>
	public ListCollection GetStoneByFilter(int suit, int quality, int type, int level, int star, bool ignoreSuit = false)
	{
		mSelectStones = new ListCollection();
		List<StoneValue> stones = mGlobalModel.Stones;
		for (int i = 0; i < stones.Count; ++i)
		{
			XmlFushi item = XmlModel.Get<XmlFushi>(stones[i].item_id);
			if (item == null)
			{
				continue;
			}
			if ((quality == 0 || stones[i].color == quality) &&
				(type == 0 || item.minor_type == type) &&
				(suit == 0 || item.suit == suit) && 
                (level == 0 || stones[i].level == level) &&
                (star == 0 || item.star == star))
			{
				if (ignoreSuit && stones[i].suit != 0)
				{
					continue;
				}
				mSelectStones.Add(stones[i]);
			}
		}
		mSelectStones.Sort(StoneComparer.Instance);
		return mSelectStones;
	}

	/// <summary>
	/// Unlike GetStoneByFilter, this returns a new collection and leaves the tracked list alone, so
	/// callbacks will not update it.
	/// </summary>
	public ListCollection GetStoneByType(int type){
		List<StoneValue> stones = mGlobalModel.Stones;
		List<StoneValue> selectStones = new List<StoneValue>();
		for (int i = 0; i < stones.Count; i++) {
			XmlFushi item = XmlModel.Get<XmlFushi>(stones[i].item_id);
			if (item == null)
			{
				continue;
			}
			if (item.minor_type == type) {
				selectStones.Add(stones[i]);
			}
		}
		selectStones.Sort (StoneValueComparer.Instance);
		return new ListCollection (selectStones);
	}

    public ListCollection GetStoneByTypeFilter(int suit, int quality, int type, int level, int star, bool ignoreSuit = false)
    {
        List<StoneValue> stones = mGlobalModel.Stones;
        List<StoneValue> selectStones = new List<StoneValue>();
        for (int i = 0; i < stones.Count; i++)
        {
            XmlFushi item = XmlModel.Get<XmlFushi>(stones[i].item_id);
            if (item == null)
            {
                continue;
            }
            // Type must match exactly here, and quality is compared against the table's quality
            // rather than the stone's color.
            if ((quality == 0 || item.quality == quality) && item.minor_type == type && (suit == 0 || item.suit == suit) && (level == 0 || stones[i].level == level) && (star == 0 || item.star == star) )
            {
                if (ignoreSuit && stones[i].suit != 0)
                {
                    continue;
                }
                selectStones.Add(stones[i]);
            }
        }
        selectStones.Sort(StoneValueComparer.Instance);
        return new ListCollection(selectStones);
    }

	/// <summary>
	/// Counts the stones of the given minor type whose suit field is zero.
	/// </summary>
	public int GetStoneByTypeWithoutOnEquip(int type)
	{
		List<StoneValue> stones = mGlobalModel.Stones;
		int count = 0;
		for (int i = 0; i < stones.Count; i++) {
			XmlFushi item = XmlModel.Get<XmlFushi>(stones[i].item_id);
			if (item == null)
			{
				continue;
			}
			if (item.minor_type == type && stones[i].suit == 0) {
                count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Built once and reused until a callback or Clear nulls it. Sorting mGlobalModel.Stones
	/// reorders the shared list itself, and walking it backwards puts entries in reverse comparer
	/// order. Only stones with suit zero and sell_able 1 are included, each wrapped as unselected.
	/// </summary>
	public ListCollection GetSellStones()
	{
		if (mSellStones == null)
		{
			List<StoneValue> stones = mGlobalModel.Stones;
			stones.Sort(StoneValueComparer.Instance);
			mSellStones = new ListCollection();
			for (int i = stones.Count - 1; i >= 0; --i)
			{
				XmlFushi item = XmlModel.Get<XmlFushi>(stones[i].item_id);
				if (stones[i].suit == 0 && item.sell_able == 1)
				{
					StoneCheckValue stone = new StoneCheckValue();
					stone.stone = stones[i];
					stone.isSelected = false;
					mSellStones.Add(stone);
				}
			}
		}
		return mSellStones;
	}

	/// <summary>
	/// Stones with is_can 0, with no table entry or with id excludeTID are skipped, and the result
	/// is sorted by Compare, most wash_add entries first.
	/// </summary>
	public ListCollection GetIdentifyStones(int quality, int excludeTID, int sort = 1)
	{
		List<StoneValue> stones = mGlobalModel.Stones;
		ListCollection comparers = new ListCollection ();
		for (int i = 0; i < stones.Count; ++i)
		{
			XmlFushi item = XmlModel.Get<XmlFushi>(stones[i].item_id);
			if (stones[i].is_can == 0 || item == null)
			{
				continue;
			}
			if (item.quality == quality && stones[i].etid != excludeTID)
			{
				comparers.Add(stones[i]);
			}
		}
		comparers.Sort (Compare);
		return comparers;
	}

	/// <summary>
	/// A candidate needs at least one wash_add entry, a zero suit field, a table entry of the given
	/// quality and an id not already in usedTids.
	/// </summary>
	public ListCollection GetSmeltStones(List<int> usedTids, int quality, int sort = 1)
	{
		List<StoneValue> stones = mGlobalModel.Stones;
		ListCollection comparers = new ListCollection ();
		for (int i = 0; i < stones.Count; ++i)
		{
			if (stones[i].wash_add.Length == 0 || stones[i].suit != 0)
			{
				continue;
			}
			XmlFushi item = XmlModel.Get<XmlFushi>(stones[i].item_id);
			if (item == null || usedTids.IndexOf(stones[i].etid) != -1)
			{
				continue;
			}
			if (item.quality == quality)
			{
				comparers.Add(stones[i]);
			}
		}
		comparers.Sort (Compare);
		return comparers;
	}

	/// <summary>
	/// Returns the first table row matching both level and quality, or null.
	/// </summary>
	public XmlFushiLv GetXmlStoneLv(int level, int quality)
	{
		XmlFushiLv lv = null;
		List<XmlFushiLv> xmlStones = XmlModel.GetAll<XmlFushiLv>();
		for (int i = 0; i < xmlStones.Count; ++i)
		{
			if (xmlStones[i].lv == level && xmlStones[i].quality == quality)
			{
				lv = xmlStones[i];
				break;
			}
		}
		return lv;
	}

	/// <summary>
	/// Returns the first row of the quality whose inclusive exp range holds totalExp, or null; with
	/// a row of 100 to 199, a totalExp of 199 matches and 200 does not.
	/// </summary>
	public XmlFushiLv GetXmlStoneLvFromExp(int totalExp, int quality)
	{
		XmlFushiLv lv = null;
		List<XmlFushiLv> xmlStones = XmlModel.GetAll<XmlFushiLv>();
		for (int i = 0; i < xmlStones.Count; ++i)
		{
			if (totalExp >= xmlStones[i].exp_min && totalExp <= xmlStones[i].exp_max &&xmlStones[i].quality == quality)
			{
				lv = xmlStones[i];
				break;
			}
		}
		return lv;
	}

	//检查是否有空宝石槽
	public bool CheckHeroEmptyStoneRedDot()
	{
		// Becomes true as soon as one lineup hero has fewer than 6 stones, and stays false for an
		// empty lineup.
		bool haveEmpty = false;
		List<HeroValue> heros = mGlobalModel.GetLineupHeroes();
		for(int i=0;i<heros.Count;i++)
		{
			List<StoneValue> stones = mGlobalModel.GetStoneByHPos(heros[i].hpos);
			if(stones.Count < 6)
			{
				haveEmpty = true;
				break;
			}
		}
		return haveEmpty;
	}

	private void UpdateHeroEmptyStoneRedForCity()
	{
		bool haveEmpty = CheckHeroEmptyStoneRedDot();
		// CityModel observers receive the "Stone" flag carrying the computed value.
		CityNavigationValue emptyStoneValue = new CityNavigationValue ();
		emptyStoneValue.name = "Stone";
		emptyStoneValue.value = haveEmpty;
		emptyStoneValue.number = 0;
		ModelManager.GetModel<CityModel> ().NotifyAnObserver ("UpdateFlag", emptyStoneValue);
	}

	/// <summary>
	/// Resets isSelect on every stone in the global list, not just on the tracked ones.
	/// </summary>
	public void SetStoneNoSelect()
	{
		List<StoneValue> list = mGlobalModel.Stones;
		for (int i = 0; i < list.Count; ++i)
		{
			list[i].isSelect = false;
		}
	}

	/// <summary>
	/// The list screen stores the popup index times ten plus one here, or 0 for no suit filter.
	/// </summary>
	public int SelectSuit
	{
		get
		{
			return mSelectSuit;
		}
		set
		{
			mSelectSuit = value;
		}
	}

	public int SelectType
	{
		get
		{
			return mSelectType;
		}
		set
		{
			mSelectType = value;
		}
	}

	public int SelectQuality
	{
		get
		{
			return mSelectQuality;
		}
		set
		{
			mSelectQuality = value;
		}
	}

    public StoneValue SelectStone
	{
		get
		{
			return mSelectStone;
		}
		set
		{
			mSelectStone = value;
		}
	}

    public int SelectLevel { get { return mSelectLevel; } set { mSelectLevel = value; } }

    public int SelectStar { get { return mSelectStar; } set { mSelectStar = value; } }

	public bool IsInvalid
	{
		get
		{
			return mIsInvalid;
		}
		set
		{
			mIsInvalid = value;
		}
	}

	public int IdentifyQuality1
	{
		get
		{
			return mIdentifyQuality1;
		}
		set
		{
			mIdentifyQuality1 = value;
		}
	}

	public int ForgeQuality
	{
		get
		{
			return mIdentifyQuality2;
		}
		set
		{
			mIdentifyQuality2 = value;

		}
	}

	/// <summary>
	/// Resets every filter to 0 and drops all caches, so the next GetStoneByFilter or GetSellStones
	/// rebuilds from scratch and callbacks stop patching lists until then.
	/// </summary>
	public void Clear()
	{
		mIsInvalid = true;
		mSelectSuit = 0;
		mSelectType = 0;
		mSelectQuality = 0;
		mSelectLevel = 0;
		mSelectStar = 0;
		mSelectStones = null;
		mSellStones = null;
		mSelectStone = null;
	}

}
