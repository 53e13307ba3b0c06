/*
 * Controller for the ally defence panel. Start runs the base setup and then InitView, InitEvent
 * and InitData in that order. InitView finds the description button, the no-ally label, the
 * defence view and the hero layout, and points the layout's events at OnWllFriendEvent. InitEvent
 * then wires the description button, whose click only plays the button sound.
 */
using UnityEngine;
using ProtoBuf;

public class WallFriendDefendController : Controller
{
    /// <summary>
    /// 盟友駐防說明
    /// </summary>
    private UIButton mDescBtn;
    /// <summary>
    /// 沒有盟友描述
    /// </summary>
    private UILabel mNoFriendDesc;
    /// <summary>
    /// 盟友駐防介面
    /// </summary>
    private GameObject mFriendDefendView;
    /// <summary>
    /// 盟友駐防英雄列表
    /// </summary>
    private UIListLayoutTiled mLayout;
    /// <summary>
    /// 盟友詳細彈出介面
    /// </summary>
    private WallFriendDetailPopup mDetailPopup;

    protected override void Start()
    {
        base.Start();
        // InitView must run before InitEvent; otherwise mDescBtn is still null and reading its
        // onClick throws.
        InitView();
        InitEvent();
        InitData();

    }

    /// <summary>
    /// 初始化视图
    /// </summary>
    private void InitView()
    {
        mDescBtn = UnityHelper.GetButton(transform, "Desc");
        mNoFriendDesc = UnityHelper.GetLabel(transform, "NoFriendDesc");
        mFriendDefendView = UnityHelper.GetObject(transform, "FriendDefendView");
        mLayout = UnityHelper.Get<UIListLayoutTiled>(transform, "FriendDefendView/ScrollView/Layout");
        // Events from the hero list layout go to OnWllFriendEvent.
        mLayout.EventHandler = OnWllFriendEvent;
    }

    /// <summary>
    /// 初始化事件
    /// </summary>
    private void InitEvent()
    {
        EventDelegate.Add(mDescBtn.onClick, OnDesc);
    }

    private void InitData()
    {
    }

    void OnDesc()
    {
        AudioManager.PlayButtonSound();
    }

    /// <summary>
    /// 初始化盟友駐防數據
    /// </summary>
    void OnInitWallFriendDefendData(object data = null)
    {
    }

    /// <summary>
    /// 设置盟友駐防数据
    /// </summary>
    void OnSetWallFriendDefendData(object data)
    {
    }

    private void OnWllFriendEvent(string type, object data)
    {
    }

    protected override void OnDestroy()
    {

    }
}
