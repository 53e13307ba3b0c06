/*
 * Shows another player's stones in a popup built on the stone screen's insert panel. Show loads
 * and places the popup only when no instance exists, keeps it in a static field, and stores the
 * stone list and close callback on it. Start, which Unity runs after that call has returned, hands
 * the list to the insert controller and sizes the background and bottom bar from the screen
 * height. Closing, by button or by Hide, runs the callback with an empty type and destroys the
 * popup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 宝时查看他人符石界面
/// </summary>
public class StoneCheckOthersPopup : StoneController
{
    private List<StoneValue> Data;

    private UITexture mBackground;
    private GameObject mBottom;
    private UIButton mClose;

    private TypeEventHandler mHandler;
    private static StoneCheckOthersPopup mInstance;
    private static StoneCheckOthersInsertController mStoneCheckOthersInsertController = null;

    #region Function
    protected override void Start()
    {
        // Must come first: the base Start looks up mInsert, which the next line reads.
        base.Start();

        mStoneCheckOthersInsertController = mInsert.GetComponent<StoneCheckOthersInsertController>();
        mStoneCheckOthersInsertController.StoneValue = Data;

        mBackground = UnityHelper.Get<UITexture>(this.transform, "Insert/Center/Background");
        // Only screens taller than 960 stretch the background; shorter ones keep the prefab
        // height.
        if (Config.RealHeight > 960f)
        {
            mBackground.height = (int)Config.RealHeight;
        }
        mBackground.transform.localPosition = new Vector3(0, -42f, 0);

        mBottom = UnityHelper.GetObject(this.transform, "Bottom");
        mBottom.transform.localPosition = new Vector3(0, -Config.RealHeight - 27f, 0);

        mClose = UnityHelper.GetButton(mBottom, "Close");
        EventDelegate.Add(mClose.onClick, OnClickClose);

        // Runs after the base Start, which is where the shared user-info bar is shown.
        SubUserInfoController.Depth(0);
    }

    /// <summary>
    /// 呼出界面
    /// </summary>
    public static void Show(List<StoneValue> stoneValue, int userId, int userLevel, TypeEventHandler closeHandler = null)
    {
        if (mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtModule("StoneCheckOthersPopup", "Stone");
            GameObject go = GameObject.Instantiate(asset) as GameObject;
            PopupManager.AddPopup(go);
            go.transform.localPosition = new Vector3(0, 600f, 0f);
            BoxCollider collider = go.GetComponent<BoxCollider>();
            collider.center = new Vector3(0, -580f, 0f);
            mInstance = go.GetComponent<StoneCheckOthersPopup>();
        }
        mInstance.Data = stoneValue;
        mInstance.CloseHandler = closeHandler;
    }

    public TypeEventHandler CloseHandler { set { mHandler = value; } }

    /// <summary>
    /// 隐藏
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.OnClickClose();
            mInstance = null;
        }
    }

    #region UI ONCLICK
    private void OnClickClose()
    {
        if (mHandler != null)
        {
            mHandler(string.Empty, null);
        }
        GameObject.Destroy(this.gameObject);
    }
    #endregion
    #endregion
}
