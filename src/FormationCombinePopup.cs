/*
 * Popup for browsing formation combinations from XmlFormationCombine. Three top toggles choose a
 * type from 1 to 3. OnChangeBottom rebuilds numbered bottom toggles for the entries of that type
 * and shows the first entry; OnChangeHero splits the entry's order string on '|' into hero ids and
 * fills the cells, placing the player's own hero after the first id. Show keeps one instance in a
 * static field and calls InvalidNow on it. Cells send DropSearch events to Handler, which hides
 * the popup while the drop search view is open and, on the callback, shows the popup again or
 * closes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FormationCombinePopup : UIAutoCommitBehaviour { 

    private UIToggle[] mBtnControlTop;
    private List<UIToggle> mListPage;
    private UIFormationCombineCellItemRenderer[] mCells;
    private UILabel mLblDesc;
    private UIGrid mGrid;
    /// <summary>
    /// Show creates the popup only while this field is null.
    /// </summary>
    private static FormationCombinePopup mInstance = null;


    private List<XmlFormationCombine> mXmls;
    private ListCollection mListCollection;

    /// <summary>
    /// Selected top type, from 1 to 3, compared with each entry's type.
    /// </summary>
    private int mIndexTop;
    /// <summary>
    /// Index in mListCollection of the entry being shown.
    /// </summary>
    private int mIndexBottom;

    protected override void Start()
    {   
		mXmls = XmlModel.GetAll<XmlFormationCombine>();
        mListCollection = new ListCollection();
        mListPage = new List<UIToggle>();
        mBtnControlTop = UnityHelper.GetObject(transform, "ControlTop").GetComponentsInChildren<UIToggle>();
        mGrid = UnityHelper.Get<UIGrid>(transform,"ControlBottom");
        for (int i = 0; i < mBtnControlTop.Length; i++)
        {
            EventDelegate.Add(mBtnControlTop[i].onChange, OnClickControl);
        }
        EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Back").onClick, OnClickClose);
        mLblDesc = UnityHelper.GetLabel(transform, "Desc");  
        mCells = UnityHelper.GetObject(transform, "Grid").GetComponentsInChildren<UIFormationCombineCellItemRenderer>();
        for (int i = 0; i < mCells.Length; i++)
        {
            mCells[i].eventHandler = new TypeEventHandler(this.Handler);
        }
        base.Start();
    }
    protected override void CommitData()
    {
        base.CommitData();
    }

    void Handler(string type, object data)
    {
        if (type == "DropSearch")
        {
            // data is expected to be a HeroValue; its hero_id is the key for the drop search
            // record.
            ChartVO chartVO = new ChartVO() { dropSearch = XmlModel.Get<XmlDropSearch>((data as HeroValue).hero_id) };
            int id = chartVO.dropSearch.id;
            ChartDropSearchController.Show(id, (string typeHandler, object dataHandler) =>
            {
                if (typeHandler == "OnBackDropSearch")
                {
                    gameObject.SetActive(true);
                }
                else if (typeHandler == "OnCloseDropSearch")
                {
                    OnClickClose();
                }
            });
            // Hides the popup after the drop search opens; the callback above shows it again or
            // closes it.
            gameObject.SetActive(false);
        }
    }

    void Clean()
    {
        foreach (Transform t in mGrid.transform)
        {
            // Unity destroys these at the end of the frame, which is why the grid reposition in
            // OnChangeBottom waits.
            Destroy(t.gameObject);
        }
        mListCollection.Clear();
        mListPage.Clear();
    }

    void OnChangeHero()
    {
        XmlFormationCombine t = (mListCollection[mIndexBottom] as XmlFormationCombine);
        mLblDesc.text = t.dec;
        // With three ids, cell 0 gets the first id, cell 1 the player, and cells 2 and 3 the
        // remaining ids.
        string[] order = t.order.Split(new char[] { '|' });
        for (int j = 0; j < mCells.Length; j++)
        {
            // Uses one extra cell for the player, so cells 0 to order.Length are shown.
            mCells[j].gameObject.SetActive(j <= order.Length);
        }
        for (int i = 0; i < order.Length; i++)
        {
            HeroValue xmlHero = new HeroValue();
            // int.Parse throws if an order part is not a number.
            xmlHero.hero_id = int.Parse(order[i]);
            xmlHero.hero_level = 1;
            xmlHero.hero_name = string.Empty;
            if (i == 0)
            {
                mCells[i].Data = xmlHero;
                HeroValue user = new HeroValue();
                user.hero_id = GlobalModel.GetUser().hero_id;
                user.hero_level = GlobalModel.GetUser().level;
                user.hero_name = GlobalModel.GetUser().nickname;
                mCells[i + 1].Data = user;
            }
            else
            {
                mCells[i + 1].Data = xmlHero;
            }
        }
    }    

    void OnChangeBottom()
    {
        Clean();

        GameObject toggleAsset = AssetManager.LoadAtModule("FormationCombineBottomToggle","Formation");
        // Labels are numbered from 1, and only the first matching toggle starts active.
        int index = 1;
        for (int i = 0; i < mXmls.Count; i++)
        {
            if (mXmls[i].type == mIndexTop)
            {
                UIToggle t = NGUITools.AddChild(mGrid.gameObject, toggleAsset).GetComponent<UIToggle>();
                if (index == 1)
                {
                    t.startsActive = true;
                }
                mListPage.Add(t);
                mListCollection.Add(mXmls[i]);
                EventDelegate.Add(t.onChange, OnClickBottomControl);
                UnityHelper.GetLabel(t.gameObject, "Label").text = index.ToString();
                index++;
            }
        }
        // Integer division spreads the toggles over 600 units; for example, 4 entries give a width
        // of 150 and 7 give 85.
        mGrid.cellWidth = 600 / mListCollection.Count;
        // The reposition waits 0.2 seconds so that the destroyed toggles are gone first.
        UIDelayCall.Begin(gameObject, 0.2f, () =>
        {
            mGrid.repositionNow = true;
        });
        mIndexBottom = 0;
        // Shows the first entry of the new type.
        OnChangeHero();
    }

    void OnClickControl()
    {
        // The first toggle that is on sets the type to 1, 2 or 3; toggles after the third are
        // ignored.
        if (mBtnControlTop[0].value == true)
        {
            mIndexTop = 1;
            OnChangeBottom();
        }
        else if (mBtnControlTop[1].value == true)
        {
            mIndexTop = 2;
            OnChangeBottom();
        }
        else if (mBtnControlTop[2].value == true)
        {
            mIndexTop = 3;
            OnChangeBottom();
        }
    }

    void OnClickBottomControl()
    {
        if (mListPage.Count > 0)
        {
            for (int i = 0; i < mListPage.Count; i++)
            {
                // The first page toggle that is on sets the entry index.
                if (mListPage[i].value == true)
                {
                    mIndexBottom = i;
                    if (mListCollection.Count > 0)
                    {
                        OnChangeHero();
                    }
                    break;
                }
            }
        }
    }

    void OnClickClose()
    {
        PopupManager.RemovePopup(gameObject);
    }

    public static void Show()
    {
        // Loads, clones and registers the popup only once.
        if (mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtModule("FormationCombinePopup","Formation");
            GameObject clone = Instantiate(asset) as GameObject;
            PopupManager.AddPopup(clone);
            mInstance = clone.GetComponent<FormationCombinePopup>();
        }
        // Every call, including repeat calls, runs InvalidNow on the instance.
        mInstance.InvalidNow();
    }
}
