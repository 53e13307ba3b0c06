/*
 * Keeps the player's linkage list in sync with the server through socket module 37. DoInitialize,
 * DoSetup and DoStrengthen push commands 1, 2 and 3. The matching callbacks either replace
 * mLinkages or patch its entries in place, and then notify observers. The UI reads mLinkages
 * through the query methods, which filter it, wrap it or look entries up by id or slot position.
 * The setup and strengthen callbacks patch entries that only the initialize response creates, so
 * initialization must come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class LinkageModel : Model, ILinkageModel
{
    /// <summary>
    /// User levels that unlock slots 1, 2 and 3, indexed by pos-1. Slot 1 is always open, slot 2
    /// opens at level 50 and slot 3 at level 75.
    /// </summary>
    private static int[] OpenLV = { 0, 50, 75 };

    private List<LinkageValue> mLinkages = null;

    private SocketManager mSocket = null;

    public LinkageModel()
        : base()
    {
        this.mSocket = SocketManager.GetInstance();
        // Each command id is paired with the push method that uses the same id.
        this.mSocket.RegisterCallback(37, 1, new SocketCallback(InitializeCallback), true);
        this.mSocket.RegisterCallback(37, 2, new SocketCallback(SetupCallback), true);
        this.mSocket.RegisterCallback(37, 3, new SocketCallback(StrengthenCallback), true);
    }

    /// <summary>
    /// Sorts by pos, highest first, and breaks ties by ascending id. Example: entries (pos 0, id
    /// 5), (pos 2, id 9) and (pos 0, id 3) come out as id 9, then 3, then 5.
    /// </summary>
    private static int Comparer(object objA, object objB)
    {
        LinkageValue g1 = objA as LinkageValue;
        LinkageValue g2 = objB as LinkageValue;
        return g2.pos.CompareTo(g1.pos) == 0 ? g1.id.CompareTo(g2.id) : g2.pos.CompareTo(g1.pos);
    }

    private void InitializeCallback(ASObject response, ASObject request)
    {
        // On failure ActionResult.Check handles the feedback, and the existing list is left
        // untouched.
        if (!ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            return; // 错误，返回
        }

        // Replaces the whole list, so any earlier references returned by GetLinkages no longer see
        // later patches.
        this.mLinkages = ObjectHelper.Get<List<LinkageValue>>(response["list"]);
        this.mLinkages.Sort(LinkageComparer.Instance);

        this.NotifyAnObserver("InitSucced", null);
    }

    private void SetupCallback(ASObject response, ASObject request)
    {
        ActionResult actResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        // The server message is shown whether the setup succeeded or failed.
        LabelAlert.Show(actResult.msg, null);

        if (actResult.result != 1)
        {
            return; // 错误，返回
        }

        // Only the changed entries come back, so each one is merged into the cached list rather
        // than replacing it.
        List<LinkageValue> refresh = ObjectHelper.Get<List<LinkageValue>>(response["list"]);
        for (int i = 0; i < refresh.Count; i++)
        {
            this.UpdateLinkage(refresh[i]);
        }

        // Observers receive just the refreshed entries, not the whole list.
        this.NotifyAnObserver("SetupSucceed", refresh);
    }

    private void StrengthenCallback(ASObject response, ASObject request)
    {
        if (!ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            return; // 错误，返回
        }

        List<LinkageValue> refresh = ObjectHelper.Get<List<LinkageValue>>(response["list"]);
        for (int i = 0; i < refresh.Count; i++)
        {
            this.UpdateLinkage(refresh[i]);
        }

        this.NotifyAnObserver("StrengthenSucceed", refresh);
    }

    /// <summary>
    /// Copies level, slot and state onto every cached entry with the same id. An id that is not
    /// cached is ignored, so this can never add entries.
    /// </summary>
    private void UpdateLinkage(LinkageValue data)
    {
        for (int i = 0; i < this.mLinkages.Count; i++)
        {
            if (this.mLinkages[i].id == data.id)
            {
                this.mLinkages[i].lv = data.lv;
                this.mLinkages[i].pos = data.pos;
                this.mLinkages[i].st = data.st;
            }
        }
    }

    public void DoInitialize()
    {
        this.mSocket.PushMessage(37, 1, null);
    }

    public void DoSetup(int id, int pos)
    {
        ASObject param = new ASObject();
        param["id"] = id;
        param["pos"] = pos;

        this.mSocket.PushMessage(37, 2, param);
    }

    public void DoStrengthen(int id)
    {
        ASObject param = new ASObject();
        param["id"] = id;

        this.mSocket.PushMessage(37, 3, param);
    }

    /// <summary>
    /// Returns the live cached list itself, which is null before initialization.
    /// </summary>
    public List<LinkageValue> GetLinkages()
    {
        return this.mLinkages;
    }

    /// <summary>
    /// Keeps only entries with st above 0 and orders them with Comparer, so slotted skills come
    /// first. When nothing is cached the result is an empty collection.
    /// </summary>
    public ListCollection GetBackupLinkages()
    {
        ListCollection results = new ListCollection();

        if (this.mLinkages != null)
        {
            for (int i = 0; i < this.mLinkages.Count; i++)
            {
               if (this.mLinkages[i].st > 0)
                {
                    results.Add(this.mLinkages[i]);
               }
            }
        }

        results.Sort(LinkageModel.Comparer);

        return results;
    }

    /// <summary>
    /// Wraps every cached linkage with its own state. After the first linkage whose open_limit
    /// target exists with st of 0 or less, a single extra row is inserted with status -1 and that
    /// linkage's id as parent.
    /// </summary>
    public ListCollection GetStrengthenLinkages()
    {
        ListCollection results = new ListCollection();

 
        if (this.mLinkages != null)
        {
            bool flag = false;
            for (int i = 0; i < this.mLinkages.Count; i++)
            {
                LinkageStrengthenValue data  = new LinkageStrengthenValue();
                data.item = this.mLinkages[i];
                data.status = this.mLinkages[i].st;
                results.Add(data);

                // Once the one extra row has been inserted, the remaining entries are only wrapped
                // and no further lookups are done.
                if (flag)
                {
                    continue;
                }

                XmlLinkage xml = XmlModel.Get<XmlLinkage>(this.mLinkages[i].id);
                // The config's open_limit is used as a linkage id. A missing target, or one whose
                // st is above 0, adds no extra row.
                LinkageValue lv = GetLinkageByID(xml.open_limit);
                if ((lv == null) || (lv.st > 0))
                {
                    continue;
                }

                data = new LinkageStrengthenValue();
                data.item = lv;
                data.status = -1;
                data.parent = this.mLinkages[i].id;            
                results.Add(data);

                // Together with the loop's own increment, this skips the next cached entry, so
                // that entry gets no row of its own.
                i++;
                flag = true;
            }
        }

        return results;
    }

    public LinkageValue GetLinkageByPos(int pos)
    {
        if (this.mLinkages == null)
        {
            return null;
        }

        for (int i = 0; i < this.mLinkages.Count; i++)
        {
            if (this.mLinkages[i].pos == pos)
            {
                return this.mLinkages[i];
            }
        }

        return null;
    }

    public LinkageValue GetLinkageByID(int id)
    {
        if (this.mLinkages == null)
        {
            return null;
        }

        for (int i = 0; i < this.mLinkages.Count; i++)
        {
            if (this.mLinkages[i].id == id)
            {
                return this.mLinkages[i];
            }
        }

        return null;
    }

    /// <summary>
    /// pos must be 1 to 3 to index OpenLV. Example: pos 2 gives openLV 50, and the cell is locked
    /// while the user's level is below 50. item is null when no linkage has that pos.
    /// </summary>
    public LinkageCellValue GetLinkageCell(int pos)
    {
        UserValue user = GlobalModel.GetUser();

        LinkageCellValue result = new LinkageCellValue();
        result.pos = pos;
        result.openLV = OpenLV[pos - 1];
        result.isLock = user.level < OpenLV[pos - 1];
        result.item = GetLinkageByPos(pos);

        return result;
    }
}
