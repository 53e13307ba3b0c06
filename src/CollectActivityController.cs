using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The collection module (CollectActivityModule): joins the collection canvas on the module root
/// with the handbook canvas under it, the sum popup and the models. The canvas asks through
/// onTrigger (sum, handbook); an activation by DaoHengModel (heroes) or TreasureBuffModel
/// (equipment, treasures) redraws its grid; the handbook canvas asks for a handbook's detail, and
/// CollectActivityModel's replies fill and update it.
/// </summary>
public class CollectActivityController : Controller
{
    private CollectActivityCanvas mCanvas;
    private CollectHandbookCanvas mHandbook;
    private CollectActivityModel mModel;
    private DaoHengModel mDaoHengModel;
    private TreasureBuffModel mTreasureBuffModel;

    protected override void Start()
    {
        mCanvas = GetComponent<CollectActivityCanvas>();
        mCanvas.onTrigger = OnCanvas;
        mHandbook = UnityHelper.Get<CollectHandbookCanvas>(transform, "CollectHandbookCanvas");
        mHandbook.onTrigger = OnHandbook;

        // Every observer added here is removed in OnDestroy.
        mModel = ModelManager.GetModel<CollectActivityModel>();
        mModel.AddObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_DETAIL_SUCCESS, OnHandbookDetail);
        mModel.AddObserver(CollectActivityEventType.DO_HANDBOOK_ACTIVATING_SUCCESS, OnActivatingSucceed);
        mModel.AddObserver(CollectActivityEventType.DO_HANDBOOK_ACTIVATING_FAILD, OnActivatingFailed);
        mDaoHengModel = ModelManager.GetModel<DaoHengModel>();
        mDaoHengModel.AddObserver("ActivateHeroResult", OnActivateResult);
        mTreasureBuffModel = ModelManager.GetModel<TreasureBuffModel>();
        mTreasureBuffModel.AddObserver("GetActivationTreasureResule", OnActivateResult);
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_DETAIL_SUCCESS, OnHandbookDetail);
            mModel.RemoveObserver(CollectActivityEventType.DO_HANDBOOK_ACTIVATING_SUCCESS, OnActivatingSucceed);
            mModel.RemoveObserver(CollectActivityEventType.DO_HANDBOOK_ACTIVATING_FAILD, OnActivatingFailed);
            mDaoHengModel.RemoveObserver("ActivateHeroResult", OnActivateResult);
            mTreasureBuffModel.RemoveObserver("GetActivationTreasureResule", OnActivateResult);
            mModel = null;
        }
        base.OnDestroy();
    }

    private void OnCanvas(string type, object data)
    {
        if (type == CollectActivityEventType.ON_CLICK_SUM)
        {
            CollectActivitySumPopup.Show(CreateSum());
        }
        else if (type == CollectActivityEventType.ON_CLICK_Collect)
        {
            // data is the tab shown (1 heroes, 2 equipment, 3 treasures); the handbooks of that
            // type are drawn once the activated cells are in.
            mModel.SelectedHandbookType = (int)data;
            mHandbook.gameObject.SetActive(true);
            mModel.DoOpenCollectHandbookDetail();
        }
    }

    private void OnHandbook(string type, object data)
    {
        if (type == CollectActivityEventType.ON_CLICK_ASSOCIATION_DETAIL)
        {
            // A locked handbook (its lock and condition are drawn) opens nothing.
            CollectHandbookOpenItemValue value = (CollectHandbookOpenItemValue)data;
            if (value.handbookOpenInfoValue.openF == 1)
            {
                mModel.SelectedHandbookId = value.xmlHandbook.id;
                mHandbook.OnShowHandbookDetial();
            }
        }
        else if (type == CollectActivityEventType.ON_BACK_TO_COLLECT)
        {
            mHandbook.ShowItemCanvas();
            mHandbook.Data = mModel.SelectedHandbookType;
        }
    }

    private void OnHandbookDetail(object data)
    {
        mCanvas.OnChangeRedDop();
        if (mHandbook.gameObject.activeSelf)
        {
            mHandbook.Data = mModel.SelectedHandbookType;
        }
    }

    private void OnActivatingSucceed(object data)
    {
        mHandbook.UpdateActivateNumber();
        mHandbook.ActivatingSuccess();
        mCanvas.OnChangeRedDop();
    }

    private void OnActivatingFailed(object data)
    {
        mHandbook.ActivatingFailed();
    }

    private void OnActivateResult(object data)
    {
        mCanvas.OnGetActivationItemResule();
    }

    /// <summary>
    /// The sum popup's panels: the heroes, the equipment and the treasures of the collection, each
    /// entry with whether it is activated and its level.
    /// </summary>
    private List<List<CollectActivitySumValue>> CreateSum()
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        List<List<CollectActivitySumValue>> result = new List<List<CollectActivitySumValue>>();
        List<CollectActivitySumValue> heroes = new List<CollectActivitySumValue>();
        for (int i = 0; i < model.DaohengHeroes.Count; i++)
        {
            DaoHengHeroValue hero = model.DaohengHeroes[i];
            heroes.Add(new CollectActivitySumValue() { id = hero.hero_id, type = "hero", activate = hero.activate, level = hero.daoheng_lv, is_have = hero.is_have });
        }
        result.Add(heroes);
        result.Add(CreateSum(model.EquipCollect, "item"));
        result.Add(CreateSum(model.TreasuresCollect, "treasure"));
        return result;
    }

    private List<CollectActivitySumValue> CreateSum(List<CollectInfoVO> infos, string type)
    {
        List<CollectActivitySumValue> result = new List<CollectActivitySumValue>();
        for (int i = 0; i < infos.Count; i++)
        {
            result.Add(new CollectActivitySumValue() { id = infos[i].id, type = type, activate = infos[i].activate, level = infos[i].level });
        }
        return result;
    }
}
