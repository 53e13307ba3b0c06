/*
 * Lays out the lineup heroes on a fixed formation grid, placing each hero's card renderer under
 * the grid cell that matches its form_id. Awake caches the cells found among the children and the
 * two models. OnEnable redraws from GlobalModel's lineup each time the object becomes active.
 * Renderers are pooled, and UpdateCell grows or shrinks the pool to the hero count. Each
 * renderer's event goes to OnChangePosition, which passes the data to
 * FormationModel.DoChangePosition.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 英雄卡牌布陣控制器
/// </summary>
public class FormationGridController : MonoBehaviour
{
    #region 成员变量
    /// <summary>
    /// Cells in GetComponentsInChildren order; index form_id - 1 is the cell for that formation
    /// position.
    /// </summary>
    private UIFormationDragDropSurface[] mCells = null; // 網格數

    private List<UIFormationDesignCardRenderer> mRenderers = null; // renderer陣列，一個Cell對應一個renderer，網格的DropSurface作為父結點掛載在renderer的父結點上

    private GlobalModel mGlobalModel = null;
    private FormationModel mFormationModel = null;
    #endregion

    #region Unity方法
    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        mRenderers = new List<UIFormationDesignCardRenderer>();
        mCells = GetComponentsInChildren<UIFormationDragDropSurface>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mFormationModel = ModelManager.GetModel<FormationModel>();
    }

    /// <summary>
    /// OnEnable
    /// </summary>
    void OnEnable()
    {
        UpdateCell(mGlobalModel.GetLineupHeroes());
    }

    /// <summary>
    /// OnDestroy
    /// </summary>
    void OnDestroy()
    {
        // Clears the static last-dragged item kept on UIFormationDesignCardRenderer when this grid
        // is destroyed.
        UIFormationDesignCardRenderer.LastDragItem = null;
    }
    #endregion

    #region private methods
    #region 事件回调
    /// <summary>
    /// 点击改变位置的事件回调
    /// </summary>
    /// <param name="data"></param>
    private void OnChangePosition(object data)
    {
        // data is cast with as, so anything other than an ASObject arrives as null.
        mFormationModel.DoChangePosition(data as ASObject);
    }

    #endregion
    #endregion

    #region public methods
    #region 刷新列表

    /// <summary>
    /// 刷新列表
    /// </summary>
    /// <param name="heros"></param>
    public void UpdateCell(List<HeroValue> heros)
    {
        // 重建renderer
        int heroCount = heros.Count; // 英雄数量
        int rendererCount = mRenderers.Count; // renderer数量
        // Surplus renderers are destroyed from the end so that RemoveAt does not shift the indexes
        // still to visit; with 5 renderers and 3 heroes, indexes 4 and 3 are removed.
        if (rendererCount > heroCount)
        { // 需要回收多余部分的renderer
            for (int i = rendererCount - 1; i >= heroCount; i--)
            {
                Object.Destroy(mRenderers[i].gameObject);
                mRenderers.RemoveAt(i);
            }
        }
        else
        {
            // Missing renderers are created without a parent; the placement loop below parents
            // each one to its cell.
            GameObject tempPrefab = AssetManager.LoadAtModule("FormationDesignCardItemRenderer", "Formation"); // 重建不够的那一部分
            for (int i = rendererCount; i < heroCount; i++)
            {
                GameObject go = Object.Instantiate(tempPrefab) as GameObject;
                UIFormationDesignCardRenderer render = go.GetComponent<UIFormationDesignCardRenderer>();
                render.eventHandler = OnChangePosition;
                mRenderers.Add(render);
            }
        }

        // 将所有的cell的itemRenderer属性置为空
        for (int i = 0; i < mCells.Length; i++)
        {
            // Every cell is cleared first, so a position left empty this time no longer points at
            // an old renderer.
            mCells[i].itemRenderer = null;
        }

        for (int i = 0; i < heros.Count; i++)
        {
            // form_id is 1-based, so form_id 1 maps to mCells[0]; it must lie between 1 and the
            // cell count.
            UIFormationDragDropSurface cell = mCells[heros[i].form_id - 1];
            // 因为renderer对象即是滚动容器的一个卡牌，要将renderer重置为相对于Cell进行本地化重新布局
            mRenderers[i].transform.parent = cell.transform;
            // Local position and scale are reset after reparenting so the card sits at the cell's
            // origin at unit scale.
            mRenderers[i].transform.localPosition = new Vector3(Vector3.zero.x, Vector3.zero.y, Vector3.zero.z);
            mRenderers[i].transform.localScale = Vector3.one;
            mRenderers[i].data = heros[i];
            mRenderers[i].CommitData();

            cell.itemRenderer = mRenderers[i].gameObject; // 将英雄renderer对象与Cell进行关联
        }
    }
    #endregion
    #endregion

    
}
