/*
 * Ally defence view whose widgets are assigned in the Inspector through serialized fields. Start
 * hides both the ally view and the no-ally label. It then gives the soldier list a treat-soldier
 * item prefab and an empty collection.
 */
using UnityEngine;
using ProtoBuf;

public class WallFriendDefendView : Controller
{
    /// <summary>
    /// 沒有盟友駐防標籤
    /// </summary>
    [Tooltip("無盟友駐防標籤")]
    [SerializeField]
    private UILabel mLbNoFriendDesc;
    /// <summary>
    /// 有盟友駐防介面
    /// </summary>
    [SerializeField]
    [Tooltip("有盟友駐防介面")]
    private GameObject mFriendDefendView;
    /// <summary>
    /// 盟友角色頭像
    /// </summary>
    [Tooltip("盟友角色頭像精靈")]
    [SerializeField]
    private UISprite mHeroHead;
    /// <summary>
    /// 盟友名稱及等級標籤
    /// </summary>
    [Tooltip("盟友名稱及等級標籤")]
    [SerializeField]
    private UILabel mLbNameLevel;
    /// <summary>
    /// 盟友士兵數量標籤
    /// </summary>
    [Tooltip("盟友士兵數量標籤")]
    [SerializeField]
    private UILabel mLbArmyNum;
    /// <summary>
    /// 盟友駐防英雄列表
    /// </summary>
    [Tooltip("盟友駐防英雄列表")]
    [SerializeField]
    private UIListContent mHeroList;
    /// <summary>
    /// 盟友駐防士兵列表
    /// </summary>
    [Tooltip("盟友駐防士兵列表")]
    [SerializeField]
    private UIListContent mSoldierList;
    protected override void Start()
    {
        base.Start();
        // Both the ally view and the no-ally label stay hidden until other code reactivates one of
        // them.
        mFriendDefendView.SetActive(false);
        mLbNoFriendDesc.gameObject.SetActive(false);
        UILabel label = UnityHelper.GetLabel(mFriendDefendView, "SoldierList/lbTitle");
        // The item prefab is loaded by name from the "Training/item" module.
        mSoldierList.ItemRenderer = AssetManager.LoadAtModule("TreatSoldierInfoItemRenderer", "Training/item");
        // The list gets an empty collection, so it has a data provider before any soldier data is
        // assigned.
        mSoldierList.DataProvider = new ListCollection();
    }

    /// <summary>
    /// 初始化盟友駐防數據
    /// </summary>
    void OnInitWallFriendDefendData(object data = null)
    {

    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    protected void CommitData()
    {
    }

    /// <summary>
    /// 撤防返回
    /// </summary>
    void OnReturnArmySuccess(object data)
    {

    }

    private void OnOpenHeroDetail(string type, object obj)
    {

    }

    protected override void OnDestroy()
    {
    }
}
