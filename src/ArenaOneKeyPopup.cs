/*
 * Pops up a count picker for repeated arena fights against one defender and sends the chosen
 * count, with that defender's rank and user id, through ArenaModel.DoOneKeyChallenge. Show creates
 * one shared instance from the module prefab and reopens it through PopupManager. The count is
 * bounded by half the player's endurance. When the model reports Ranking_More_Fight_Success, the
 * popup re-runs its commit so the default count follows the endurance left.
 */
using System;
using UnityEngine;

/// <summary>
/// 竞技场一键挑战界面
/// </summary>
public class ArenaOneKeyPopup : UIAutoCommitBehaviour
{
    private UIInput mInput;

    private UILabel mLblAddTen;

    private UILabel mLblTips;

    /// <summary>
    /// Default count: endurance / 2, shown capped at 5.
    /// </summary>
    private int mFightCount;
    /// <summary>
    /// Upper bound, recomputed in OnChange from the current endurance.
    /// </summary>
    private int mMax;

    private object mData;
    private EventHandler mCloseHandler;

    private ArenaModel mArenaModel;

    /// <summary>
    /// Shared instance, created by the first Show and kept across calls.
    /// </summary>
    private static ArenaOneKeyPopup mInstance = null;

    protected override void Start()
    {
        mArenaModel = ModelManager.GetModel<ArenaModel>();
        mInput = UnityHelper.Get<UIInput>(transform, "Form/Input");
        mLblTips = UnityHelper.GetLabel(transform, "Form/Tips");

        UIButton mBtnReduce = UnityHelper.GetButton(transform, "Form/Reduce");
        UIButton mBtnReduceTen = UnityHelper.GetButton(transform, "Form/Reduce10");
        UIButton mBtnAdd = UnityHelper.GetButton(transform, "Form/Increase");
        UIButton mBtnAddTen = UnityHelper.GetButton(transform, "Form/Increase10");
        UIButton mBtnConfirm = UnityHelper.GetButton(transform, "Confirm");
        UIButton mBtnCancel = UnityHelper.GetButton(transform, "Cancel");
        UIButton mBtnClose = UnityHelper.GetButton(transform, "Close");

        mLblAddTen = UnityHelper.GetLabel(mBtnAddTen, "Label");

        EventDelegate.Add(mInput.onChange, OnChange);
        EventDelegate.Add(mBtnReduce.onClick, OnReduce);
        EventDelegate.Add(mBtnReduceTen.onClick, OnReduce10);
        EventDelegate.Add(mBtnAdd.onClick, OnIncrease);
        EventDelegate.Add(mBtnAddTen.onClick, OnIncrease10);
        EventDelegate.Add(mBtnConfirm.onClick, OnConfirm);
        EventDelegate.Add(mBtnCancel.onClick, OnCancel);
        EventDelegate.Add(mBtnClose.onClick, OnClose);


        mArenaModel.AddObserver("Ranking_More_Fight_Success", OnMutiFightSuccess);
        base.Start();
    }

    protected void OnDestroy()
    {
        // Unhooks from the model so the destroyed popup is no longer notified.
        if (mArenaModel != null)
        {
            mArenaModel.RemoveObserver("Ranking_More_Fight_Success", OnMutiFightSuccess);
            mArenaModel = null;
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            int currCountEndurace = GlobalModel.GetUser().endurace;
            // Integer division, so endurance 7 gives 3 fights and the input shows "3"; endurance
            // 14 gives 7, shown as "5".
            mFightCount = Mathf.FloorToInt(currCountEndurace / 2);

            mInput.value = mFightCount > 5 ? "5" : mFightCount.ToString();
            mLblTips.text = "當前耐力：" + currCountEndurace;
        }
    }

    private void OnChange()
    {
        int value = 0;
        int.TryParse(mInput.value, out value);
        int currCountEndurace = GlobalModel.GetUser().endurace;
        // The bounds are 0..endurance/2 and are re-read on each change; e.g. endurance 9 with text
        // "6" becomes "4", and unparsable text becomes "0".
        mMax = Mathf.FloorToInt(currCountEndurace / 2);
        mInput.value = (Mathf.Max(Mathf.Min(value, mMax), 0)).ToString();
    }


    /// <summary>
    /// 减1按钮
    /// </summary>
    private void OnReduce()
    {
        // int.Parse throws on non-numeric text, and the bounds are kept only by OnChange.
        int num = int.Parse(mInput.value);

        num--;
        mInput.value = num.ToString();
    }

    /// <summary>
    /// 减10按钮
    /// </summary>
    private void OnReduce10()
    {
        int num = int.Parse(mInput.value);

        num -= 10;
        mInput.value = num.ToString();
    }

    /// <summary>
    /// 增1按钮
    /// </summary>
    private void OnIncrease()
    {
        int num = int.Parse(mInput.value);

        num++;
        mInput.value = num.ToString();
    }

    /// <summary>
    /// 增10按钮
    /// </summary>
    private void OnIncrease10()
    {
        int num = int.Parse(mInput.value);

        num += 10;
        mInput.value = num.ToString();
    }

    /// <summary>
    /// 确定挑战按钮
    /// </summary>
    private void OnConfirm()
    {
        // Each fight is counted as 2 endurance, so below 2 the endurance alert is shown and the
        // popup closes without sending a request.
        if (GlobalModel.GetUser().endurace < 2)
		{
			ItemAlert.Show(ItemAlert.ENDURACE, 0);
            Close();
            return;
        }

        int num = int.Parse(mInput.value);
        ArenaDefianterInfoValue info = mData as ArenaDefianterInfoValue;
        // The popup stays open, and OnMutiFightSuccess refreshes it when the reward list arrives.
        mArenaModel.DoOneKeyChallenge(info.order_num, info.userid, num);
    }

    /// <summary>
    /// 取消按钮
    /// </summary>
    private void OnCancel()
    {
        if (mCloseHandler != null)
        {
            Close();
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void OnClose()
    {
        if (mCloseHandler != null)
        {
            Close();
        }
        else
        {
            Close();
        }
    }

    public object Data
    {
        set
        {
            mData = value;
            InvalidNow();
        }

        get
        {
            return mData;
        }
    }

    /// <summary>
    /// Data is applied only when the instance is first created. Later calls reopen the existing
    /// instance with its current data and replace the close handler.
    /// </summary>
    public static ArenaOneKeyPopup Show(object data, EventHandler closeHandler = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("ArenaOneKeyPopup", "Arena");
            GameObject go = (GameObject)GameObject.Instantiate(prefab);
            // Swaps the module anchor for a full-width adjuster on the new copy.
            Destroy(go.GetComponent<UIModuleAnchor>());
            go.AddComponent<UIFullWidthAdjustor>();
            mInstance = go.GetComponent<ArenaOneKeyPopup>();
            mInstance.Data = data;
        }
        mInstance.Open();
        mInstance.CloseHandler = closeHandler;
        return mInstance;
    }

    public void Open()
    {
        // Registers the popup with PopupManager; Close removes it again.
        PopupManager.AddPopup(gameObject, false, false, null);
    }

    public void Close()
    {
        PopupManager.RemovePopup(gameObject, true);
    }

    public EventHandler CloseHandler
    {
        set { mCloseHandler = value; }
    }

    private void OnMutiFightSuccess(object data)
    {
        // Re-runs the commit so the count reflects the endurance left after the fights.
        InvalidNow();
    }
}
