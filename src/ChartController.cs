/*
 * Builds the collection screen. Three tab toggles each filter a ChartModel list, show a row of
 * sub-category buttons and push the filtered list into a scrolling grid. Start sizes the widgets
 * against Config.RealHeight, requests the panel data, and selects the hero tab after a short
 * delay. Both the GetChartPanelResult notification and the tab change run OnHero. Every assignment
 * to Data runs CommitData at once, which rebuilds the grid and recomputes the overall and
 * per-category completion labels and bars. Sub-category buttons report back through OnClickMinor,
 * and grid items through OnClickItem, which opens either the treasure tip or the drop-search
 * popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 图鉴界面控制器
/// </summary>
public class ChartController : Controller
{
    /// <summary>
    /// 英雄按钮
    /// </summary>
    private UIToggle mTabHero;

    /// <summary>
    /// 装备按钮
    /// </summary>
    private UIToggle mTabEquip;

    /// <summary>
    /// 宝物按钮
    /// </summary>
    private UIToggle mTabTreasure;

    /// <summary>
    /// 容器
    /// </summary>
    private UIPanel mPanel;

    /// <summary>
    /// 表格
    /// </summary>
    private UIListLayout mGrid;
    /// <summary>
    /// Spring component on the list panel. Its target is reset together with the panel position
    /// whenever the list content is replaced.
    /// </summary>
    private SpringPanel mSpringPanel;

    private UIGrid mBtnGrid;

    /// <summary>
    /// Sub-category buttons made by CreatBtn. They are kept so they can be destroyed when another
    /// tab is chosen and updated when one is clicked.
    /// </summary>
    private List<GameObject> mBtnGame;
    /// <summary>
    /// 进度
    /// </summary>
    private UILabel mLblNum;
    /// <summary>
    /// Overall progress fill. CommitData sets its width in proportion to items with state 1, on a
    /// scale up to 500.
    /// </summary>
    private UISprite mProgressNum;

    /// <summary>
    /// Per-category label and bar. Unlike the overall pair, these always count the whole model list
    /// and ignore the current filter.
    /// </summary>
    private UILabel mLblHero;
    private UISprite mProgressHero;

    private UILabel mLblEquip;
    private UISprite mProgressEquip;

    private UILabel mLblTreasure;
    private UISprite mProgressTreasure;

    /// <summary>
    /// Shown instead of the drop-search popup when a treasure item is clicked.
    /// </summary>
    private ChartTreasureTipController mChartTreasureTipController;

    /// <summary>
    /// 数据
    /// </summary>
    private object mData;

    /// <summary>
    /// 图鉴模块
    /// </summary>
    private ChartModel mChartModel;

    /// <summary>
    /// Its openType is put back to 0 when this screen is destroyed.
    /// </summary>
    private ActivityModel mActivityModel;

    /// <summary>
    /// 开始
    /// </summary>
	protected override void Start()
    {
        base.Start();
        #region model
        mChartModel = ModelManager.GetModel<ChartModel>();
        mChartModel.DoGetChartPanelRequest();
        // GetChartPanelResult only re-runs OnHero, which does nothing unless the hero tab is
        // currently on.
        mChartModel.AddObserver("GetChartPanelResult", OnGetChartPanelResult);
        mActivityModel = ModelManager.GetModel<ActivityModel>();
        #endregion
        UISprite mBg = UnityHelper.GetSprite(transform, "Background");
        // The background is stretched to the real screen height and moved down by half of it; for
        // example, RealHeight 1280 gives height 1280 at y -640.
        mBg.height = (int)Config.RealHeight;
        mBg.transform.localPosition = new Vector3(0, -Config.RealHeight / 2,0);
        UIGrid mTab = UnityHelper.Get<UIGrid>(transform, "Border/Tab");
        // Each call adds a tab toggle under the Tab grid, and repositionNow then asks the grid to
        // lay them out.
        mTabHero = ToggleTabController.Show(mTab.transform, "英雄", 1,156,66);
        mTabEquip = ToggleTabController.Show(mTab.transform, "裝備", 1, 156, 66);
        mTabTreasure = ToggleTabController.Show(mTab.transform, "寶物", 1, 156, 66);
        mTab.repositionNow = true;
        // Each onChange handler checks its own toggle's value, so only the tab being switched on
        // rebuilds the list.
        EventDelegate.Add(mTabHero.onChange, OnHero);
        EventDelegate.Add(mTabEquip.onChange, OnEquip);
        EventDelegate.Add(mTabTreasure.onChange, OnTreasure);

        UISprite mPanelBg = UnityHelper.GetSprite(transform, "Canvas/Background");
        // The inner backgrounds are fixed offsets of 296 and 436 pixels below the real screen
        // height.
        mPanelBg.height = (int)Config.RealHeight-296;

        UISprite mBgs = UnityHelper.GetSprite(transform, "Canvas/Bg");
        mBgs.height = (int)Config.RealHeight - 436;

        mPanel = UnityHelper.Get<UIPanel>(transform, "Canvas/HeroPanel");
        Vector4 vec = mPanel.baseClipRegion;
        // The clip height follows the inner background minus 80, and its centre moves down by half
        // that height so the clip region's top stays at the panel origin. For example, mBgs height
        // 844 gives w 764 and y -382.
        vec.w = mBgs.height - 80;
        vec.y = -vec.w / 2;
        mPanel.baseClipRegion = vec;
        mSpringPanel = mPanel.GetComponent<SpringPanel>();
        mGrid = UnityHelper.Get<UIListLayout>(transform, "Canvas/HeroPanel/Grid");
        // Grid items are built from the Chart module's ChartItemRenderer prefab and report clicks
        // to OnClickItem.
        mGrid.ItemRenderer = AssetManager.LoadAtModule("ChartItemRenderer", "Chart");        
		mGrid.EventHandler = OnClickItem;

        mBtnGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/BtnGrid");
        mBtnGame = new List<GameObject>();

        #region lable
        mLblNum = UnityHelper.GetLabel(transform, "Canvas/LabelNum");
        mProgressNum = UnityHelper.GetSprite(mLblNum, "ProgressBg/Progress");

        mLblHero = UnityHelper.GetLabel(transform, "Canvas/Minor/ProgressBgHero/Label");
        mProgressHero = UnityHelper.GetSprite(transform, "Canvas/Minor/ProgressBgHero/Progress");

        mLblEquip = UnityHelper.GetLabel(transform, "Canvas/Minor/ProgressBgEquip/Label");
        mProgressEquip = UnityHelper.GetSprite(transform, "Canvas/Minor/ProgressBgEquip/Progress");

        mLblTreasure = UnityHelper.GetLabel(transform, "Canvas/Minor/ProgressBgTreasure/Label");
        mProgressTreasure = UnityHelper.GetSprite(transform, "Canvas/Minor/ProgressBgTreasure/Progress");
        #endregion

        mChartTreasureTipController = UnityHelper.Get<ChartTreasureTipController>(transform, "ChartTreasureTip");

        // Selecting the hero tab is delayed by 0.3 s. Setting value to true fires OnHero through
        // onChange.
        UIDelayCall.Begin(transform.gameObject,0.3f,delegate()
        {
            mTabHero.value = true;
        });

        SubUserInfoController.Show(this.gameObject.transform, 60, -32, SubUserInfoType.Normal, 0, 0, 0L);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // mChartModel is assigned only in Start, so the null check skips cleanup when Start never
        // ran. Clearing Copy drops the value stored by
        // ChartDropSearchController.OnClickSearchItem.
        if (mChartModel != null)
        {
            mChartModel.RemoveObserver("GetChartPanelResult", OnGetChartPanelResult);
            mActivityModel.openType = 0;
            mActivityModel = null;
            mChartModel.Copy = null;
            mChartModel = null;
        }
    }

    private void OnGetChartPanelResult(System.Object data)
    {
        OnHero();
    }

    private void OnHero()
    {
        if (mTabHero.value == true)
        {          
            List<ChartVO> mList = new List<ChartVO>();
            foreach (ChartVO item in mChartModel.Heros)
            {
                // The first hero view shows only race 1, which matches the first button that
                // CreatBtn(2, 7, 1) creates.
                if (item.dropSearch.race == 1)
                {
                    mList.Add(item);
                }
            }
            this.Data = mList;

            // The arguments are button count, major type and first minor value: here, two buttons
            // with minor 1 and 2 for major type 7.
            mBtnGrid.cellWidth = 200f;
            CreatBtn(2, 7, 1);
        }
    }

    private void OnEquip()
    {
        if (mTabEquip.value == true)
        {
            List<ChartVO> mList = new List<ChartVO>();
            foreach (ChartVO item in mChartModel.Equips)
            {
                if (item.dropSearch.minor_type == 1)
                {
                    mList.Add(item);
                }
            }
            this.Data = mList;

            // Four buttons with minor 1 to 4, in cells 150 wide instead of 200.
            mBtnGrid.cellWidth = 150f;
            CreatBtn(4, 1, 1);
        }
    }

    private void OnTreasure()
    {
        if (mTabTreasure.value == true)
        {
            List<ChartVO> mList = new List<ChartVO>();
            foreach (ChartVO item in mChartModel.Treasures)
            {
                // The treasure tab starts at minor 5. CreatBtn(2, 3, 5) creates buttons for minor
                // 5 and 6, and the list is filtered by 5 to match.
                if (item.dropSearch.minor_type == 5)
                {
                    mList.Add(item);
                }
            }
            this.Data = mList;

            mBtnGrid.cellWidth = 200f;
            CreatBtn(2, 3, 5);
        }
    }

    private void CreatBtn(int length, int majorType, int minor)
    {
        // Resets the scroll view's position, clip offset and spring target together, so a new list
        // is not shown at the old scroll offset and the spring does not pull back to an old
        // target.
        mPanel.transform.localPosition = new Vector3(-290, -350);
        mPanel.clipOffset = Vector3.zero;
        mSpringPanel.target.y = -349;

        // Old buttons are destroyed and the list cleared before new ones are made; Unity carries
        // out Destroy at the end of the frame.
        for (int i = 0; i < mBtnGame.Count; i++)
        {
            Destroy(mBtnGame[i].gameObject);
        }
        mBtnGame.Clear();

        for (int i = 0; i < length; i++)
        {
            ASObject obj = new ASObject();
            // majorType tells OnClickMinor which model list to filter. minor counts up from the
            // first value, so a first value of 5 gives 5 and 6. is_on starts at the first value on
            // every button, matching the list the tab handler has just shown.
            obj["majorType"] = majorType;
            obj["minor"] = i + minor;
            obj["is_on"] = minor;
            GameObject minorItem = AssetManager.LoadAtModule("ChartMinorItemRenderer", "Chart");
            GameObject go = Instantiate(minorItem) as GameObject;
            go.transform.parent = mBtnGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            ChartMinorItemRendererController minorController = go.GetComponent<ChartMinorItemRendererController>();
            minorController.Data = obj;
            // The button renderer reports clicks here as "clickMinor" together with this object.
            minorController.eventHandler = OnClickMinor;
            mBtnGame.Add(go);
        }
        mBtnGrid.repositionNow = true;
    }

    private void OnClickMinor(string type, object data)
    {
        if (type == "clickMinor")
        {
            // Same reset as in CreatBtn, so each sub-category list starts from the top.
            mPanel.transform.localPosition = new Vector3(-290, -350);
            mPanel.clipOffset = Vector3.zero;
            mSpringPanel.target.y = -349;

            ASObject obj = (ASObject)data;

            int majorType = (int)obj["majorType"];
            int minor = (int)obj["minor"];
            List<ChartVO> mList = new List<ChartVO>();
            // Major type 7 filters heroes by race, and 1 and 3 filter equipment and treasures by
            // minor_type. Any other value leaves the list empty.
            if (majorType == 7)
            {
                foreach (ChartVO item in mChartModel.Heros)
                {
                    if (item.dropSearch.race == minor)
                    {
                        mList.Add(item);
                    }
                }
            }

            if (majorType == 1)
            {
                foreach (ChartVO item in mChartModel.Equips)
                {
                    if (item.dropSearch.minor_type == minor)
                    {
                        mList.Add(item);
                    }
                }
            }

            if (majorType == 3)
            {
                foreach (ChartVO item in mChartModel.Treasures)
                {
                    if (item.dropSearch.minor_type == minor)
                    {
                        mList.Add(item);
                    }
                }
            }

            // Every button gets the clicked minor in is_on and has its Data reassigned, so all
            // buttons carry the same selected value.
            for (int i = 0; i < mBtnGame.Count; i++)
            {
                ChartMinorItemRendererController minorController = mBtnGame[i].GetComponent<ChartMinorItemRendererController>();
                ASObject aso = (ASObject)minorController.Data;
                aso["is_on"] = minor;
                minorController.Data = aso;

            }

            this.Data = mList;
        }

    }
    /// <summary>
    /// 数据属性
    /// </summary>
    public object Data
    {
        set
        {
            // Each assignment runs CommitData, so the grid and all counters are rebuilt every
            // time. A null value leaves the view unchanged.
            mData = value;
            CommitData();
        }
    }

    /// <summary>
    /// 显示数据
    /// </summary>
    protected virtual void CommitData()
    {
     
        if (mData != null)
        {
            // mData must be a List<ChartVO>; every setter call in this class passes one.
            List<ChartVO> mList = (List<ChartVO>)mData;
            
            mGrid.DataProvider = new ListCollection(mList);
            int num = 0;
            foreach (ChartVO item in mList)
            {
                if (item.state == 1)
                {
                    num++;
                }
            }
            mLblNum.text = "完成度" + num + "/" + mList.Count;
            mLblNum.MakePixelPerfect();
            // The overall bar width is 500 * completed / total in integer arithmetic; for example,
            // 3 of 12 gives 125. An empty list gives width 0.
            mProgressNum.width = mList.Count > 0 ? (500 * num / mList.Count) : 0;
            mProgressNum.MakePixelPerfect();

            // The three category counters use the full model lists on a 120-pixel scale; for
            // example, 7 of 20 heroes gives 42.
            int num_2 = 0;
            foreach (ChartVO item in mChartModel.Heros)
            {
                if (item.state == 1)
                {
                    num_2++;
                }
            }

            mLblHero.text = num_2+"/"+ mChartModel.Heros.Count;
            mLblHero.MakePixelPerfect();
            mProgressHero.width = (120 * num_2 / mChartModel.Heros.Count);
            mProgressHero.MakePixelPerfect();

            int num_3 = 0;
            foreach (ChartVO item in mChartModel.Equips)
            {
                if (item.state == 1)
                {
                    num_3++;
                }
            }

            mLblEquip.text = num_3 + "/" + mChartModel.Equips.Count;
            mLblEquip.MakePixelPerfect();
            mProgressEquip.width = (120 * num_3 / mChartModel.Equips.Count);
            mProgressEquip.MakePixelPerfect();

            int num_4 = 0;
            foreach (ChartVO item in mChartModel.Treasures)
            {
                if (item.state == 1)
                {
                    num_4++;
                }
            }

            mLblTreasure.text = num_4 + "/" + mChartModel.Treasures.Count;
            mLblTreasure.MakePixelPerfect();
            mProgressTreasure.width = (120 * num_4 / mChartModel.Treasures.Count);
            mProgressTreasure.MakePixelPerfect();
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "DropSearch")
        {
            // The click arrives as "DropSearch" with the item's ChartVO, forwarded by
            // ChartItemRendererController after its detail popup returns it.
            ChartVO vo = (ChartVO)data;
            // Major type 3 only shows the treasure tip. Every other type opens the drop-search
            // popup for the item's id.
            if (vo.dropSearch.major_type == 3)
            {
                mChartTreasureTipController.gameObject.SetActive(true);
            }
            else
            {
                ChartDropSearchController.Show(vo.dropSearch.id, null);
            }
        }
    }
}
