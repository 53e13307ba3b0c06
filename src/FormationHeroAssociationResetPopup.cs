/*
 * Popup that lists a set of items in a grid with a title and a confirm button, sized to the number
 * of rows. Show keeps one shared instance: the first call instantiates and opens it. Every call
 * replaces depth, title, callback, animation flag, button text and data, then calls InvalidNow so
 * that CommitData rebuilds the grid. Confirming or calling Hide runs CloseHandler before the popup
 * is removed, while the close button removes it without calling back. Both paths clear mInstance,
 * so the next Show builds a new popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 重置效果提示框
/// </summary>
public class FormationHeroAssociationResetPopup : UIAutoCommitBehaviour
{
    #region 成员变量

    private static FormationHeroAssociationResetPopup mInstance = null;

    // 控件
    private Transform mClose; // 关闭按钮
    private Transform mConfirm; // 确认按钮
    private UILabel mTitle; // 标题
    private UISprite mBackground; // 背景
    private UIGrid mItemGrid; // 道具
    private Animation mAnimation; // 弹窗动画
    private UILabel mLblBtn; // 确认按钮文字

    // 要显示的东西
    protected EventHandler CloseHandler; // 关闭释放的回调方法
    protected string TitleString; // 标题文字
    /// <summary>
    /// 0 enables the popup's Animation; any other value disables it.
    /// </summary>
    protected int AnimaFlag; // 动画播放标记
    protected string BtnNameString; // 确认按钮文字
    protected System.Collections.ArrayList Data; // 数据

    /// <summary>
    /// Panel depth from Show; the reward panel is placed one above it so the items draw over the
    /// popup body.
    /// </summary>
    private int mDepth;
    private UIPanel mPnl;
    private UIPanel mPnlReward;
    #endregion

    #region LifeCircle
    protected override void Start()
    {
        mClose = this.transform.Find("Popup/Close");
        mConfirm = this.transform.Find("Popup/Confirm");
        mTitle = UnityHelper.GetLabel(this.transform, "Popup/Title");
        mBackground = UnityHelper.GetSprite(this.transform, "Popup/Background");
        mItemGrid = UnityHelper.Get<UIGrid>(this.transform, "Popup/Reward");
        mAnimation = UnityHelper.Get<Animation>(this.transform, "Popup");
        mLblBtn = UnityHelper.GetLabel(mConfirm, "Label");

        // 绑定事件Handler
        UIButton btnConfirm = mConfirm.GetComponent<UIButton>();
        EventDelegate.Add(btnConfirm.onClick, OnConfirm);

        UIButton btnClose = mClose.GetComponent<UIButton>();
        EventDelegate.Add(btnClose.onClick, OnClickClose);

        mPnl = this.transform.GetComponent<UIPanel>();
        mPnlReward = UnityHelper.Get<UIPanel>(this.transform, "Popup/Reward");

        base.Start();
    }

    protected override void CommitData()
    {
        if (Data != null)
        {
            mPnl.depth = mDepth;
            mPnlReward.depth = mDepth + 1;

            mAnimation.enabled = (AnimaFlag == 0);

            // The items of an earlier Show are removed before the new ones are added.
            for (int i = mItemGrid.transform.childCount - 1; i >= 0; --i)
            {
                Transform child = mItemGrid.transform.GetChild(i);
                // Each child is detached before Destroy, which Unity applies at the end of the
                // frame, so the grid's reposition sees only the new items.
                child.parent = null;
                Destroy(child.gameObject);
            }

            GameObject tempPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
            for (int i = 0; i < Data.Count; i++)
            {
                var go = UnityEngine.Object.Instantiate(tempPrefab) as GameObject;
                go.transform.parent = mItemGrid.transform;

                go.transform.localScale = Vector3.one;
                var goodsItem = go.GetComponent<UIGoodsItemRenderer>();
                goodsItem.Data = Data[i];
            }

            // Only an empty title gets the default text; a null title is written as given.
            if (TitleString == String.Empty)
            {
                TitleString = "[ffd800]恭喜您獲得如下獎勵：";
            }
            mTitle.text = TitleString;

            mItemGrid.repositionNow = true;

            mLblBtn.text = BtnNameString;

            // 根据道具数量的行数动态地调整背景
            int rowNum = (Data.Count - 1) / 4 + 1;  // 计算行数， 4列
            // Each row adds 130 to a base of 210: 2 rows give 470, which puts the title at y 155
            // and both buttons at y -180.
            float height = 210 + rowNum * 130;
            mBackground.height = (int)height;

            // 标题位置随高度变动
            Vector3 pos = mTitle.transform.localPosition;
            pos.y = height / 2 - 80;
            mTitle.transform.localPosition = pos;

            // 关闭按钮位置随高度变动
            pos = mClose.localPosition;
            pos.y = -height / 2 + 55;
            mClose.localPosition = pos;

            //確定按鈕位置
            pos = mConfirm.localPosition;
            pos.y = -height / 2 + 55;
            mConfirm.localPosition = pos;

        }
    }
    #endregion

    #region 私有方法

    /// <summary>
    /// 确认按钮
    /// </summary>
    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        // Confirming goes through Close so that CloseHandler runs.
        Close();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void OnClickClose()
    {
        // The callback is dropped before removal, so closing this way never runs it.
        CloseHandler = null;
        Data = null;
        mInstance = null;
        PopupManager.RemovePopup(this.gameObject);
    }
    #endregion

    #region 公开方法
    /// <summary>
    /// 打開
    /// </summary>
    public void Open()
    {
        PopupManager.AddPopup(this.gameObject);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        // 回调方法
        if (CloseHandler != null)
        {
            // Called with null before the fields are reset.
            CloseHandler(null);
        }

        CloseHandler = null;
        Data = null;
        mInstance = null;
        PopupManager.RemovePopup(this.gameObject);
    }

    /// <summary>
    /// 显示返还材料弹框
    /// </summary>
    /// <param name="data"></param>
    public static void Show(List<ResourceValue> data, EventHandler closeHandler = null, string tittle = "", int depth = 95, int anima = 0, string btnName = "確 定")
    {
        if (data == null)
        {
            return;
        }

        ArrayList retData = new ArrayList();
        for (int i = 0; i < data.Count; i++)
        {
            // Entries with bid 0 use ToValue instead of ToValueByBID; entries that convert to null
            // are left out of the list.
            object arrayData = data[i].ToValueByBID();
            if (data[i].bid == 0)
            {
                arrayData = data[i].ToValue();
            }

            if (arrayData != null)
            {
                retData.Add(arrayData);
            }
        }

        Show(retData, closeHandler, tittle, depth, anima, btnName);
    }

    /// <summary>
    /// Show
    /// </summary>
    /// <param name="data"></param>
    public static void Show(ArrayList data, EventHandler closeHandler = null, string tittle = "", int depth = 95, int anima = 0, string btnName = "確 定")
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FormationHeroAssociationResetPopup", "Formation");
            GameObject popup = UnityEngine.Object.Instantiate(prefab) as GameObject;
            mInstance = popup.GetComponent<FormationHeroAssociationResetPopup>();
            // Open adds the new popup to PopupManager once; later calls reuse it.
            mInstance.Open();
        }
        mInstance.mDepth = depth;
        mInstance.TitleString = tittle;
        mInstance.CloseHandler = closeHandler;
        mInstance.AnimaFlag = anima;
        mInstance.BtnNameString = btnName;
        mInstance.Data = data;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// 隐藏一个Popup
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
    #endregion
}
