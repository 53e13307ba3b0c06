/*
 * Shows the hero challenge screen: it sizes its backgrounds and scroll panel to the screen, builds
 * a row of filter buttons, and fills a list with XmlHeroFight rows filtered by race. Clicking a
 * row opens a fight view. InitData and filter clicks (OnClickMinor) both pass a filtered list to
 * the Data setter, and CommitData refills one shared ListCollection from it. The fight view
 * reports back through HeroFightHandler, which asks HeroChallanceModel to send fight requests.
 * When the model later sends "OnHeroChallanceSuccess", the last clicked row is redrawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroChallanceController : Controller {

    private UIPanel mPanel;                 // 面板
    private UIListLayout mGrid;
    private SpringPanel mSpringPanel;
    private UIGrid mBtnGrid;
    private List<GameObject> mBtnGame;
    private GameObject mHeroFightGO;        // 英雄挑战界面
    /// <summary>
    /// Holds the last value passed to the Data setter; CommitData reads it as a
    /// List&lt;XmlHeroFight&gt;.
    /// </summary>
    private object mData;
	private HeroChallanceModel mModel;
    /// <summary>
    /// Created on the first commit, then cleared and refilled on each later one, so the grid keeps
    /// the same collection instance across filter changes.
    /// </summary>
    private ListCollection mListCollection;
    /// <summary>
    /// The row whose fight view was opened last; it is the row redrawn after a successful
    /// challenge.
    /// </summary>
    private HeroChallanceItemRenderer mCurHeroItemRender;

    public HeroChallanceController() {
    }

    protected override void Start() {
        base.Start();

        // 适配屏幕
        UISprite background = UnityHelper.GetSprite(transform, "Canvas/Background");
        // Both heights grow with the screen. With a RealHeight of 960, Background is 960 - 296 +
        // 35 = 699 and Bg is 960 - 436 + 35 = 559.
        background.height = (int)Config.RealHeight - 296 + 35;

        UISprite bg = UnityHelper.GetSprite(transform, "Canvas/Bg");
        bg.height = (int)Config.RealHeight - 436 + 35;

        mPanel = UnityHelper.Get<UIPanel>(transform, "Canvas/HeroPanel");
        Vector4 vec = mPanel.baseClipRegion;
        // NGUI clip regions hold centre x, centre y, width and height. Height is set to the Bg
        // height minus 15 and centre y to minus half of that, so the clip's top edge stays at the
        // panel origin; Bg 559 gives a 544-high region centred at -272.
        vec.w = bg.height - 15;
        vec.y = -vec.w / 2;
        mPanel.baseClipRegion = vec;

        mSpringPanel = mPanel.GetComponent<SpringPanel>();

        mGrid = UnityHelper.Get<UIListLayout>(transform, "Canvas/HeroPanel/Grid");
        mGrid.ItemRenderer = AssetManager.LoadAtModule("HeroChallanceItemRenderer", "HeroChallance");
        mGrid.EventHandler = OnClickItem;
        mBtnGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/BtnGrid");
        mBtnGame = new List<GameObject>();
        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Level,6,12132);
        mModel = ModelManager.GetModel<HeroChallanceModel>();
        mModel.AddObserver("OnHeroChallanceSuccess", OnHeroChallanceSuccess);
        // Sends the open request; the luck values in its response are what the fight view later
        // reads from the model.
        mModel.DoOpenHeroFight();
        EventDelegate.Add(UnityHelper.GetButton(transform, "Border/Close").onClick, OnClickClose);

        // Runs last because it uses mBtnGrid, mPanel, mSpringPanel and mGrid, which are all
        // assigned above.
        InitData();
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        // Removing the observer mirrors the AddObserver in Start, so the model stops calling back
        // into this destroyed controller.
        if (mModel != null) {
            mModel.RemoveObserver("OnHeroChallanceSuccess", OnHeroChallanceSuccess);
            mModel = null;
            mHeroFightGO = null;
            mListCollection.Clear();
            mListCollection = null;
            mCurHeroItemRender = null;
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    private void OnClickClose() {
        ModuleManager.Show("Activity");
    }

    /// <summary>
    /// 初始化英雄数据
    /// </summary>
    private void InitData() {
        // Race 1 matches the first button that CreatBtn(2, 7, 1) builds, so the opening list
        // agrees with the button marked as selected.
        List<XmlHeroFight> hf = XmlModel.GetAll<XmlHeroFight>();
        List<XmlHeroFight> hf2 = new List<XmlHeroFight>();// 初始化英雄挑战序列
        for (int i = 0, max = hf.Count; i < max; i++) {
            if (hf[i].race == 1) {
                hf2.Add(hf[i]);
            }
        }
        Data = hf2;
        mBtnGrid.cellWidth = 200;
        // Builds two buttons with majorType 7 and minor values 1 and 2, each with "is_on" set to
        // 1.
        CreatBtn(2, 7, 1);
    }

    private void CreatBtn(int length,int majorType,int minor) {
        // Returns the scroll panel and its spring target to a fixed starting position before the
        // buttons or the list are replaced.
        mPanel.transform.localPosition = new Vector3(-290f, -255f);
        mPanel.clipOffset = Vector3.zero;
        mSpringPanel.target.y = -349f;

        // Earlier buttons are destroyed first, so calling this again replaces the row instead of
        // adding to it.
        for (int i = 0; i < mBtnGame.Count; i++) {
            Destroy(mBtnGame[i].gameObject);
        }
        mBtnGame.Clear();

        for (int i = 0; i < length; i++) {
            ASObject oo = new ASObject();
            oo["majorType"] = majorType;
            // With minor 1 and length 2 this gives minor values 1 and 2, while "is_on" holds the
            // starting minor on every button.
            oo["minor"] = i+minor;
            oo["is_on"] = minor;

            GameObject go = AssetManager.LoadAtModule("ChartMinorItemRenderer", "Chart");
            GameObject myChapterListItemrendererGame = Instantiate(go) as GameObject;
            myChapterListItemrendererGame.transform.parent = mBtnGrid.transform;
            myChapterListItemrendererGame.transform.localScale = Vector3.one;
            myChapterListItemrendererGame.transform.localPosition = Vector3.zero;
            ChartMinorItemRendererController controller = myChapterListItemrendererGame.GetComponent<ChartMinorItemRendererController>();
            controller.Data = oo;
            controller.eventHandler = OnClickMinor;
            mBtnGame.Add(myChapterListItemrendererGame);
        }
        // Asks the UIGrid to lay out the newly added buttons.
        mBtnGrid.repositionNow = true;
    }

    /// <summary>
    /// Handles the "clickMinor" event from a filter button; all other event types are ignored.
    /// </summary>
    private void OnClickMinor(string type, object data) {
        if (type == "clickMinor") {
            mPanel.transform.localPosition = new Vector3(-290f, -255f);
            mPanel.clipOffset = Vector3.zero;
            mSpringPanel.target.y = -349f;
            ASObject dd = data as ASObject;
            int majorType = (int)dd["majorType"];
            int minor = (int)dd["minor"];
            List<XmlHeroFight> hf = XmlModel.GetAll<XmlHeroFight>();
            List<XmlHeroFight> hf2 = new List<XmlHeroFight>();// 初始化英雄挑战序列
            // Only majorType 7 filters by race. Any other majorType leaves hf2 empty, which
            // empties the list.
            if (majorType == 7) {
                for (int i = 0, max = hf.Count; i < max; i++) {
                    if (hf[i].race == minor) {
                        hf2.Add(hf[i]);
                    }
                }
            }
            // Every button gets the clicked minor in "is_on", and Data is reassigned so each
            // button renderer can redraw with the new selection.
            for (int j = 0; j < mBtnGame.Count; j++) {
                ChartMinorItemRendererController cont = mBtnGame[j].GetComponent<ChartMinorItemRendererController>();
                ASObject oo = cont.Data as ASObject;
                oo["is_on"] = minor;
                cont.Data = oo;
            }
            Data = hf2;
        }
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <value>The data.</value>
    public object Data {
        set {
            mData = value;
            CommitData();
        }
    }

    protected virtual void CommitData() {
        // A null value leaves the current list as it is.
        if (mData != null) {
            List<XmlHeroFight> list = mData as List<XmlHeroFight>;   // 数据为XmlHeroFight的列表
            if (mListCollection == null) {
                mListCollection = new ListCollection(list);
            }
            mListCollection.Clear();
            for (int i = 0; i < list.Count; i++) {
                mListCollection.Add(list[i]);
            }
            // Reassigned after every refill so the UIListLayout rebuilds from the updated
            // collection.
            mGrid.DataProvider = mListCollection;  // 生成列表
        }
    }

    /// <summary>
    /// 选择英雄
    /// </summary>
    private void OnClickItem(string type, object data) {
        // The data is the row renderer itself, which HeroChallanceItemRenderer sends as
        // "OnClickHero"; the event type is not checked here.
        AudioManager.PlayButtonSound();
        HeroChallanceItemRenderer item = data as HeroChallanceItemRenderer;
        XmlHeroFight xmlHero = item.Data as XmlHeroFight;

        // For a row above the player's level this only shows an alert: no fight view opens and
        // mCurHeroItemRender keeps its previous row.
        if (GlobalModel.GetUser().level < xmlHero.open_lv) {
            LabelAlert.Show("需要" + xmlHero.open_lv + "級才能進行挑戰");
            return;
        }

        mCurHeroItemRender = item;
        // The fight view is created once and reused. The "Close" case in HeroFightHandler destroys
        // it and nulls the field, so the next click builds a new one.
        if (mHeroFightGO == null) {
            GameObject chapterStarPrefab = AssetManager.LoadAtModule("HeroChallanceFightView", "HeroChallance");
            mHeroFightGO = Instantiate(chapterStarPrefab) as GameObject;
            mHeroFightGO.transform.parent = transform;
            mHeroFightGO.transform.localScale = Vector3.one;
            mHeroFightGO.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
        }
        UIHeroChallanceFightView cont = mHeroFightGO.GetComponent<UIHeroChallanceFightView>();
        // The handler and data are set on every click, so the reused view always shows the row
        // just chosen.
        cont.eventHandler = HeroFightHandler;
        cont.Data = item.Data as XmlHeroFight;
    }

    private void HeroFightHandler(string type, object data) {
        if (type == "Close") {
            if (mHeroFightGO != null) {
                Destroy(mHeroFightGO);
            }
            mHeroFightGO = null;
        }
        // 挑战一次
        else if (type == "OnFight") {
            AudioManager.GetInstance().PlaySound("kaigao");
            DirectValue hero = ModelManager.GetModel<GlobalModel>().GetDirectByID(12132);
            // A single fight needs at least one of the direct value with ID 12132; the row's cost
            // is not compared here.
            if (hero != null && hero.num > 0) {
                XmlHeroFight heroFightData = data as XmlHeroFight;
                mModel.DoHeroFightProcRequest(heroFightData.hero_id);
            } else {
                LabelAlert.Show("英雄令不夠，無法挑戰！");
            }
        }
        // 连续挑战
        else if (type == "OnFightMore") {
            AudioManager.GetInstance().PlaySound("kaigao");
            XmlHeroFight heroFightData = data as XmlHeroFight;

            // The repeated fight is gated by comparing the player's VIP level with the row's vip
            // field; the alert text is fixed.
            if (GlobalModel.GetUser().vip_lv < heroFightData.vip) {
                LabelAlert.Show("該功能需VIP6開放！");
                return;
            }

            DirectValue hero = ModelManager.GetModel<GlobalModel>().GetDirectByID(12132);
            // The repeated fight is sent as 12 fights, so it needs the cost times 12. For example,
            // a cost of 2 requires at least 24.
            if (hero != null && hero.num >= heroFightData.cost * 12) {
                mModel.DoHeroFightProcRequest(heroFightData.hero_id, 12);
            } else {
                LabelAlert.Show("英雄令不夠，無法挑戰！");
            }
        }
    }

    private void OnHeroChallanceSuccess(object data) {
        if (mCurHeroItemRender != null) {
            // Redraws the chosen row so its fragment progress shows the new values.
            mCurHeroItemRender.InvalidNow();
        }
    }
}
