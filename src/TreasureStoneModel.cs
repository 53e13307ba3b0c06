using System.Collections.Generic;

/// <summary>
/// Treasure crystals (module "TreasureStone"): socket crystals into the selected treasure,
/// crystal gamble wheel and crystal-shard store. 52,1 gamble init (shard count), 52,2 insert,
/// 52,3 store exchange, 52,4 gamble. Owned crystals and their sockets come from GlobalModel
/// (3,41 and push 120,16: a crystal's hpos is the etid of its treasure, position its slot).
/// </summary>
public class TreasureStoneModel : Model, IModel, ITreasureStoneModel
{
    private const int SLOT_COUNT = 4;
    /// <summary>
    /// Crystals of one kind (XmlItemTreasureGem.type) a treasure may hold.
    /// </summary>
    private const int MAX_SAME_TYPE = 2;
    /// <summary>
    /// Crystals of this level (quality) can't be gambled.
    /// </summary>
    private const int MAX_GAMBLE_QUALITY = 5;

    private SocketManager mSocketManager;
    private GlobalModel mGlobalModel;
    private TreasureValue mSelectedTreasure;
    private bool mIsSelectedTreasure;
    private bool mIsGambling;
    private int mCuilianZhi;

    public TreasureStoneModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSocketManager.RegisterCallback(52, 1, OnGambleInit, true);
        mSocketManager.RegisterCallback(52, 2, OnTreasureInsert, true);
        mSocketManager.RegisterCallback(52, 3, OnStoneExchange, true);
        mSocketManager.RegisterCallback(52, 4, OnGambleStone, true);
    }

    private void OnGambleInit(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mCuilianZhi = (int)response["culianzhi"];
            NotifyAnObserver("GET_GAMBLE_INIT_SUCCEED", mCuilianZhi);
        }
    }

    private void OnTreasureInsert(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            int etid = (int)request["etid"];
            int pos = (int)request["pos"];
            TreasureStoneValue stone = mGlobalModel.GetTreasureStoneByTID((int)request["gtid"]);
            TreasureValue treasure = mGlobalModel.GetTreasureByTID(etid);
            // Moves the crystals as the server's 120,16 pushes do: the old one of the slot back
            // to the bag, the new one into the slot; a later push with the same values is a
            // no-op.
            if (treasure != null)
            {
                for (int i = 0; i < treasure.listStone.Count; i++)
                {
                    TreasureStoneValue old = treasure.listStone[i];
                    if (old.position == pos && old != stone)
                    {
                        mGlobalModel.UpdateTreasureStone(CopyStone(old, 0, 0));
                        break;
                    }
                }
            }
            if (stone != null)
            {
                mGlobalModel.UpdateTreasureStone(CopyStone(stone, etid, pos));
            }
            NotifyAnObserver("DO_INSERT_STONE_SUCCEEED", stone);
        }
    }

    private void OnStoneExchange(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mCuilianZhi = (int)response["culianzhi"];
            LabelAlert.Show("兌換成功");
            NotifyAnObserver("STONE_EXCHANGE_SUCCEED", mCuilianZhi);
        }
    }

    private void OnGambleStone(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The wheel stops on reward id; the screen takes the new shard count from
            // actionResult.exp when the spin ends.
            NotifyAnObserver("GAMBLE_STONE_SUCCEED", ObjectHelper.Get<TreasureGambleValue>(response));
        }
        else
        {
            mIsGambling = false;
        }
    }

    private TreasureStoneValue CopyStone(TreasureStoneValue stone, int hpos, int position)
    {
        TreasureStoneValue value = new TreasureStoneValue();
        value.etid = stone.etid;
        value.item_id = stone.item_id;
        value.major_type = stone.major_type;
        value.num = stone.num;
        value.hpos = hpos;
        value.position = position;
        return value;
    }

    /// <summary>
    /// Selects a treasure and sends its four slots (TreasureStoneInsertValue) to
    /// "UPDATE_SELECTED_TREASURE". Slot i opens at the i-th refine level of add_position.
    /// </summary>
    public void UpdateSelectedTreasure(TreasureValue value)
    {
        mSelectedTreasure = value;
        mIsSelectedTreasure = value != null;
        if (value == null)
        {
            return;
        }
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
        string[] positions = string.IsNullOrEmpty(xml.add_position) ? new string[0] : xml.add_position.Split(',');
        int open = TreasureStoneHelper.openCount(value);
        List<TreasureStoneInsertValue> slots = new List<TreasureStoneInsertValue>();
        for (int i = 0; i < SLOT_COUNT; i++)
        {
            TreasureStoneInsertValue slot = new TreasureStoneInsertValue();
            slot.pos = i + 1;
            slot.isShow = i < positions.Length;
            slot.openLevel = i < positions.Length ? int.Parse(positions[i]) : 0;
            slot.isLock = i >= open;
            for (int j = 0; j < value.listStone.Count; j++)
            {
                if (value.listStone[j].position == slot.pos)
                {
                    slot.treasureStone = value.listStone[j];
                    slot.gem_id = value.listStone[j].item_id;
                }
            }
            slots.Add(slot);
        }
        NotifyAnObserver("UPDATE_SELECTED_TREASURE", slots);
    }

    /// <summary>
    /// Crystals in the bag that may go into the selected treasure in place of crystal etid (0
    /// for an empty slot): at most two of one kind per treasure.
    /// </summary>
    public ListCollection TreasureStoneListCollection(int etid)
    {
        Dictionary<int, int> kinds = new Dictionary<int, int>();
        if (mSelectedTreasure != null)
        {
            for (int i = 0; i < mSelectedTreasure.listStone.Count; i++)
            {
                if (mSelectedTreasure.listStone[i].etid != etid)
                {
                    int type = XmlModel.Get<XmlItemTreasureGem>(mSelectedTreasure.listStone[i].item_id).type;
                    kinds[type] = kinds.ContainsKey(type) ? kinds[type] + 1 : 1;
                }
            }
        }
        List<TreasureStoneValue> list = new List<TreasureStoneValue>();
        List<TreasureStoneValue> stones = mGlobalModel.TreasureStones;
        for (int i = 0; i < stones.Count; i++)
        {
            if (stones[i].hpos != 0 || stones[i].etid == etid || stones[i].num <= 0)
            {
                continue;
            }
            int type = XmlModel.Get<XmlItemTreasureGem>(stones[i].item_id).type;
            if (!kinds.ContainsKey(type) || kinds[type] < MAX_SAME_TYPE)
            {
                list.Add(stones[i]);
            }
        }
        list.Sort(TreasureStoneValueComparer.Instance);
        return new ListCollection(list);
    }

    /// <summary>
    /// Treasures that have crystal slots (see TreasureStoneHelper.openCount).
    /// </summary>
    public ListCollection TreasureListCollection
    {
        get
        {
            ListCollection result = new ListCollection();
            List<TreasureValue> treasures = mGlobalModel.Treasures;
            for (int i = 0; i < treasures.Count; i++)
            {
                XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(treasures[i].item_id);
                if (xml != null && xml.quality >= 4 && (xml.minor_type == 5 || xml.minor_type == 6))
                {
                    result.Add(treasures[i]);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Crystals in the bag that can be put on the gamble wheel (below level 5).
    /// </summary>
    public ListCollection GambleStoneList
    {
        get
        {
            List<TreasureStoneValue> list = new List<TreasureStoneValue>();
            List<TreasureStoneValue> stones = mGlobalModel.TreasureStones;
            for (int i = 0; i < stones.Count; i++)
            {
                XmlItemTreasureGem xml = XmlModel.Get<XmlItemTreasureGem>(stones[i].item_id);
                if (stones[i].hpos == 0 && stones[i].num > 0 && xml != null && xml.quality < MAX_GAMBLE_QUALITY)
                {
                    list.Add(stones[i]);
                }
            }
            list.Sort(TreasureStoneValueComparer.Instance);
            return new ListCollection(list);
        }
    }

    public void DoGambleInit()
    {
        mSocketManager.PushMessage(52, 1);
    }

    /// <summary>
    /// obj holds "etid" (treasure), "gtid" (crystal) and "pos" (slot 1-4).
    /// </summary>
    public void DoTreasureInsert(ASObject obj)
    {
        mSocketManager.PushMessage(52, 2, obj);
    }

    /// <summary>
    /// obj holds "id", the XmlGemExchange row bought with shards.
    /// </summary>
    public void DoStoneExchange(ASObject obj)
    {
        mSocketManager.PushMessage(52, 3, obj);
    }

    /// <summary>
    /// obj holds "etid", the crystal put on the wheel.
    /// </summary>
    public void DoGambleStone(ASObject obj)
    {
        mSocketManager.PushMessage(52, 4, obj);
    }

    public TreasureValue SelectedTreasure
    {
        get { return mSelectedTreasure; }
        set { mSelectedTreasure = value; }
    }

    public bool IsSelectedTreasure
    {
        get { return mIsSelectedTreasure; }
        set { mIsSelectedTreasure = value; }
    }

    public bool IsGambling
    {
        get { return mIsGambling; }
        set { mIsGambling = value; }
    }

    /// <summary>
    /// Crystal shards (resource 99924).
    /// </summary>
    public int CuilianZhi
    {
        get { return mCuilianZhi; }
        set { mCuilianZhi = value; }
    }
}
