/*
 * Shows the world-level bonus screen. Start fills the static text, sizes the scroll clip to the
 * screen, subscribes to WorldLevelModel and requests data for the selected activity. The reply
 * builds one row per tier, marks at most one row as active and then shows the world level.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldLevelController : Controller
{
    private GameObject mGoTop;
    private GameObject mGoCenter;
    private UILabel mLblLevel;
    private UIListContent mListContent;
    private UIPanel mListPanel;
    private ListCollection mListCollection;

    private WorldLevelModel mModel;
    private List<XmlWorldLevel> mXmls;
    private int mActivity_id;

    protected override void Start()
    {
        mGoTop = UnityHelper.GetObject(transform, "Top");
        mGoCenter = UnityHelper.GetObject(transform, "Center");
        UnityHelper.GetLabel(mGoTop, "Desc").text = "世界等級為等級前50玩家的平均等級，若玩家等級低於世界等級達一定階段，則自動掛機、快速戰鬥時可享受對應階段經驗加成。";
        UnityHelper.GetLabel(mGoTop, "Time").text = "活動時間: 永久";
        mLblLevel = UnityHelper.GetLabel(mGoTop, "Level");
        mListPanel = UnityHelper.Get<UIPanel>(transform, "Center/ScrollView");
        mListContent = UnityHelper.Get<UIListContent>(mListPanel, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("WorldLevelItemRender", "WorldLevel");
        Vector4 vt = mListPanel.baseClipRegion;
        // The clip height grows with the screen. RealHeight 1136 gives 1136 - 616 + 110 + 66 =
        // 696, and y = -348 keeps the clip's top edge at the panel origin.
        vt.w = Config.RealHeight - 616f + 110f + 66f;
        vt.y = -vt.w / 2;
        mListPanel.baseClipRegion = vt;
        mXmls = XmlModel.GetAll<XmlWorldLevel>();

        MoreActivityModel activityModel = ModelManager.GetModel<MoreActivityModel>();
        ASObject dataObj = new ASObject();

        mActivity_id = activityModel.selectID;
        mModel = ModelManager.GetModel<WorldLevelModel>();
        mModel.AddObserver(WorldLevelEventType.ON_OPEN_WORLD_LEVEL_SUCCEED, OnOpenWorldLevelSucceed);
        mModel.DoOpenWorldLevel(mActivity_id);
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(WorldLevelEventType.ON_OPEN_WORLD_LEVEL_SUCCEED, OnOpenWorldLevelSucceed);
        }
    }

    void OnOpenWorldLevelSucceed(object data)
    {
        GetWorldBuffRetVO worldBuffModel = data as GetWorldBuffRetVO;
        if (mListCollection == null)
        {
            mListCollection = new ListCollection();
        }
        mListCollection.Clear();
        // Every row shares the same reply object and differs only by index. The renderer reads its
        // tier through data.listvo[index].
        for (int i = 0; i < worldBuffModel.listvo.listvo.Count; i++)
        {
            WorldLevelItemValue value = new WorldLevelItemValue();
            value.data = worldBuffModel.listvo;
            value.index = i;
            value.status = 0;
            mListCollection.Add(value);
        }
        mListContent.DataProvider = mListCollection;
        // Scans from the last tier backward and activates only the first tier whose dlv is met by
        // wlv - ulv. For example, with tiers 5, 10 and 20 and a difference of 12, the tier with 10
        // is marked. If no tier qualifies, no row is active.
        for (int i = mListContent.DataProvider.Count - 1; i >= 0; i--)
        {
            WorldLevelItemValue value = mListContent.DataProvider[i] as WorldLevelItemValue;
            if (value.data.wlv - value.data.ulv >= value.data.listvo[value.index].dlv)
            {
                value.status = 1;
                mListContent.DataProvider.UpdateItem(value);
                break;
            }
        }
        mLblLevel.text = string.Format("當前世界等級: {0}", worldBuffModel.listvo.wlv);
    }

    void CommitData()
    {

    }
}
