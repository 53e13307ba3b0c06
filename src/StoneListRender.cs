/*
 * Shows the player's stones in a tiled, scrollable list that five popup menus filter. The chosen
 * filter values are kept in the shared StoneModel, so they survive between openings. Start sizes
 * the scroll area, wires the buttons and fetches the model. CommitData then rebuilds the list
 * through ChangeFilter, which asks the model for matching stones and hands them to the layout.
 * Each filter button lazily creates its popup, whose callback stores the new value in the model,
 * relabels the button and rebuilds the list; list events go out through eventHandler.
 */
using UnityEngine;

public class StoneListRender : UIScriptBehaviour
{
    /// <summary>
    /// Receives every event the list raises, plus the "OnFirstSelect" event after each default
    /// rebuild; while it is null, those events are dropped.
    /// </summary>
    public TypeEventHandler eventHandler;
    private UILabel mFilter1;
    private UILabel mFilter2;
    private UILabel mFilter3;
    private UILabel mFilter4;
    private UILabel mFilter5;
    private UIListLayoutTiled mLayout;
    /// <summary>
    /// Each popup is created on its button's first click and reused afterwards, so these stay null
    /// until then.
    /// </summary>
    private UIStoneFilterPopup mSuitFilter;
    private UIStoneFilterPopup mQualityFilter;
    private UIStoneFilterPopup mTypeFilter;
    private UIStoneFilterPopup mLevelFilter;
    private UIStoneFilterPopup mStarFilter;
    /// <summary>
    /// When false, the type button is hidden and ChangeFilter takes the type from this behaviour's
    /// data instead of the model's SelectType.
    /// </summary>
    public bool mIsDiplaySuit;
    private StoneModel mModel;

    protected override void Start()
    {
        UIPanel panel = UnityHelper.Get<UIPanel>(this.transform, "ScrollView");
        Vector4 region = panel.baseClipRegion;
        // The clip height is the screen height minus 702 units; for a RealHeight of 1280 that
        // gives 578, a y of -289 so the region extends downward from the panel origin, and a
        // background height of 597.
        region.w = Config.RealHeight - 132f - 370f - 200f;
        region.y = -region.w / 2;
        panel.baseClipRegion = region;
        UIUnitSprite bkg = UnityHelper.GetSprite(this.transform, "Background");
        bkg.height = (int)region.w + 19;
        panel.transform.localPosition = new Vector3(0, -600, 0);

        mLayout = UnityHelper.Get<UIListLayoutTiled>(panel, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("StoneItemRender", "Stone");
        // Item events are routed through OnTypeEvent so they reach whichever eventHandler is set
        // when they fire, not the one set when Start ran.
        mLayout.EventHandler = new TypeEventHandler(OnTypeEvent);

        UIButton btnFilter1 = UnityHelper.GetButton(this.transform, "Menu/Filter1");
        UIButton btnFilter2 = UnityHelper.GetButton(this.transform, "Menu/Filter2");
        UIButton btnFilter3 = UnityHelper.GetButton(this.transform, "Menu/Filter3");
        UIButton btnFilter4 = UnityHelper.GetButton(this.transform, "Menu/Filter4");
        UIButton btnFilter5 = UnityHelper.GetButton(this.transform, "Menu/Filter5");

        EventDelegate.Add(btnFilter1.onClick, new EventDelegate.Callback(this.OnClickFilter1));
        EventDelegate.Add(btnFilter2.onClick, new EventDelegate.Callback(this.OnClickFilter2));
        EventDelegate.Add(btnFilter3.onClick, new EventDelegate.Callback(this.OnClickFilter3));
        EventDelegate.Add(btnFilter4.onClick, new EventDelegate.Callback(this.OnClickFilter4));
        EventDelegate.Add(btnFilter5.onClick, new EventDelegate.Callback(this.OnClickFilter5));


        // The label inside each button shows the current choice; the filter callbacks rewrite it.
        mFilter1 = btnFilter1.GetComponentInChildren<UILabel>();
        mFilter2 = btnFilter2.GetComponentInChildren<UILabel>();
        mFilter3 = btnFilter3.GetComponentInChildren<UILabel>();
        mFilter4 = btnFilter4.GetComponentInChildren<UILabel>();
        mFilter5 = btnFilter5.GetComponentInChildren<UILabel>();

        mModel = ModelManager.GetModel<StoneModel>();

        base.Start();
    }

    protected override void CommitData()
    {
        // The list is rebuilt before the menu is toggled, and repositioning the grid closes the
        // gap left when Filter3 is hidden.
        this.CheckDefault();
        UnityHelper.GetObject(this.transform, "Menu/Filter3").SetActive(mIsDiplaySuit);
        UnityHelper.Get<UIGrid>(this.transform, "Menu").Reposition();
    }

    void OnDestroy()
    {
        // Clears the isSelect flag on every stone in the global list; nulling the field makes a
        // second call do nothing.
        if (mModel != null)
        {
            mModel.SetStoneNoSelect();
            mModel = null;
        }
    }

    public void CheckDefault()
    {
        if (mModel != null)
        {
            // Reapplies the filters remembered in the model, so a reopened view shows the same
            // subset.
            this.ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);

        }
        // Fires even when the list is empty, in which case the stone passed is null.
        OnTypeEvent("OnFirstSelect", GetFirstStone());
    }

    private void ChangeFilter(int suit, int quality, int type, int level, int star)
    {
        // Without the type menu, the type filter comes from mData, which must hold an int; the
        // final true drops stones whose suit field is nonzero.
        if (!mIsDiplaySuit)
        {
            mLayout.DataProvider = mModel.GetStoneByFilter(suit, quality, (int)mData , level, star, true);
        }
        else
        {
            mLayout.DataProvider = mModel.GetStoneByFilter(suit, quality, type, level, star, true);
        }
    }

    /// <summary>
    /// Re-runs the current filters so the list reflects stones changed by a smelt.
    /// </summary>
    void OnSmeltSucceed(object data)
    {
        this.ChangeFilter(mModel.SelectSuit,mModel.SelectQuality,mModel.SelectType,mModel.SelectLevel,mModel.SelectStar);
    }

    void OnTypeEvent(string type, object data)
    {
        if (eventHandler != null)
        {
            eventHandler(type, data);
        }
    }

    /// <summary>
    /// Loads and parents the popup once, then only reopens it, seeded with the current choice.
    /// </summary>
    private void OnClickFilter1()
    {
        if (mSuitFilter == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("StoneSuitPopup", "Stone");
            GameObject go = NGUITools.AddChild(this.gameObject, prefab);
            mSuitFilter = go.GetComponent<UIStoneFilterPopup>();
            mSuitFilter.onTrigger = new TypeEventHandler(this.OnFilterSuit);
        }
        // Suit values are stored as the popup index followed by a 1, so dividing by 10 recovers
        // the index: 31 gives 3, and 0 gives 0.
        int index = mModel.SelectSuit / 10;
        mSuitFilter.Data = index;
        mSuitFilter.gameObject.SetActive(true);
    }

    void OnFilterSuit(string type, object data)
    {
        int index = (int)data;
        // Builds the suit by appending "1" to the index, so index 3 becomes 31, while index 0
        // means no suit filter and stays 0.
        int selectSuit = index > 0 ? int.Parse(data.ToString() + "1") : 0;
        // An unchanged choice returns early, leaving the label and the list untouched.
        if (mModel.SelectSuit == selectSuit) return;
        mModel.SelectSuit = selectSuit;
        // type carries the popup's display text, shown with a down arrow.
        mFilter1.text = type + "▼";
        ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
    }

    private void OnClickFilter2()
    {
        if (mQualityFilter == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("StoneQualityPopup", "Stone");
            GameObject go = NGUITools.AddChild(this.gameObject, prefab);
            mQualityFilter = go.GetComponent<UIStoneFilterPopup>();
            mQualityFilter.onTrigger = new TypeEventHandler(this.OnFilterQuality);
        }
        // Both branches yield SelectQuality itself, so the popup opens on the stored quality.
        int index = mModel.SelectQuality == 0 ? 0 : mModel.SelectQuality;
        mQualityFilter.Data = index;
        mQualityFilter.gameObject.SetActive(true);
    }

    void OnFilterQuality(string type, object data)
    {
        // The popup index is stored as the quality filter without conversion, unlike the suit.
        int index = (int)data;
        if (mModel.SelectQuality == index) return;
        mModel.SelectQuality = index;
        mFilter2.text = type + "▼";
        ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);

    }

    private void OnClickFilter3()
    {
        if (mTypeFilter == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("StoneTypePopup", "Stone");
            GameObject go = NGUITools.AddChild(this.gameObject, prefab);
            mTypeFilter = go.GetComponent<UIStoneFilterPopup>();
            mTypeFilter.onTrigger = new TypeEventHandler(this.OnFilterType);
        }
        int index = mModel.SelectType;
        mTypeFilter.Data = index;
        mTypeFilter.gameObject.SetActive(true);
    }

    void OnFilterType(string type, object data)
    {
        int index = (int)data;
        if (mModel.SelectType == index) return;
        mModel.SelectType = index;
        mFilter3.text = type + "▼";
        ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);

    }

    private void OnClickFilter4()
    {
        if (mLevelFilter == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("StoneLevelPopup", "Stone");
            GameObject go = NGUITools.AddChild(this.gameObject, prefab);
            mLevelFilter = go.GetComponent<UIStoneFilterPopup>();
            mLevelFilter.onTrigger = new TypeEventHandler(this.OnFilterLevel);
        }
        int index = mModel.SelectLevel;
        mLevelFilter.Data = index;
        mLevelFilter.gameObject.SetActive(true);
    }

    void OnFilterLevel(string type, object data)
    {
        int index = (int)data;
        if (mModel.SelectLevel == index) return;
        mModel.SelectLevel = index;
        mFilter4.text = type + "▼";
        ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);

    }

    private void OnClickFilter5()
    {
        if (mStarFilter == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("StoneStarPopup","Stone");
            GameObject go = NGUITools.AddChild(this.gameObject, prefab);
            mStarFilter = go.GetComponent<UIStoneFilterPopup>();
            mStarFilter.onTrigger = new TypeEventHandler(this.OnFilterStar);
        }
        int index = mModel.SelectStar;
        mStarFilter.Data = index;
        mStarFilter.gameObject.SetActive(true);
    }

    void OnFilterStar(string type, object data)
    {
        int index = (int)data;
        if (mModel.SelectStar == index) return;
        mModel.SelectStar = index;
        mFilter5.text = type + "▼";
        ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);

    }

    /// <summary>
    /// Returns the first entry of the current list, or null when nothing matches; DataProvider must
    /// already have been set by ChangeFilter.
    /// </summary>
    public StoneValue GetFirstStone()
    {
        StoneValue val = null;
        if (mLayout.DataProvider.Count > 0)
        {
            val = mLayout.DataProvider[0] as StoneValue;
        }
        return val;
    }

    /// <summary>
    /// Tells the list's collection that this stone changed, so the layout can refresh its row.
    /// </summary>
    public void SelectStoneData(StoneValue val)
    {
        mLayout.DataProvider.UpdateItem(val);
    }
}
