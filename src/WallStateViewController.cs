/*
 * Controller for the city wall status panel. It covers durability, wall level, an intact label, a
 * repair section with a remaining-time slider and an instant-repair button, and a city-move tip
 * with use and quest buttons. Start runs the base setup and then InitView, InitEvent and InitData
 * in that order. InitView wires the move-tip buttons itself, while InitEvent wires the repair and
 * description buttons that InitView found. Update adds up frame time and calls UpdateTime about
 * once per second. The button handlers shown play the button sound.
 */
using UnityEngine;
using ProtoBuf;

public class WallStateViewController : Controller
{
    /// <summary>
    /// 能用封印卷轴数数量
    /// </summary>
    private UILabel mWallNum;
    /// <summary>
    /// 墙耐久度条
    /// </summary>
    private UIProgressBar mDurabilityBar;
    /// <summary>
    /// 耐久度标签
    /// </summary>
    private UILabel mDurabilityLabel;
    /// <summary>
    /// 墙等级标签
    /// </summary>
    private UILabel mWallLevel;
    /// <summary>
    /// 完好标签
    /// </summary>
    private UILabel mIntactLabel;
    /// <summary>
    /// 修复界面
    /// </summary>
    private GameObject mRepair;
    /// <summary>
    /// 修复剩余时间
    /// </summary>
    private UISlider mRepairTime;
    /// <summary>
    /// 修复剩余时间
    /// </summary>
    private UILabel mRepairTimeLabel;
    /// <summary>
    /// 修复确认
    /// </summary>
    private UIButton mFastConfirm;
    /// <summary>
    /// 修复确认标签
    /// </summary>
    private UILabel mFastConfirmLabel;
    /// <summary>
    /// 需要修复耐久度
    /// </summary>
    private UILabel mDamageLabel;
    private UIButton mDesc;
    /// <summary>
    /// 迁城引导
    /// </summary>
    private UILabel mMoveTips;
    private GameObject mItemLocker;
    private UIButton mMoveUse;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// 始终差剩余
    /// </summary>
    private long mLessTime;
    /// <summary>
    /// 秒计时器
    /// </summary>
    private float mDeltaTime;

    protected override void Start()
    {
        base.Start();
        InitView();
        InitEvent();
        InitData();
    }

    /// <summary>
    /// 初始化视图
    /// </summary>
    private void InitView()
    {
        // mWallNum is bound to the label at the "Desc" path.
        mWallNum = UnityHelper.GetLabel(transform, "Desc");
        mDurabilityBar = UnityHelper.Get<UIProgressBar>(transform, "Durability/DurabilityBar");
        mDurabilityLabel = UnityHelper.GetLabel(transform, "Durability/DurabilityBar/Label");
        mWallLevel = UnityHelper.GetLabel(transform, "Durability/LevelLabel");
        mDesc = UnityHelper.GetButton(transform, "Durability/Desc");
        mIntactLabel = UnityHelper.GetLabel(transform, "WallDesc/IntactLabel");
        mRepair = UnityHelper.GetObject(transform, "WallDesc/Repair");
        // The repair widgets are looked up relative to the Repair object, not the panel root.
        mRepairTime = UnityHelper.Get<UISlider>(mRepair, "RepairTime");
        mRepairTimeLabel = UnityHelper.GetLabel(mRepair, "Label");
        mFastConfirm = UnityHelper.GetButton(mRepair, "FastConfirm");
        mFastConfirmLabel = UnityHelper.GetLabel(mRepair, "FastConfirm/Label");
        mDamageLabel = UnityHelper.GetLabel(mRepair, "DamageLabel");
        // The move-tip label, locker and buttons are all found relative to this MoveTips object.
        GameObject gobj = UnityHelper.GetObject(transform, "WallDesc/MoveTips");
        mMoveTips = UnityHelper.GetLabel(gobj, "Label");
        mItemLocker = UnityHelper.GetObject(gobj, "ItemItemRender/Locker");
        mMoveUse = UnityHelper.GetButton(gobj, "Use");
        // The quest button is a local variable, used only to subscribe to its click.
        UIButton mMoveQuest = UnityHelper.GetButton(gobj, "Quest");

        EventDelegate.Add(mMoveUse.onClick, OnClickUseMove);
        EventDelegate.Add(mMoveQuest.onClick, OnClickQuestMove);
    }

    /// <summary>
    /// 初始化事件
    /// </summary>
    private void InitEvent()
    {
        // Must run after InitView; before it, mFastConfirm and mDesc are null and reading onClick
        // throws.
        EventDelegate.Add(mFastConfirm.onClick, OnFastRepair);
        EventDelegate.Add(mDesc.onClick, OnDesc);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
    }

    /// <summary>
    /// Unity calls this every frame while the component is enabled.
    /// </summary>
    private void Update()
    {
        mDeltaTime += Time.deltaTime;
        if (mDeltaTime >= 1f)
        {
            // Subtracting 1 instead of resetting keeps the leftover fraction: 0.98 + 0.05 = 1.03
            // leaves 0.03, so ticks stay aligned to real seconds. After a frame longer than two
            // seconds, the total stays above 1, so the next frame ticks again.
            mDeltaTime = mDeltaTime - 1f;

            UpdateTime();
        }
    }

    /// <summary>
    /// 更新时间
    /// </summary>
    private void UpdateTime()
    {
    }

    /// <summary>
    /// 初始化城墙信息
    /// </summary>
    void OnInitWallDefendListData(object data = null)
    {

    }
    /// <summary>
    /// 修复城墙cd
    /// </summary>
    void OnUpdateWallRepairData(object data = null)
    {

    }
    /// <summary>
    /// 加速修复信息返回更新
    /// </summary>
    void OnSpeedRepairWallData(object data = null)
    {
        // A speed-up result refreshes the repair display through the same path, with no data.
        OnUpdateWallRepairData(null);
    }
    /// <summary>
    /// 立即修复
    /// </summary>
    void OnFastRepair()
    {
        AudioManager.PlayButtonSound();
    }

    void OnFastClearCD(object obj)
    {
        // Does nothing while the panel is not active in the hierarchy.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
    }

    void OnDesc()
    {
        AudioManager.PlayButtonSound();
    }

    /// <summary>
    /// 点击使用迁城卷轴
    /// </summary>
    private void OnClickUseMove()
    {
        AudioManager.PlayButtonSound();
    }

    /// <summary>
    /// 点击打开任务面板
    /// </summary>
    private void OnClickQuestMove()
    {
        AudioManager.PlayButtonSound();
    }

    protected override void OnDestroy()
    {
        
    }
}
