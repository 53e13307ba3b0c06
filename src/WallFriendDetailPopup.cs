/*
 * Popup showing an ally's heroes and soldiers. Start finds the title labels, the hero and soldier
 * grids, the empty-state labels and the go-recruit button. It also collects the head renderers
 * already placed under the hero grid, and wires the close and recruit clicks. Closing only
 * deactivates the popup's object, so the same instance and its cached widgets remain for later
 * use.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;

public class WallFriendDetailPopup : UIScriptBehaviour
{
    /// <summary>
    /// 标题
    /// </summary>
    private UILabel mTitle;
    /// <summary>
    /// 武将标题
    /// </summary>
    private UILabel mHerosTitle;
    /// <summary>
    /// 士兵标题
    /// </summary>
    private UILabel mSoliderTitle;
    /// <summary>
    /// 武将列表
    /// </summary>
    private UIGrid mHeroGrid;
    /// <summary>
    /// 武将数组
    /// </summary>
    private UIWallFriendDetailHeadRender[] mHeroes;
    /// <summary>
    /// 士兵列表
    /// </summary>
    private UIGrid mSoldierGrid;
    /// <summary>
    /// 士兵预设体
    /// </summary>
    private GameObject mSoldierPrefab;
    /// <summary>
    /// 士兵数组
    /// </summary>
    private List<UIWallFriendDetailSoldierRender> mSoldiers;
    /// <summary>
    /// 没有武将标签
    /// </summary>
    private UILabel mNoHeroLabel;
    /// <summary>
    /// 没有士兵标签
    /// </summary>
    private UILabel mNoSoliderLabel;
    /// <summary>
    /// 去招募
    /// </summary>
    private UIButton mGoConscriptionBtn;
    /// <summary>
    /// 去招募
    /// </summary>
    private UILabel mGoConscriptionLabel;
    private GlobalModel mGlobalModel;

    protected override void Start()
    {
        //信息赋值

        mTitle = UnityHelper.GetLabel(transform,"Canvas/Title/Label");
        mHeroGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/Detail/Heroes/Grid");
        // Passing true also collects inactive children, so hidden head slots are included; the
        // count is fixed by the slots already under the grid.
        mHeroes = mHeroGrid.GetComponentsInChildren<UIWallFriendDetailHeadRender>(true);

        mSoldierGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/Detail/Soldiers/ScrollView/Grid");
        mNoHeroLabel = UnityHelper.GetLabel(transform, "Canvas/Detail/Heroes/NoHeroLabel");

        // The close button is kept only long enough to subscribe to its click.
        UIButton btnClose = UnityHelper.GetButton(transform, "Canvas/btnClose");

        mHerosTitle = UnityHelper.GetLabel(transform, "Canvas/Detail/Heroes/Sprite/Label");
        mSoliderTitle = UnityHelper.GetLabel(transform, "Canvas/Detail/Soldiers/Sprite/Label");
        mNoSoliderLabel = UnityHelper.GetLabel(transform, "Canvas/Detail/Soldiers/NoSoliderLabel");
        // The recruit button is a child of the no-soldier label, so it can only be visible while
        // that label's object is active.
        mGoConscriptionBtn = UnityHelper.GetButton(transform, "Canvas/Detail/Soldiers/NoSoliderLabel/GoConscription");
        mGoConscriptionLabel = UnityHelper.GetLabel(transform, "Canvas/Detail/Soldiers/NoSoliderLabel/GoConscription/Label");

        // The soldier list starts empty on each Start.
        mSoldiers = new List<UIWallFriendDetailSoldierRender>();

        EventDelegate.Add(btnClose.onClick, OnClickClose);
        EventDelegate.Add(mGoConscriptionBtn.onClick, OnGoConscription);

        // The base setup runs only after all lookups and subscriptions are done.
        base.Start();
    }

    

    protected override void CommitData()
    {
    }

    /// <summary>
    /// 去前往招兵
    /// </summary>
    void OnGoConscription()
    {

    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void OnClickClose()
    {
        // Deactivating leaves the object in place; Unity does not call Start again when it is
        // reactivated, so the cached widgets stay valid.
        gameObject.SetActive(false);
    }

}
