/*
 * Hero picker panel opened from the feeding screen: two tabs split the heroes by race 1 and 2, and
 * the grid shows only the heroes of the chosen race. Data can be set before Start: mHeroData is
 * still null then, so the setter only stores the list, and Start does the first filtering, with
 * race 1. After Start, setting Data filters again by the last chosen race.
 */
using System.Collections.Generic;
using UnityEngine;

public class DaoHengHeroPanelController : Controller
{
    private UIGrid mBtnGrid;
    private UIListLayout mGrid;
    private UIButton mBtnReturn;
    private List<GameObject> mBtnGame;
    private UIPanel mHeroPanel;
    private List<DaoHengHeroValue> mData;
    private List<DaoHengHeroValue> mHeroData;
    /// <summary>
    /// Race of the selected tab, kept so that a new Data list is filtered the same way.
    /// </summary>
    private int mRace = 1;

    protected override void Start()
    {
        base.Start();

        UISprite overlay = UnityHelper.GetSprite(transform, "Overlay");
        overlay.height = (int)Config.RealHeight;
        overlay.transform.localPosition = new Vector3(0, -(int)Config.RealHeight / 2, 0);

        UISprite bg = UnityHelper.GetSprite(transform, "Background");
        bg.height = (int)Config.RealHeight - 236;

        UISprite border = UnityHelper.GetSprite(transform, "Bg");
        border.height = (int)Config.RealHeight - 456;

        mHeroPanel = UnityHelper.Get<UIPanel>(transform, "HeroPanel");
        Vector4 clip = mHeroPanel.baseClipRegion;
        // The clip height follows the border, 5 less, and is centred on it: a real height of 1136
        // gives a border of 680, a clip height of 675 and a clip centre y of -337.5.
        clip.w = border.height - 5;
        clip.y = -clip.w / 2;
        mHeroPanel.baseClipRegion = clip;

        mBtnGrid = UnityHelper.Get<UIGrid>(transform, "Border/Tab");
        mBtnGame = new List<GameObject>();

        mGrid = UnityHelper.Get<UIListLayout>(transform, "HeroPanel/Grid");
        mGrid.ItemRenderer = AssetManager.LoadAtModule("DaoHengItemRenderer", "DaoHeng");
        mHeroData = new List<DaoHengHeroValue>();

        mBtnReturn = UnityHelper.GetButton(transform, "BtnReturn");
        mBtnReturn.transform.localPosition = new Vector3(0, -(int)Config.RealHeight + 181, 0);
        EventDelegate.Add(mBtnReturn.onClick, OnClickReturn);

        for (int i = 0; i < mBtnGame.Count; ++i)
        {
            GameObject.Destroy(mBtnGame[i].gameObject);
        }
        mBtnGame.Clear();

        // Two tab buttons with minor 1 and 2; is_on starts at 1, the same value as the initial
        // mRace.
        for (int i = 0; i < 2; ++i)
        {
            ASObject data = new ASObject();
            data["majorType"] = 7;
            data["minor"] = i + 1;
            data["is_on"] = 1;
			GameObject chartObj = AssetManager.LoadAtModule("ChartMinorItemRenderer", "Chart");
            GameObject btn = GameObject.Instantiate(chartObj) as GameObject;
            btn.transform.parent = mBtnGrid.transform;
            btn.transform.localScale = Vector3.one;
            btn.transform.localPosition = Vector3.zero;
            ChartMinorItemRendererController r = btn.GetComponent<ChartMinorItemRendererController>();
            r.Data = data;
            r.eventHandler = OnClickMinor;
            mBtnGame.Add(btn);
        }
        mBtnGrid.repositionNow = true;

        // mData must already be set here; the feeding screen sets Data right after activating the
        // panel, before Start runs.
        foreach (var item in mData)
        {
            if (item.race == 1)
            {
                mHeroData.Add(item);
            }
        }
        CommitData();
    }

    private void OnClickReturn()
    {
        AudioManager.PlayButtonSound();
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Filters mHeroData again by the clicked minor, used as the race, and writes that minor into
    /// every tab's is_on before redrawing the grid.
    /// </summary>
    private void OnClickMinor(string type, object data)
    {
        if (type == "clickMinor")
        {
            ASObject temp = (ASObject)data;
            int minor = (int)temp["minor"];
            mRace = minor;
            mHeroData.Clear();
            if (mData != null)
            {
                foreach (var item in mData)
                {
                    if (item.race == minor)
                    {
                        mHeroData.Add(item);
                    }
                }
            }

            for (int i = 0; i < mBtnGame.Count; ++i)
            {
                ChartMinorItemRendererController r = mBtnGame[i].GetComponent<ChartMinorItemRendererController>();
                ASObject t = (ASObject)r.Data;
                t["is_on"] = minor;
                r.Data = t;
            }
            CommitData();
        }
    }

    public virtual List<DaoHengHeroValue> Data
    {
        get
        {
            return mData;
        }
        set
        {
            mData = value;
            if (mHeroData != null)
            {
                ASObject sel = new ASObject();
                sel["minor"] = mRace;
                OnClickMinor("clickMinor", sel);
            }
            CommitData();
        }
    }

    /// <summary>
    /// Pushes the filtered list to the grid; before Start, mHeroData is null and nothing happens.
    /// </summary>
    protected virtual void CommitData()
    {
        if (mHeroData != null)
        {
            mGrid.DataProvider = new ListCollection(mHeroData);
        }
    }
}
