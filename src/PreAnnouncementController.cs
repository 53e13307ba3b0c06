/*
 * Drives a popup that shows either a server-maintenance notice or a version-update prompt, built
 * from an ASObject the model hands back. Start looks up the child widgets, subscribes to two model
 * notifications, and asks the model for the pre-announcement when its type is 1 or the front
 * notice when it is 0. The replies arrive in OnOpen or OnFront. OnFront hands off to the
 * pre-announcement request when no maintenance is flagged, so the front check chains into the
 * update check. Show and Hide keep one static instance registered with PopupManager, and OnDestroy
 * drops the observers.
 */
using UnityEngine;
using ASGame;

public class PreAnnouncementController : Controller
{
    /// <summary>
    /// 遊戲停服背景
    /// </summary>
    UIPanel mStopTakingCanvas;
    UILabel mTitleLabel;
    UILabel mInfoLabel;

    Transform mUpdateCanvas;
    UILabel mUpdateLabel;
    UILabel mVersionLabel;
    UILabel mUpdateInfoLabel;
    UIButton mUpdateBtn;//更新
    UIButton mOnlineBtn;//线上下载
    UIButton mConfirm;//重新整理
    UILabel mConfirmLabel;
    UIButton mCloseBtn;

    string mUpdateURL;
    PreAnnouncementModel mModel;
    ASObject mData;
    /// <summary>
    /// Set by Show and cleared by Hide, so repeated Show calls do not create a second popup.
    /// </summary>
    private static PreAnnouncementController mInstance = null;
    /// <summary>
    /// InitializeView must run before the EventDelegate.Add calls, because the buttons are only
    /// found there. If the model's type is neither 0 nor 1, nothing is requested and the popup
    /// stays inactive.
    /// </summary>
    protected override void Start()
    {
        InitializeView();
        mModel = ModelManager.GetModel<PreAnnouncementModel>();
        mModel.AddObserver("Open_pre_announcement", OnOpen);
        mModel.AddObserver("Open_frontt", OnFront);
        EventDelegate.Add(mUpdateBtn.onClick, OnUpdate);
        EventDelegate.Add(mOnlineBtn.onClick, OnOnline);
        EventDelegate.Add(mConfirm.onClick, OnConfirm);
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
        if (mModel.type == 1)
        {
            mModel.OnPreAnnouncement();
        }
        else if (mModel.type == 0)
        {
            mModel.OnFront();
        }
    }
    /// <summary>
    /// The observers are only removed when Start got as far as fetching the model.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Open_pre_announcement", OnOpen);
            mModel.RemoveObserver("Open_frontt", OnFront);
        }
        base.OnDestroy();
    }
    /// <summary>
    /// Keeps the popup hidden until data arrives. The info label is looked up under the stop canvas
    /// and the confirm label under the confirm button, so those parents must be found first.
    /// </summary>
    private void InitializeView()
    {
        gameObject.SetActive(false);
        mStopTakingCanvas = UnityHelper.Get<UIPanel>(transform, "StopTakingCanvas");
        mTitleLabel = UnityHelper.GetLabel(transform, "Title/Label");
        mInfoLabel = UnityHelper.GetLabel(mStopTakingCanvas, "Label");
        mUpdateCanvas = UnityHelper.Get<Transform>(transform, "UpdateCanvas");
        mUpdateLabel = UnityHelper.GetLabel(mUpdateCanvas, "UpdateLabel");
        mVersionLabel = UnityHelper.GetLabel(mUpdateCanvas, "Canvas/VersionLabel");
        mUpdateInfoLabel = UnityHelper.GetLabel(mUpdateCanvas, "Canvas/UpdateInfoLabel");
        mUpdateBtn = UnityHelper.GetButton(mUpdateCanvas, "UpdateBtn");
        mOnlineBtn = UnityHelper.GetButton(mUpdateCanvas, "OnlineBtn");
        mConfirm = UnityHelper.GetButton(transform, "Confirm");
        mConfirmLabel = UnityHelper.GetLabel(mConfirm, "Label");
        mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
    }

    /// <summary>
    /// stop_server and is_update_flag must be present and parse as integers, or int.Parse throws.
    /// If both are 0, the popup is removed and nothing is shown. Both canvases are hidden first so
    /// that only the branches that apply become visible. When both flags are 1, both branches run;
    /// the update branch runs last, so its title wins and the confirm button ends up hidden.
    /// </summary>
    private void OnOpen(object data)
    {
        mData = data as ASObject;
        if (int.Parse(mData["stop_server"].ToString()) == 0 && int.Parse(mData["is_update_flag"].ToString()) == 0)
        {
            PopupManager.RemovePopup(gameObject, true);
            return;
        }
        gameObject.SetActive(true);
        mStopTakingCanvas.gameObject.SetActive(false);
        mUpdateCanvas.gameObject.SetActive(false);
        gameObject.SetActive(true);

        // is_show_close is optional here. When it is absent, the close button keeps whatever state
        // it already had.
        if (mData.ContainsKey("is_show_close"))
        {
            if (int.Parse(mData["is_show_close"].ToString()) == 1)
            {
                mCloseBtn.gameObject.SetActive(true);
            }
            else
            {
                mCloseBtn.gameObject.SetActive(false);
            }
        }
        mTitleLabel.text = "重新整理";
        if (int.Parse(mData["stop_server"].ToString()) == 1)
        {
            mConfirm.gameObject.SetActive(true);
            mStopTakingCanvas.gameObject.SetActive(true);
            mTitleLabel.text = "停服維護";
            mConfirmLabel.text = "重新整理";
            // Starts with the abstract, then appends each non-empty section as a coloured header
            // plus body. Empty sections are skipped, and the final [-] closes the colour opened
            // before the abstract.
            mInfoLabel.text = "[480A00]" + mData["abstract"];
            if ((string)mData["area"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【更新範圍】[-]\n[480A00]" + mData["area"] + "[-]";
            }
            if ((string)mData["time_str"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【更新時間】[-]\n[480A00]" + mData["time_str"] + "[-]";
            }
            if ((string)mData["content"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【更新內容】[-]\n[480A00]" + mData["content"] + "[-]";
            }
            if ((string)mData["reward_str"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【停服補償】[-]\n[480A00]" + mData["reward_str"] + "[-]";
            }
            mInfoLabel.text += "[-]";
        }
        if (int.Parse(mData["is_update_flag"].ToString()) == 1)
        {
            mConfirm.gameObject.SetActive(false);
            mUpdateCanvas.gameObject.SetActive(true);
            mTitleLabel.text = "遊戲版本更新";
            mUpdateLabel.text = "[480A00]檢測到遊戲有最新版本(" + mData["cur_version_id"] + "),請更新[-]";
            mVersionLabel.text = mData["cur_version_id"] + "版本更新內容";
            mUpdateInfoLabel.text = "[480A00]" + mData["abstract"];
            if ((string)mData["area"] != string.Empty)
            {
                mUpdateInfoLabel.text += "\n[009900]【更新範圍】[-]\n[480A00]" + mData["area"] + "[-]";
            }
            if ((string)mData["time_str"] != string.Empty)
            {
                mUpdateInfoLabel.text += "\n[009900]【更新時間】[-]\n[480A00]" + mData["time_str"] + "[-]";
            }
            if ((string)mData["content"] != string.Empty)
            {
                mUpdateInfoLabel.text += "\n[009900]【更新內容】[-]\n[480A00]" + mData["content"] + "[-]";
            }
            if ((string)mData["reward_str"] != string.Empty)
            {
                mUpdateInfoLabel.text += "\n[009900]【停服補償】[-]\n[480A00]" + mData["reward_str"] + "[-]";
            }
            mUpdateInfoLabel.text += "[-]\n";
            // Stored for OnUpdate. An empty URL hides both download buttons.
            mUpdateURL = (string)mData["is_update_url"];
            if ((string)mData["is_update_url"] != string.Empty)
            {
                mUpdateBtn.gameObject.SetActive(true);
                // With both keys present and is_update_sdk 1, only the update button shows,
                // centred at x 0. With is_update_sdk 0, the online button also shows and the
                // update button moves to x 123 to sit beside it. If either key is missing, the
                // layout is the same as for is_update_sdk 1.
                if (mData.ContainsKey("is_update_sdk") && mData.ContainsKey("real_download_url"))
                {
                    if (int.Parse(mData["is_update_sdk"].ToString()) == 1)
                    {
                        mOnlineBtn.gameObject.SetActive(false);
                        mUpdateBtn.gameObject.transform.localPosition = new Vector3(0, -214, 0);
                    }
                    else
                    {

                        mOnlineBtn.gameObject.SetActive(true);
                        mUpdateBtn.gameObject.transform.localPosition = new Vector3(123, -214, 0);
                    }
                }
                else
                {
                    mOnlineBtn.gameObject.SetActive(false);
                    mUpdateBtn.gameObject.transform.localPosition = new Vector3(0, -214, 0);
                }
            }
            else
            {
                mUpdateBtn.gameObject.SetActive(false);
                mOnlineBtn.gameObject.SetActive(false);
            }
            // A forced update hides the close button, overriding is_show_close, so the player
            // cannot dismiss the prompt.
            if (int.Parse(mData["is_force_update_flag"].ToString()) == 1)
            {
                mCloseBtn.gameObject.SetActive(false);
            }
            else
            {
                mCloseBtn.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// When stop_server is 0, the model's type is switched to 1 and the pre-announcement is
    /// requested, so OnOpen handles what comes next. Unlike OnOpen, this method reads is_show_close
    /// without checking that the key exists.
    /// </summary>
    private void OnFront(object data)
    {
        mData = data as ASObject;
        if (int.Parse(mData["stop_server"].ToString()) == 0)
        {
            mModel.type = 1;
            mModel.OnPreAnnouncement();
            return;
        }
        gameObject.SetActive(true);
        mStopTakingCanvas.gameObject.SetActive(false);
        mUpdateCanvas.gameObject.SetActive(false);
        gameObject.SetActive(true);
        if (int.Parse(mData["is_show_close"].ToString()) == 1)
        {
            mCloseBtn.gameObject.SetActive(true);
        }
        else
        {
            mCloseBtn.gameObject.SetActive(false);
        }

        if (int.Parse(mData["stop_server"].ToString()) == 1)
        {
            mConfirm.gameObject.SetActive(true);
            mStopTakingCanvas.gameObject.SetActive(true);
            // Confirm only re-requests the pre-announcement, so acknowledging this notice moves on
            // to the update check.
            mTitleLabel.text = "遊戲公告";
            mConfirmLabel.text = "我知道了";
            mInfoLabel.text = "[480A00]" + mData["abstract"];
            if ((string)mData["area"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【更新範圍】[-]\n[480A00]" + mData["area"] + "[-]";
            }
            if ((string)mData["time_str"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【更新時間】[-]\n[480A00]" + mData["time_str"] + "[-]";
            }
            if ((string)mData["content"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【更新內容】[-]\n[480A00]" + mData["content"] + "[-]";
            }
            if ((string)mData["reward_str"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【停服補償】[-]\n[480A00]" + mData["reward_str"] + "[-]";
            }
            mInfoLabel.text += "[-]";
        }
    }
    private void OnUpdate()
    {
        // Opens the URL kept by the most recent OnOpen update branch.
        Application.OpenURL(mUpdateURL);
    }
    private void OnOnline()
    {
        // Re-checks the stored data, so the model's AppUpdate only receives data that flags an
        // update and carries both SDK keys.
        if (int.Parse(mData["is_update_flag"].ToString()) == 1 && mData.ContainsKey("is_update_sdk") && mData.ContainsKey("real_download_url"))
        {
            mModel.AppUpdate(mData);
        }
    }
    /// <summary>
    /// The reply comes back through OnOpen, which closes the popup once both stop_server and
    /// is_update_flag are 0.
    /// </summary>
    private void OnConfirm()
    {
        mModel.OnPreAnnouncement();
    }
    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
    /// <summary>
    /// Loads and instantiates the prefab, registers it with PopupManager, resets its position, and
    /// caches its controller.
    /// </summary>
    public static void Show(TypeEventHandler closeHandler = null)
    {
        if(mInstance == null)
        {
            var go = AssetManager.LoadAtModule("PreAnnouncementModule", "PreAnnouncement");
            GameObject obj = GameObject.Instantiate(go) as GameObject;
            PopupManager.AddPopup(obj, true, false, null);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            mInstance = obj.GetComponent<PreAnnouncementController>();
        }
    }
    /// <summary>
    /// Closes through the same path as the close button, then clears the instance so a later Show
    /// builds a fresh popup.
    /// </summary>
    public static void Hide()
    {
        if(mInstance != null)
        {
            mInstance.OnClose();
            mInstance = null;
        }
    }
}
