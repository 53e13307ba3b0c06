/*
 * A popup that offers one or five mop-up runs and reports the chosen count to a caller-supplied
 * handler. Show creates and registers the prefab only while no instance is held, then stores the
 * handler and invalidates the view. The base class then runs CommitData, which refreshes the VIP
 * multiplier label. Each mop-up button calls the handler with "OnClickMopup" and its count, then
 * removes the popup.
 */
using System;
using UnityEngine;

public class HandUpMopupPopup : UIAutoCommitBehaviour
{
    protected override void Start()
    {
        UnityHelper.GetLabel(base.transform, "Background/Title").text = "掃蕩";
        UnityHelper.GetLabel(base.transform, "Desc").text = "·掃蕩將會獲得大量[00ff00]銀幣[-]，有機會獲得[00ff00]進階珠、元寶[-]等資源。\n·200關後掃蕩有機會獲得[00ff00]符石禮盒[-]。\n·掃蕩和挑戰關卡共用挑戰時間，每次掃蕩消耗4點體力。\n·VIP7或以上掃蕩將會獲得[00ff00]3倍[-]獎勵";
        UnityHelper.GetLabel(base.transform, "Bottom/MopupFive/Label").text = "掃蕩5次";
        UnityHelper.GetLabel(base.transform, "Bottom/MopupOne/Label").text = "掃蕩1次";
        this.mLblVipTips = UnityHelper.GetLabel(base.transform, "Tips");
        EventDelegate.Add(UnityHelper.GetButton(base.transform, "Bottom/MopupFive").onClick, new EventDelegate.Callback(this.OnClickMopupFive));
        EventDelegate.Add(UnityHelper.GetButton(base.transform, "Bottom/MopupOne").onClick, new EventDelegate.Callback(this.OnClickMopupOne));
        EventDelegate.Add(UnityHelper.GetButton(base.transform, "Background/Close").onClick, new EventDelegate.Callback(this.OnClickConfirm));
        base.Start();
    }

    private void OnClickConfirm()
    {
        PopupManager.RemovePopup(base.gameObject, true);
    }

    /// <summary>
    /// The handler is optional; the popup closes whether or not one was set.
    /// </summary>
    private void OnClickMopupFive()
    {
        if (this.mHandler != null)
        {
            this.mHandler("OnClickMopup", 5);
        }
        PopupManager.RemovePopup(base.gameObject, true);
    }

    private void OnClickMopupOne()
    {
        if (this.mHandler != null)
        {
            this.mHandler("OnClickMopup", 1);
        }
        PopupManager.RemovePopup(base.gameObject, true);
    }

    protected override void CommitData()
    {
        // VIP 7 or above shows a multiplier of 3 and anything lower shows 1; for example, VIP 6
        // gives 1.
        this.mLblVipTips.text = string.Format("當前VIP{0}獎勵倍數:{1}", GlobalModel.GetUser().vip_lv, (GlobalModel.GetUser().vip_lv >= 7) ? 3 : 1);
    }

    private TypeEventHandler mHandler;

    private UILabel mLblVipTips;

    /// <summary>
    /// Single popup instance shared by every Show call.
    /// </summary>
    private static HandUpMopupPopup mInstance = null;

    public static void Show(TypeEventHandler handler)
    {
        if (HandUpMopupPopup.mInstance == null)
        {
            GameObject original = AssetManager.LoadAtModule("HandUpMopupPopup", "HandUp");
            GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
            PopupManager.AddPopup(gameObject, true, true, null);
            HandUpMopupPopup.mInstance = gameObject.GetComponent<HandUpMopupPopup>();
        }
        // A later Show replaces the handler on the existing instance, so only the newest caller is
        // notified.
        HandUpMopupPopup.mInstance.mHandler = handler;
        HandUpMopupPopup.mInstance.InvalidNow();
    }
}
