/*
 * Shows rewards in a single popup that is reused. Show turns a ResourceValue list into display
 * values, creates and opens the popup only when none exists, then stores its arguments in fields
 * and calls InvalidNow. CommitData reads those fields to rebuild the item grid and to size the
 * frame to the number of rows. Confirm and the close button both go through Close, which passes 1
 * or 2 to the stored handler. Close then clears the data and the instance, so the next Show builds
 * a new popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class HangUpFastRewardPopup : UIAutoCommitBehaviour
{
    private Transform mClose;
    private Transform mConfirm;
    private UILabel mTitle;
    private UILabel mDesc;
    private UISprite mBackground;
    private UIGrid mItemGrid;
    private Animation mAnimation;
    private UILabel mLblBtn;

    protected EventHandler CloseHandler;
    protected string DescString;
    protected string TitleString;
    protected int AnimaFlag;
    protected string BtnNameString;
    protected ArrayList Data;

    private int mDepth;
    private UIPanel mPnl;
    private UIPanel mPnlReward;

    /// <summary>
    /// This is the popup that Show reuses. Close resets it to null, so after a close the next Show
    /// instantiates and opens a new one.
    /// </summary>
    private static HangUpFastRewardPopup mInstance = null;

    protected override void Start()
    {
        mClose = transform.Find("Popup/Close");
        mConfirm = transform.Find("Popup/Confirm");
        mDesc = transform.GetLabel("Popup/Desc");
        mTitle = transform.GetLabel("Popup/Title");
        mBackground = transform.GetSprite("Popup/Background");
        mItemGrid = transform.Get<UIGrid>("Popup/ScollerView/Reward");
        mAnimation = transform.Get<Animation>("Popup");
        mLblBtn = mConfirm.GetLabel("Label");

        UIButton confirmButton = mConfirm.GetComponent<UIButton>();
        EventDelegate.Add(confirmButton.onClick, OnConfirm);

        UIButton closeButton = mClose.GetComponent<UIButton>();
        EventDelegate.Add(closeButton.onClick, OnClose);

        mPnl = transform.GetComponent<UIPanel>();
        mPnlReward = transform.Get<UIPanel>("Popup/ScollerView");

        base.Start();
    }

    protected override void CommitData()
    {
        // Close sets Data to null, so a commit that arrives after closing does nothing instead of
        // rebuilding the grid.
        if (Data == null)
            return;

        mPnl.depth = mDepth;
        mPnlReward.depth = mDepth + 1;

        // With anima 0, the Show default, the popup animation stays enabled. Any other value turns
        // it off.
        mAnimation.enabled = AnimaFlag == 0;

        // The loop removes the old items from the last one back. Each child is detached before
        // Destroy because Unity destroys objects only at the end of the frame, and the grid
        // repositions its current children.
        for (int i = mItemGrid.transform.childCount - 1; i >= 0; --i)
        {
            Transform child = mItemGrid.transform.GetChild(i);
            child.parent = null;
            Destroy(child.gameObject);
        }

        GameObject itemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");

        for (int i = 0; i < Data.Count; ++i)
        {
            GameObject go = Instantiate(itemRenderer) as GameObject;
            go.transform.parent = mItemGrid.transform;
            go.transform.localScale = Vector3.one;

            UIGoodsItemRenderer ugir = go.GetComponent<UIGoodsItemRenderer>();
            ugir.Data = Data[i];
        }

        // Show's desc parameter defaults to "", so a caller that gives no description gets this
        // default heading instead of an empty label.
        if (DescString == string.Empty)
        {
            DescString = "[ffd800]恭喜您獲得如下獎勵：";
        }

        mDesc.text = DescString;

        mTitle.text = TitleString;

        mItemGrid.repositionNow = true;


        mLblBtn.text = BtnNameString;

        // The grid holds four items per row. With 9 items, (8)/4+1 = 3 rows, so th = 3*130+250 =
        // 640. With 14 items there are 4 rows, but the height is capped at 3 rows (640) and the
        // grid y becomes -65*1+15 = -50 inside the scroll view.
        int lineCount = (Data.Count - 1) / 4 + 1;
        float th = (lineCount > 3 ? 3 : lineCount) * 130 + 250;
        mBackground.height = (int)th;

        mItemGrid.transform.localPosition = new Vector3(0, lineCount > 3? -65 * (lineCount - 3) + 15 : 15, 0);
        Vector4 region = mPnlReward.baseClipRegion;
        // The clip region gets only the rows' height (th - 250). The other 250 holds the title,
        // the description and the buttons.
        region.w = th - 250;
        region.y = 0;
        mPnlReward.baseClipRegion = region;

        Vector3 pos = mTitle.transform.localPosition;
        // The title, description and close button are placed from the top edge (th/2). The confirm
        // button is placed from the bottom edge (-th/2), so all of them follow the computed
        // height.
        pos.y = th / 2.0f + 15;
        mTitle.transform.localPosition = pos;

        pos = mDesc.transform.localPosition;
        pos.y = th / 2.0f - 60;
        mDesc.transform.localPosition = pos;

        pos = mClose.localPosition;
        pos.y = th / 2.0f - 15;
        mClose.localPosition = pos;

        pos = mConfirm.localPosition;
        pos.y = -th / 2.0f + 80;
        mConfirm.localPosition = pos;
    }


    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();

        Close(1);
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();

        Close(2);
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true);
    }

    /// <summary>
    /// Callers pass 1 for confirm and 2 for the close button or Hide. The handler is cleared after
    /// the call, so it fires at most once per Show.
    /// </summary>
    public void Close(int detail = 2)
    {
        if (CloseHandler != null)
        {
            CloseHandler(detail);
        }
        CloseHandler = null;
        Data = null;
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }


    /// <summary>
    /// Each resource is converted with ToValueByBID, or with ToValue when bid is 0. Null results
    /// are dropped. A null list shows nothing and leaves any open popup as it is.
    /// </summary>
    public static void Show(List<ResourceValue> data, EventHandler closeHandler = null, string desc = "", string title = "", int depth = 95, int anima = 0, string btnName = "確 定")
    {
        if (data == null) return;

        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < data.Count; ++i)
        {
            object o = data[i].ToValueByBID();
            if (data[i].bid == 0)
            {
                o = data[i].ToValue();
            }
            if (o != null)
                arrayList.Add(o);
        }

        Show(arrayList, closeHandler, desc, title, depth, anima, btnName);
    }

    /// <summary>
    /// If a popup is already open it is reused without calling Open again. Every setting is
    /// replaced, including the close handler, so a handler from an earlier Show is overwritten
    /// without being called.
    /// </summary>
    public static void Show(ArrayList data, EventHandler closeHandler = null, string desc = "", string title = "", int depth = 95, int anima = 0, string btnName = "確 定")
    {
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("HangUpFastRewardPopup", "HandUp");
            GameObject popup = Instantiate(go) as GameObject;

            mInstance = popup.GetComponent<HangUpFastRewardPopup>();

            mInstance.Open();
        }

        mInstance.mDepth = depth;
        mInstance.DescString = desc;
        mInstance.TitleString = title;
        mInstance.CloseHandler = closeHandler;
        mInstance.AnimaFlag = anima;
        mInstance.BtnNameString = btnName;
        mInstance.Data = data;

        mInstance.InvalidNow();
    }

    /// <summary>
    /// Close uses its default detail of 2 here, so the handler sees the same value as a press of
    /// the close button.
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
            mInstance = null;
        }
    }
}
