/*
 * Lets the player choose a payment way for one charge. Show instantiates and opens the popup only
 * while no instance is held, then stores the price and id. When Unity later calls Start, InitView
 * wires the buttons, shows the grid that fits the target and plays the opening tween. Each payment
 * button calls Pay with the id plus a ,1 or ,2 suffix and then destroys the popup, as the close
 * button also does.
 */
using System;
using UnityEngine;

public class SelectRechargeWayPopup : UIAutoCommitBehaviour
{
    private static SelectRechargeWayPopup mInstance = null;

    private GameObject mPopup;

    private GameObject mWinGrid;

    private GameObject mAndroidGrid;

    private UIButton mClose;

    /// <summary>
    /// The price and charge id from Show, used by every Pay call.
    /// </summary>
    private double mPrice;

    private int mId;

    protected override void Start()
    {
        InitView();
        base.Start();
    }

    private void InitView()
    {
        mPopup = UnityHelper.GetObject(base.transform, "Popup");
        mWinGrid = UnityHelper.GetObject(mPopup, "WinGrid");
        UIButton button = UnityHelper.GetButton(mWinGrid, "MicroPay");
        UIButton button2 = UnityHelper.GetButton(mWinGrid, "XLivePay");
        mAndroidGrid = UnityHelper.GetObject(mPopup, "AndroidGrid");
        UIButton button3 = UnityHelper.GetButton(mAndroidGrid, "AliPay");
        UIButton button4 = UnityHelper.GetButton(mAndroidGrid, "WechatPay");
        mClose = UnityHelper.GetButton(mPopup, "Close");
        EventDelegate.Add(button.onClick, OnClickMicroPay);
        EventDelegate.Add(button2.onClick, OnClickXLivePay);
        EventDelegate.Add(button3.onClick, OnClickAliPayPay);
        EventDelegate.Add(button4.onClick, OnClickWechatPay);
        EventDelegate.Add(mClose.onClick, OnClickClose);
        // At most one grid is visible for a given target; on other targets neither shows, which
        // leaves only the close button.
        mWinGrid.gameObject.SetActive(Config.Target == PlatformTarget.OpenXLive);
        mAndroidGrid.gameObject.SetActive(Config.Target == PlatformTarget.HappyKnight || Config.Target == PlatformTarget.BelbeDorTencent || Config.Target == PlatformTarget.BelbeDorHappyKnight || Config.Target == PlatformTarget.CaltaViaHappyKnight || Config.Target == PlatformTarget.F3HappyKnight);
        if (Config.Target == PlatformTarget.BelbeDorTencent && Config.PayWay == 2)
        {
            UISprite sprite = UnityHelper.GetSprite(mAndroidGrid, "AliPay");
            // With PayWay 2 on BelbeDorTencent the first Android button gets a different sprite,
            // and the grid is repositioned after WeChat is shown.
            sprite.spriteName = "AiBeiPay";
            UIGrid componentInChildren = mAndroidGrid.GetComponentInChildren<UIGrid>();
            button4.gameObject.SetActive(true);
            componentInChildren.repositionNow = true;
        }
        // The popup starts at scale zero and grows to full size over 0.3 s while easing to its
        // local origin.
        mPopup.transform.localScale = new Vector3(0f, 0f, 0f);
        TweenPosition.Begin(mPopup, 0.3f, Vector3.zero).method = UITweener.Method.EaseOut;
        TweenScale.Begin(mPopup, 0.3f, Vector3.one);
    }

    private void OnClickMicroPay()
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        // Suffix ,1 belongs to the first button in each grid and ,2 to the second, so id 7 sends
        // "7,1" here.
        PlatformManager.GetInstance().Pay(mPrice, model.Parameter.server_id, model.Parameter.user_id, mId + ",1");
        Close();
    }

    private void OnClickXLivePay()
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        PlatformManager.GetInstance().Pay(mPrice, model.Parameter.server_id, model.Parameter.user_id, mId + ",2");
        Close();
    }

    private void OnClickAliPayPay()
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        PlatformManager.GetInstance().Pay(mPrice, model.Parameter.server_id, model.Parameter.user_id, mId + ",1");
        Close();
    }

    private void OnClickWechatPay()
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        PlatformManager.GetInstance().Pay(mPrice, model.Parameter.server_id, model.Parameter.user_id, mId + ",2");
        Close();
    }

    private void OnClickClose()
    {
        Close();
    }

    private void Close()
    {
        UnityEngine.Object.Destroy(base.gameObject);
    }

    public void Open()
    {
        PopupManager.AddPopup(base.gameObject, true, true, null);
    }

    public static void Show(double price, int id)
    {
        if (mInstance == null)
        {
            GameObject original = AssetManager.LoadAtModule("SelectRechargeWayPopup", "Shop");
            GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
            mInstance = gameObject.GetComponent<SelectRechargeWayPopup>();
            mInstance.Open();
            // These are set after Open but before any click can happen, so every Pay call sees
            // them.
            mInstance.mPrice = price;
            mInstance.mId = id;
        }
    }
}
