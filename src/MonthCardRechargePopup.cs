/*
 * Singleton prompt with two labels and confirm and close buttons. Show creates and opens the
 * prefab on first use, then stores the two strings and the handler and calls InvalidNow so
 * CommitData writes the strings into the labels. Confirm calls the handler with null and then
 * closes. Close clears the static instance, so the next Show creates a new popup.
 */
using System;
using UnityEngine;


public class MonthCardRechargePopup : UIAutoCommitBehaviour
{
    private UIButton mClose;
    private UIButton mConfirm;
    private UILabel mHavePayLabel;
    private UILabel mNeedGoldLabel;
    public EventHandler handler;
    public string havePayStr;
    public string needGoldStr;

    protected override void Start()
    {
        mClose = UnityHelper.GetButton(transform, "Popup/Background/Close");
        mConfirm = UnityHelper.GetButton(transform, "Popup/Confirm");
        mHavePayLabel = UnityHelper.GetLabel(transform, "Popup/NeedGoldLabel/HavePayLabel");
        mNeedGoldLabel = UnityHelper.GetLabel(transform, "Popup/NeedGoldLabel/NeedGoldLabel");

        EventDelegate.Add(mClose.onClick, OnClose);
        EventDelegate.Add(mConfirm.onClick, OnConfirm);

        base.Start();
    }

    protected override void CommitData()
    {
        // Empty strings, the Show defaults, leave the labels' existing text in place.
        if (havePayStr != string.Empty)
        {
            mHavePayLabel.text = havePayStr;
        }
        if (needGoldStr != string.Empty)
        {
            mNeedGoldLabel.text = needGoldStr;
        }
    }

    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        if (handler != null)
        {
            // The handler always gets null, so callers receive no data back.
            handler.Invoke(null);
        }
        Close();
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true, true);
    }

    public void Close()
    {
        // Clearing the static reference lets the next Show create a new instance instead of
        // reusing this one.
        mInstance = null;
        handler = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    private static MonthCardRechargePopup mInstance = null;
    public static void Show(string havepay = "", string needgold = "", EventHandler handler = null)
    {
        // While an instance exists, repeated Show calls only overwrite its strings and handler
        // before redrawing.
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("MonthCardRechargePopup", "MonthCard");
            mInstance = (Instantiate(go) as GameObject).GetComponent<MonthCardRechargePopup>();
            mInstance.Open();
        }
        mInstance.havePayStr = havepay;
        mInstance.needGoldStr = needgold;
        mInstance.handler = handler;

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
