/*
 * Embeds the stone module's prefab in the formation screen and feeds it the selected hero. Start
 * loads and attaches the stone controller, hides its menu, hero list and center, routes events
 * from it and from the insert controller to Handler, and sets mIsInit. The first CommitData runs
 * when the insert controller reports InitComplete; after that, Data assignments commit directly.
 */
using UnityEngine;

/// <summary>
/// 阵容锻造控制器
/// </summary>
public class FormationHeroStoneController : UIAutoCommitBehaviour
{
    private StoneController mStoneController;
    private StoneInsertController mStoneInsertController;

    private GameObject mGoTop;
    private GameObject mGoBottom;

    private bool mIsInit = false;

    private HeroValue mData;//当前查看的英雄信息，当前只使用里面的宝石，以及是否解锁开关
    private FormationModel mFormationModel;

    protected override void Start()
    {
        UITexture Bg = UnityHelper.Get<UITexture>(transform, "Background");
        // The background is at least 960 units tall and is moved down by half the real screen
        // height.
        Bg.height = (int)Mathf.Max(Config.RealHeight, 960);
        Bg.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0f);

        GameObject stone = AssetManager.LoadAtModule("StoneModule", "Stone");
        mStoneController = NGUITools.AddChild(gameObject, stone).GetComponent<StoneController>();
        mStoneController.GetComponent<UIPanel>().depth = 19;
        // Both child controllers report back through Handler, which turns their events into
        // formation model notifications.
        mStoneController.Handler = Handler;

        mStoneController.GetComponent<UIFullWidthAdjustor>().enabled = false;
        mStoneController.gameObject.transform.localScale = Vector3.one;

        mStoneInsertController = UnityHelper.Get<StoneInsertController>(mStoneController.gameObject, "Insert");
        mStoneInsertController.Handler = Handler;

        UnityHelper.GetObject(mStoneInsertController.gameObject, "Top/Heroes/ScrollView").SetActive(false);
        UnityHelper.GetObject(mStoneInsertController.gameObject, "Top/Heroes/Sprite").SetActive(false);
        UnityHelper.Get<UIPanel>(mStoneInsertController.gameObject, "Bottom/ScrollView").depth = 20;

        UnityHelper.GetObject(mStoneController.gameObject, "Menu").SetActive(false);
        UnityHelper.GetObject(mStoneInsertController.gameObject, "Center").SetActive(false);

        mGoTop = UnityHelper.GetObject(mStoneInsertController.gameObject, "Top");
        mGoBottom = UnityHelper.GetObject(mStoneInsertController.gameObject, "Bottom");

        mFormationModel = ModelManager.GetModel<FormationModel>();
        mIsInit = true;
        base.Start();
    }

    protected override void CommitData()
    {
        mStoneInsertController.ChangeFormationHero(mData);

        base.CommitData();
    }

    private void Handler(string name, object data)
    {
        if (name == "ShowStoneSelectRender")
        {
            // ShowStoneSelectRender sends the SHOW_STONE_SELECT_RENDER notification with false,
            // and HideStoneSelectRender sends it with true.
            mFormationModel.NotifyAnObserver("SHOW_STONE_SELECT_RENDER", false);
        }
        else if (name == "HideStoneSelectRender")
        {
            mFormationModel.NotifyAnObserver("SHOW_STONE_SELECT_RENDER", true);
        }
        else if (name == "InitComplete")
        {
            //调整机型_缩放
            if (Config.Aspect > 0.56338f)
            {
                mGoTop.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
                mGoBottom.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
                // The top block is lowered by a scaled offset, rounded to a whole number through
                // the N0 string. An aspect of 0.8 gives a scale of 0.6 and y = -(0.4 × 400) - 230
                // × 0.6 = -298. At scale 1 the formula gives -230, which matches the narrow-screen
                // branch.
                mGoTop.transform.localPosition = new Vector3(0, int.Parse(((-(1 - mGoTop.transform.localScale.y) * 400) - 230 * mGoTop.transform.localScale.y).ToString("N0")));
            }
            else
            {
                mGoTop.transform.localPosition = new Vector3(0, -230);
            }
            // The layout is set before the hero is handed to the insert controller.
            CommitData();
        }
        else if (name == "OnClickShop")
        {
            mFormationModel.NotifyAnObserver("SHOW_STONE_SELECT_RENDER", false);
            mStoneController.OnClickShop();
        }
        else if (name == "GotoInsert")
        {
            mFormationModel.NotifyAnObserver("SHOW_STONE_SELECT_RENDER", false);
            ModuleManager.Show("Stone");
        }
    }

    /// <summary>
    /// Assignments before Start only store the hero, which is used later on InitComplete.
    /// </summary>
    public HeroValue Data
    {
        get { return mData; }
        set
        {
            mData = value;
            if (mIsInit)
            {
                CommitData();
            }
        }
    }
}
