/*
 * Shows a ranking window for either dungeon or tower progress, chosen by the runtime type of the
 * object passed to Data. Start finds the widgets by path and takes both models, and the Data
 * setter stores the object and calls InvalidNow. CommitData fills the list from the matching
 * model's rank list and the header from the passed record; any other type leaves the window
 * unchanged. The close button destroys the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankController : UIAutoCommitBehaviour {

    private UISprite titleLabelSprite;
    private UILabel mineRankLabel;
    private UILabel progressLabel;
    private UILabel progressValueLabel;
    private UISprite star;
    private UIButton close;
    private UIPanel scrollView;
    private UIListContent mListContent;
    private object mData;

    private DungeonModel mDungeonModel;
    private LockDemonTowerModel mTowerModel;
	// Use this for initialization
	protected override void Start () {
        titleLabelSprite = UnityHelper.GetSprite(transform, "Background/Title/LabelSprite");
        mineRankLabel = UnityHelper.GetLabel(transform, "Background/MineRankSprite/Label");
        progressLabel = UnityHelper.GetLabel(transform, "Background/ProgressLabel");
        progressValueLabel = UnityHelper.GetLabel(transform, "Background/ProgressLabel/Label");
        star = UnityHelper.GetSprite(transform, "Background/ProgressLabel/Label/Star");
        close = UnityHelper.GetButton(transform, "CloseButton");
        scrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mListContent = scrollView.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("RankItemRenderer", "Dungeon");
		EventDelegate.Add(close.onClick, OnCloseHandler);

        mDungeonModel = ModelManager.GetModel<DungeonModel>();
        mTowerModel = ModelManager.GetModel<LockDemonTowerModel>();
        base.Start();	
	}

    private void OnDestroy()
    {
        if (close != null)
        {
            EventDelegate.Remove(close.onClick, OnCloseHandler);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The rank rows come from the model, not from the passed record, which supplies only
            // the player's own progress and rank.
            if (mData is FubenOrderListVO)
            {
                FubenOrderListVO vo = (FubenOrderListVO)mData;
                titleLabelSprite.spriteName = "rank_title_dungeon";
                progressLabel.text = "副本進度:";
                star.gameObject.SetActive(true);
                // Dungeon ranks show the star sprite beside the star total; tower ranks hide it
                // and show the floor number with a suffix.
                mListContent.DataProvider = mDungeonModel.mDungeonRankListInfo;
                progressValueLabel.text = vo.star.ToString();
                // An order of 0 or below means no rank and shows a fixed text instead of a number.
                mineRankLabel.text = vo.order > 0 ? vo.order.ToString() : "未上榜";
            }
            else if (mData is TowerOrderVO)
            {
                TowerOrderVO vo = (TowerOrderVO)mData;
                titleLabelSprite.spriteName = "rank_title_tower";
                progressLabel.text = "爬塔進度:";
                star.gameObject.SetActive(false);
                mListContent.DataProvider = mTowerModel.mTowerRankListInfo;
                progressValueLabel.text = vo.floor.ToString() + "層";
                mineRankLabel.text = vo.order > 0 ? vo.order.ToString() : "未上榜";
            }
        }
    }

    protected void OnCloseHandler()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    public object Data
    {
        set { mData = value; InvalidNow();}
    }
}
