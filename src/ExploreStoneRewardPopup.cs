/*
 * Shows a list of stones as a grid of clickable renders in a popup whose height follows the number
 * of rows. Show keeps one instance, sets its title, close handler and data, then calls InvalidNow
 * so CommitData rebuilds the grid. Clicking a stone opens StonePopup for it. Close runs the
 * handler, clears handler, data and instance, and removes the popup.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ExploreStoneRewardPopup : UIAutoCommitBehaviour
{
    //变量
    private static ExploreStoneRewardPopup mInstance = null;
    private Transform mClose;
    private Transform mConfirm;
    private UILabel mTitle;
    private UISprite mBackground;
    private UIGrid mItemGrid;
    protected EventHandler CloseHandler;
    protected string TitleString;
    protected List<StoneValue> Data;

    protected override void Start()
    {
        //获取组件
        mClose = transform.Find("Popup/Close");
        mConfirm = transform.Find("Popup/Confirm");
        mTitle = UnityHelper.GetLabel(transform, "Popup/Title");
        mBackground = UnityHelper.GetSprite(transform, "Popup/Background");
        mItemGrid = UnityHelper.Get<UIGrid>(transform, "Popup/Reward");

        //添加响应
        UIButton confirm = mConfirm.GetComponent<UIButton>();
        EventDelegate.Add(confirm.onClick, OnConfirm);
        UIButton close = mClose.GetComponent<UIButton>();
        EventDelegate.Add(close.onClick, OnConfirm);

        base.Start();
    }

    protected override void CommitData()
    {
        if (Data != null)
        {
            GameObject asset = AssetManager.LoadAtModule("ExploreStoneRewardRender", "Explore");
            // Render items are added on every commit, after existing children of the grid are
            // removed.
            for (int i = mItemGrid.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = mItemGrid.transform.GetChild(i);
                // Unity defers Destroy, so the child is detached first; the grid then holds only
                // the new renders when it repositions.
                child.parent = null;
                UnityEngine.Object.Destroy(child.gameObject);
            }
            for (int i = 0; i < Data.Count; i++)
            {
                GameObject item = UnityEngine.Object.Instantiate(asset) as GameObject;
                item.transform.parent = mItemGrid.transform;
                item.transform.localScale = Vector3.one;
                UIExploreStoneRewardRender render = item.GetComponent<UIExploreStoneRewardRender>();
                render.Data = Data[i];
                UIEventListener.Get(item).onClick = OnClickStone;
            }
            // An empty title, which is Show's default, is replaced by the stock reward title.
            if (TitleString == string.Empty) TitleString = "[ffd800]恭喜您獲得如下獎勵：";
            mTitle.text = TitleString;
            mItemGrid.repositionNow = true;
            // Four stones per row. For example, 5 stones give 2 rows and a height of 210 + 260 =
            // 470, placing the title at y 155, close at y 190 and confirm at y -180. An empty list
            // still counts as one row, since -1 / 4 is 0 in integer division.
            int rows = (Data.Count - 1) / 4 + 1;
            float height = 210 + rows * 130;
            mBackground.height = (int)height;
            Vector3 position = mTitle.transform.localPosition;
            position.y = height / 2 - 80;
            mTitle.transform.localPosition = position;
            position = mClose.localPosition;
            position.y = height / 2 - 45;
            mClose.localPosition = position;
            position = mConfirm.localPosition;
            position.y = -height / 2 + 55;
            mConfirm.localPosition = position;
        }
    }

    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    private void OnClickStone(GameObject go)
    {
        UIExploreStoneRewardRender icon = go.GetComponent<UIExploreStoneRewardRender>();
        StonePopup.Show(icon.Data as StoneValue, true, null);
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true, true, null);
    }

    public void Close()
    {
        if (CloseHandler != null)
        {
            // The handler gets null and is cleared before the popup is removed, so each handler
            // set by Show runs at most once.
            CloseHandler(null);
        }
        CloseHandler = null;
        Data = null;
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(List<StoneValue> data, EventHandler closeHandler = null,string tittle="")
    {
        // A null list is ignored and leaves any open popup as it is.
        if (data == null) return;
        if (mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtModule("ExploreStoneRewardPopup", "Explore");
            GameObject obj = UnityEngine.Object.Instantiate(asset) as GameObject;
            mInstance = obj.GetComponent<ExploreStoneRewardPopup>();
            mInstance.Open();
        }
        mInstance.TitleString = tittle;
        mInstance.CloseHandler = closeHandler;
        mInstance.Data = data;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
