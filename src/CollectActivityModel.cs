using System.Collections.Generic;

/// <summary>
/// Collection handbooks (module "CollectActivity"). The server keeps which handbook cells are
/// activated (36,15 lists their ids, 36,16 activates one); everything else is built from the
/// tables: XmlHandbook (type 1 heroes, 2 equipment, 3 treasures; limit "n,..." = cells of the
/// previous handbook of the same type needed to open it; couple_group "need:attr,value;...|..." =
/// milestones) and XmlHandbookCell (type = handbook id; couple_cell "itemId,collectLevel|..." =
/// the collected items and the collect level each needs).
/// </summary>
public class CollectActivityModel : Model, IModel, ICollectActivityModel
{
    private SocketManager mSocketManager;
    private List<int> mActivatedCells = new List<int>();
    private Dictionary<int, bool> mTypeActivate = new Dictionary<int, bool>();
    private int mSelectedHandbookType = 3;
    private int mSelectedHandbookId;

    public CollectActivityModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(36, 15, OnOpenHandbookDetail, true);
        mSocketManager.RegisterCallback(36, 16, OnHandbookActivating, true);
    }

    private void OnOpenHandbookDetail(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mActivatedCells = ObjectHelper.Get<List<int>>(response["list"]);
            UpdateTypeActivate();
            NotifyAnObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_DETAIL_SUCCESS);
        }
    }

    private void OnHandbookActivating(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            int cellId = (int)request["handbook_cell_id"];
            if (!mActivatedCells.Contains(cellId))
            {
                mActivatedCells.Add(cellId);
            }
            UpdateTypeActivate();
            // Handbook bonuses change hero attributes.
            HeroHelper.InvalidateLineupHeroAttrbuteCache();
            NotifyAnObserver(CollectActivityEventType.DO_HANDBOOK_ACTIVATING_SUCCESS, cellId);
        }
        else
        {
            NotifyAnObserver(CollectActivityEventType.DO_HANDBOOK_ACTIVATING_FAILD);
        }
    }

    public void DoOpenCollectHandbookDetail()
    {
        mSocketManager.PushMessage(36, 15);
    }

    public void DoHandbookActivating(ASObject obj)
    {
        mSocketManager.PushMessage(36, 16, obj);
    }

    /// <summary>
    /// The open handbooks of one type with their progress, in table order.
    /// </summary>
    public List<CollectHandbookOpenItemValue> GetCollectHandbookOpenItemValueByType(int type)
    {
        List<CollectHandbookOpenItemValue> result = new List<CollectHandbookOpenItemValue>();
        List<XmlHandbook> books = XmlModel.GetAll<XmlHandbook>();
        for (int i = 0; i < books.Count; i++)
        {
            if (books[i].type != type)
            {
                continue;
            }
            CollectHandbookOpenItemValue item = new CollectHandbookOpenItemValue();
            item.xmlHandbook = books[i];
            item.handbookOpenInfoValue = new HandbookOpenInfoValue();
            item.handbookOpenInfoValue.openF = IsOpen(books[i]) ? 1 : 0;
            item.handbookOpenInfoValue.curNum = CountActivated(books[i].id);
            item.handbookOpenInfoValue.maxNum = GetCells(books[i].id).Count;
            item.isHasCanActivate = mTypeActivate.ContainsKey(books[i].id) && mTypeActivate[books[i].id];
            result.Add(item);
        }
        return result;
    }

    /// <summary>
    /// The cells of a handbook (HandbookListCellValue, index 1-based) with their items' levels.
    /// </summary>
    public ListCollection GetListHandbookCellByType(int handbookId)
    {
        ListCollection result = new ListCollection();
        XmlHandbook book = XmlModel.Get<XmlHandbook>(handbookId);
        List<XmlHandbookCell> cells = GetCells(handbookId);
        for (int i = 0; i < cells.Count; i++)
        {
            result.Add(CreateCell(book.type, cells[i], i + 1));
        }
        return result;
    }

    /// <summary>
    /// One CollectAchievementItemValue per milestone of the handbook, each with the count of
    /// activated cells and the milestone after it (the last one repeats itself).
    /// </summary>
    public ListCollection GetListAchievementByType(int type, int handbookId)
    {
        ListCollection result = new ListCollection();
        XmlHandbook book = XmlModel.Get<XmlHandbook>(handbookId);
        if (book == null || book.type != type || string.IsNullOrEmpty(book.couple_group))
        {
            return result;
        }
        string[] groups = book.couple_group.Split('|');
        int activated = CountActivated(handbookId);
        for (int i = 0; i < groups.Length; i++)
        {
            CollectAchievementItemValue item = new CollectAchievementItemValue();
            item.activityNum = activated;
            item.couple_group = groups[i];
            item.isLast = i == groups.Length - 1;
            item.nextCouple_group = item.isLast ? groups[i] : groups[i + 1];
            result.Add(item);
        }
        return result;
    }

    private HandbookListCellValue CreateCell(int type, XmlHandbookCell cell, int index)
    {
        HandbookListCellValue value = new HandbookListCellValue();
        value.xmlHandbookCell = cell;
        value.index = index;
        value.status = mActivatedCells.Contains(cell.id) ? 1 : 0;
        value.listItemValue = new List<HandbookCellListItemValue>();
        string[] items = cell.couple_cell.Split('|');
        for (int i = 0; i < items.Length; i++)
        {
            string[] pair = items[i].Split(',');
            HandbookCellListItemValue item = new HandbookCellListItemValue();
            item.id = int.Parse(pair[0]);
            item.openLevel = pair.Length > 1 ? int.Parse(pair[1]) : 0;
            item.status = value.status;
            item.level = GetCollectLevel(type, item.id);
            item.itemData = CreateItemData(type, item.id);
            value.listItemValue.Add(item);
        }
        return value;
    }

    /// <summary>
    /// The collect level of an item, -1 when it is not collected at all.
    /// </summary>
    private int GetCollectLevel(int type, int id)
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        if (type == 1)
        {
            DaoHengHeroValue hero = model.GetDaohengHeroByID(id);
            return hero != null && hero.is_have == 1 ? hero.daoheng_lv : -1;
        }
        CollectInfoVO info = type == 2 ? model.GetEquipCollectByID(id) : model.GetTreasuresCollectByID(id);
        return info != null ? info.level : -1;
    }

    private object CreateItemData(int type, int id)
    {
        if (type == 1)
        {
            return new HeroValue() { hero_id = id, num = 1 };
        }
        if (type == 2)
        {
            return new EquipValue() { item_id = id, num = 1 };
        }
        return new TreasureValue() { item_id = id, num = 1 };
    }

    private List<XmlHandbookCell> GetCells(int handbookId)
    {
        List<XmlHandbookCell> result = new List<XmlHandbookCell>();
        List<XmlHandbookCell> cells = XmlModel.GetAll<XmlHandbookCell>();
        for (int i = 0; i < cells.Count; i++)
        {
            if (cells[i].type == handbookId)
            {
                result.Add(cells[i]);
            }
        }
        return result;
    }

    private int CountActivated(int handbookId)
    {
        int count = 0;
        List<XmlHandbookCell> cells = GetCells(handbookId);
        for (int i = 0; i < cells.Count; i++)
        {
            if (mActivatedCells.Contains(cells[i].id))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// The first handbook of a type is open; a later one opens once the previous one has
    /// limit[0] activated cells.
    /// </summary>
    private bool IsOpen(XmlHandbook book)
    {
        XmlHandbook previous = XmlModel.Get<XmlHandbook>(book.id - 1);
        if (previous == null || previous.type != book.type || string.IsNullOrEmpty(previous.limit))
        {
            return true;
        }
        return CountActivated(previous.id) >= int.Parse(previous.limit.Split(',')[0]);
    }

    /// <summary>
    /// A handbook has something to activate when it is open and one of its cells is not active
    /// yet while all its items reach their collect level.
    /// </summary>
    private void UpdateTypeActivate()
    {
        mTypeActivate.Clear();
        List<XmlHandbook> books = XmlModel.GetAll<XmlHandbook>();
        for (int i = 0; i < books.Count; i++)
        {
            bool canActivate = false;
            if (IsOpen(books[i]))
            {
                List<XmlHandbookCell> cells = GetCells(books[i].id);
                for (int j = 0; j < cells.Count && !canActivate; j++)
                {
                    HandbookListCellValue cell = CreateCell(books[i].type, cells[j], j + 1);
                    canActivate = cell.status == 0;
                    for (int k = 0; k < cell.listItemValue.Count; k++)
                    {
                        if (cell.listItemValue[k].level < cell.listItemValue[k].openLevel)
                        {
                            canActivate = false;
                        }
                    }
                }
            }
            mTypeActivate[books[i].id] = canActivate;
        }
    }

    /// <summary>
    /// Handbook id to "has a cell that can be activated", rebuilt on every reply.
    /// </summary>
    public Dictionary<int, bool> TypeActivate
    {
        get { return mTypeActivate; }
    }

    public int SelectedHandbookType
    {
        get { return mSelectedHandbookType; }
        set { mSelectedHandbookType = value; }
    }

    public int SelectedHandbookId
    {
        get { return mSelectedHandbookId; }
        set { mSelectedHandbookId = value; }
    }
}
