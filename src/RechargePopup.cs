/*
 * Runs the recharge popup: a VIP badge and progress bar, an optional strip of level rewards, and a
 * list of charge rows filtered by platform target. Show keeps a single instance, and Start looks
 * up widgets, sets a default layout and asks the shop model for VIP data. The model's
 * Open_recharge_show notification stores a VipInfoValue and commits it, which fills the VIP
 * widgets and then rebuilds the reward and charge lists. Picking a charge row calls the platform
 * Pay with a per-target argument or opens the payment-way picker. Close unhooks the observers and
 * drops the static instance.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class RechargePopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// The single open popup: Show creates it only while this is null, and Close resets it so the
    /// next Show builds a fresh one.
    /// </summary>
    private static RechargePopup mInstance = null;

    private Transform mCanvas;

    private UIButton mCloseBtn;

    private UILabel mTitleLabel;

    private UISprite mVipNum1;

    private UISprite mVipNum2;

    private UISlider mProBar;

    private UILabel mBarNum;

    private UILabel mTopInfoLabel;

    private UILabel mBomInfoLabel;

    private UIButton mCheckBtn;

    private UILabel mFristTitleLabel;

    private Transform mFristCanvas;

    private UIListContent mFristList;

    private UISprite mRechargeCanvas;

    private UIPanel mRechargePanel;

    private UIListContent mRechargeList;

    /// <summary>
    /// Every charge row, loaded once in Start; the Create* methods filter it by charge_type and
    /// keep table order.
    /// </summary>
    private List<XmlCharge> mCharges;

    private UIButton mRefreshBtn;

    private UIScrollView mRewardScrollView;

    private ShopModel mModel;

    /// <summary>
    /// The latest VipInfoValue from the model; CommitData reads it and OnCheck passes it on.
    /// </summary>
    private object mData;

    /// <summary>
    /// Called with null when the user closes the popup; Show replaces it on every call.
    /// </summary>
    public EventHandler handler;

    /// <summary>
    /// Set by Show before Unity calls Start, which passes it on to StartModel.
    /// </summary>
    public int type;

    protected override void Start()
    {
        mCloseBtn = UnityHelper.GetButton(base.transform, "CloseBtn");
        mTitleLabel = UnityHelper.GetLabel(base.transform, "Tiltle/Label");
        mCanvas = UnityHelper.Get<Transform>(base.transform, "Canvas");
        mCanvas.gameObject.SetActive(true);
        mTitleLabel.text = "儲值";
        mVipNum1 = UnityHelper.GetSprite(base.transform, "ProgressBar/VipNum1");
        mVipNum2 = UnityHelper.GetSprite(base.transform, "ProgressBar/VipNum2");
        mProBar = UnityHelper.Get<UISlider>(base.transform, "ProgressBar");
        mBarNum = UnityHelper.GetLabel(base.transform, "ProgressBar/NumLabel");
        mTopInfoLabel = UnityHelper.GetLabel(mCanvas, "TopInfoLabel");
        mBomInfoLabel = UnityHelper.GetLabel(mCanvas, "BomInfoLabel");
        mCheckBtn = UnityHelper.GetButton(mCanvas, "CheckBtn");
        mFristTitleLabel = UnityHelper.GetLabel(mCanvas, "FristCanvas/TitleCanvas/Label");
        mFristCanvas = UnityHelper.Get<Transform>(mCanvas, "FristCanvas");
        mFristList = UnityHelper.Get<UIListContent>(mFristCanvas, "ScrollView/ListContent");
        mFristList.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        mFristList.eventHandler = OnShowItem;
        mRechargeCanvas = UnityHelper.GetSprite(mCanvas, "RechargeCanvas");
        mRechargePanel = UnityHelper.Get<UIPanel>(mRechargeCanvas, "ScrollView");
        mRechargeList = UnityHelper.Get<UIListContent>(mRechargePanel, "ListContent");
        mRechargeList.ItemRenderer = AssetManager.LoadAtModule("RechargeItemRenderer", "Shop");
        mRechargeList.DataProvider = null;
        mRechargeList.eventHandler = OnRecharge;
        mRefreshBtn = UnityHelper.GetButton(mCanvas, "RefreshBtn");
        mRewardScrollView = UnityHelper.Get<UIScrollView>(base.transform, "Canvas/FristCanvas/ScrollView");
        mModel = ModelManager.GetModel<ShopModel>();
        // Both observers are removed in Close, which nulls mModel afterwards so that a second
        // Close skips the removal.
        mModel.AddObserver("Open_recharge_show", OnRechargeShow);
        mModel.AddObserver("Refresh_recharge", OnRechargeRefresh);
        mCharges = XmlModel.GetAll<XmlCharge>();
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
        EventDelegate.Add(mCheckBtn.onClick, OnCheck);
        EventDelegate.Add(mRefreshBtn.onClick, OnRefresh);
        // The default layout hides every VIP widget and gives the recharge area its full height,
        // the same layout that ShowVip applies when VIP display is off.
        mCheckBtn.gameObject.SetActive(false);
        mFristCanvas.gameObject.SetActive(false);
        mTopInfoLabel.gameObject.SetActive(false);
        mBomInfoLabel.gameObject.SetActive(false);
        mProBar.gameObject.SetActive(false);
        mCheckBtn.gameObject.SetActive(false);
        mRechargeCanvas.height = 595;
        mRechargeCanvas.transform.localPosition = new Vector3(mRechargeCanvas.transform.localPosition.x, 280f, 0f);
        Vector4 baseClipRegion = mRechargePanel.baseClipRegion;
        // Setting y to minus half the height puts the top edge of the clip at the panel origin: a
        // height of 555 gives y = -277.5, so the clip spans -555 to 0.
        Vector4 baseClipRegion2 = new Vector4(baseClipRegion.x, 0f, baseClipRegion.z, 555f);
        baseClipRegion2.y = (0f - baseClipRegion2.w) / 2f;
        mRechargePanel.baseClipRegion = baseClipRegion2;
        // The base Start runs only after all widgets are found, and StartModel then asks the model
        // for VIP data.
        base.Start();
        StartModel(type);
    }

    protected override void CommitData()
    {
        // mData is read as a VipInfoValue; any other payload makes the cast null, and the field
        // reads throw.
        if (mData != null)
        {
            VipInfoValue vipInfoValue = mData as VipInfoValue;
            List<XmlVip> all = XmlModel.GetAll<XmlVip>();
            // Levels under 10 use one digit sprite and clear the second; level 12 gives b_vip_1
            // and b_vip_2.
            if (vipInfoValue.vip_lv < 10)
            {
                mVipNum1.spriteName = "b_vip_" + vipInfoValue.vip_lv;
                mVipNum2.spriteName = string.Empty;
            }
            else
            {
                mVipNum1.spriteName = "b_vip_" + vipInfoValue.vip_lv / 10;
                mVipNum2.spriteName = "b_vip_" + vipInfoValue.vip_lv % 10;
            }
            // The top level is reached when the next level would fall past the XmlVip table: with
            // 16 rows, level 15 shows max and a full bar.
            if (vipInfoValue.vip_lv + 1 >= all.Count)
            {
                mBarNum.text = "max";
                mProBar.value = 1f;
                mTopInfoLabel.text = string.Empty;
                mBomInfoLabel.transform.localPosition = new Vector3(mBomInfoLabel.transform.localPosition.x, 245f, 0f);
            }
            else if (vipInfoValue.vip_lv >= 11 && vipInfoValue.vip_lv < 14)
            {
                // Levels 11 to 13 move only the top label, to 245, and leave the bottom label
                // where it was.
                mBarNum.text = vipInfoValue.need_gold_max - vipInfoValue.need_gold + "/" + vipInfoValue.need_gold_max;
                // The bar shows amount paid over amount needed: need_gold_max 1000 and need_gold
                // 300 give 700/1000 and a value of 0.7. The float casts keep the division from
                // truncating to 0.
                mProBar.value = (float)(vipInfoValue.need_gold_max - vipInfoValue.need_gold) / (float)vipInfoValue.need_gold_max;
                mTopInfoLabel.text = "再儲值" + vipInfoValue.need_gold + "元寶,你將成為 [FFD700]VIP " + (vipInfoValue.vip_lv + 1) + "[-]";
                mTopInfoLabel.transform.localPosition = new Vector3(mBomInfoLabel.transform.localPosition.x, 245f, 0f);
            }
            else
            {
                mBarNum.text = vipInfoValue.need_gold_max - vipInfoValue.need_gold + "/" + vipInfoValue.need_gold_max;
                mProBar.value = (float)(vipInfoValue.need_gold_max - vipInfoValue.need_gold) / (float)vipInfoValue.need_gold_max;
                mTopInfoLabel.text = "再儲值" + vipInfoValue.need_gold + "元寶,你將成為 [FFD700]VIP " + (vipInfoValue.vip_lv + 1) + "[-]";
                // Other levels stack the top label at 256 above the bottom label at 219.
                mTopInfoLabel.transform.localPosition = new Vector3(mBomInfoLabel.transform.localPosition.x, 256f, 0f);
                mBomInfoLabel.transform.localPosition = new Vector3(mBomInfoLabel.transform.localPosition.x, 219f, 0f);
            }
            // SetRewardList runs before ShowVip, so ShowVip decides the final visibility,
            // including the check button and bottom label that SetRewardList hides.
            SetRewardList(vipInfoValue.vip_lv);
            ShowVip(vipInfoValue.vip_lv);
        }
    }

    /// <summary>
    /// This only stores the value; OnRechargeShow calls InvalidNow right after setting it.
    /// </summary>
    public object Data
    {
        set
        {
            mData = value;
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        // The handler is called before Close because Close clears it.
        if (handler != null)
        {
            handler(null);
        }
        Close();
    }

    private void OnCheck()
    {
        AudioManager.PlayButtonSound();
        // The current VIP info is passed on, and it stays null until the model has sent one.
        VipPrivilegeController.Show(mData);
    }

    private void OnRefresh()
    {
        // Only these two targets react to refresh, calling ExtraFunction with an empty argument.
        if (Config.Target == PlatformTarget.Tencent || Config.Target == PlatformTarget.BelbeDorTencent)
        {
            PlatformManager.GetInstance().ExtraFunction(string.Empty);
        }
    }

    private void ShowVip(int vip)
    {
        // With VIP display on, the reward area is shown only when the level has a rewards_desc,
        // the same test that SetRewardList uses.
        if (Config.IsShowVip)
        {
            XmlVipLevel xmlVipLevel = XmlModel.Get<XmlVipLevel>(vip);
            mCheckBtn.gameObject.SetActive(true);
            if (xmlVipLevel.rewards_desc != string.Empty)
            {
                mFristCanvas.gameObject.SetActive(true);
            }
            mTopInfoLabel.gameObject.SetActive(true);
            mBomInfoLabel.gameObject.SetActive(true);
            mProBar.gameObject.SetActive(true);
        }
        else
        {
            // With VIP display off, every VIP widget is hidden and the recharge area goes back to
            // the full-height layout from Start, overriding the size that SetRewardList chose.
            mCheckBtn.gameObject.SetActive(false);
            mFristCanvas.gameObject.SetActive(false);
            mTopInfoLabel.gameObject.SetActive(false);
            mBomInfoLabel.gameObject.SetActive(false);
            mProBar.gameObject.SetActive(false);
            mCheckBtn.gameObject.SetActive(false);
            mRechargeCanvas.height = 595;
            mRechargeCanvas.transform.localPosition = new Vector3(mRechargeCanvas.transform.localPosition.x, 280f, 0f);
            Vector4 baseClipRegion = mRechargePanel.baseClipRegion;
            Vector4 baseClipRegion2 = new Vector4(baseClipRegion.x, 0f, baseClipRegion.z, 555f);
            baseClipRegion2.y = (0f - baseClipRegion2.w) / 2f;
            mRechargePanel.baseClipRegion = baseClipRegion2;
        }
    }

    private void SetRewardList(int vip)
    {
        XmlVipLevel xmlVipLevel = XmlModel.Get<XmlVipLevel>(vip);
        // Level 0 players who have paid get the vip variants of the descriptions and reward list;
        // everyone else gets the regular ones.
        if (vip == 0 && GlobalModel.GetUser().haspay == 1)
        {
            mBomInfoLabel.text = xmlVipLevel.charge_desc_vip;
            mFristTitleLabel.text = xmlVipLevel.reward_name_vipdesc;
        }
        else
        {
            mBomInfoLabel.text = xmlVipLevel.charge_desc;
            mFristTitleLabel.text = xmlVipLevel.reward_name_desc;
        }
        if (xmlVipLevel.rewards_desc != string.Empty)
        {
            mFristCanvas.gameObject.SetActive(true);
            mProBar.gameObject.SetActive(true);
            mTopInfoLabel.gameObject.SetActive(true);
            mBomInfoLabel.gameObject.SetActive(false);
            mCheckBtn.gameObject.SetActive(false);
            // With rewards shown, the recharge area shrinks to 340 high at y 25, and its clip
            // shrinks to 315, centred at y = -157.5.
            mRechargeCanvas.height = 340;
            mRechargeCanvas.transform.localPosition = new Vector3(mRechargeCanvas.transform.localPosition.x, 25f, 0f);
            Vector4 baseClipRegion = mRechargePanel.baseClipRegion;
            Vector4 baseClipRegion2 = new Vector4(baseClipRegion.x, 0f, baseClipRegion.z, 315f);
            baseClipRegion2.y = (0f - baseClipRegion2.w) / 2f;
            mRechargePanel.baseClipRegion = baseClipRegion2;
            string[] array;
            if (vip == 0 && GlobalModel.GetUser().haspay == 1)
            {
                array = xmlVipLevel.rewards_vipdesc.Split('|');
            }
            else
            {
                array = xmlVipLevel.rewards_desc.Split('|');
            }
            ListCollection listCollection = new ListCollection();
            for (int i = 0; i < array.Length; i++)
            {
                // Each entry is type,id,count, so "1,2001,5" becomes ctype item, id 2001, num 5.
                // int.Parse throws on a missing or non-numeric field, and a type outside 1 to 12
                // leaves ctype unset.
                string[] array2 = array[i].Split(',');
                ResourceValue resourceValue = new ResourceValue();
                resourceValue.id = int.Parse(array2[1]);
                resourceValue.num = int.Parse(array2[2]);
                switch (int.Parse(array2[0]))
                {
                    case 1:
                        resourceValue.ctype = "item";
                        break;
                    case 2:
                        resourceValue.ctype = "item_freagment";
                        break;
                    case 3:
                        resourceValue.ctype = "treasure";
                        break;
                    case 4:
                        resourceValue.ctype = "treasure_freagment";
                        break;
                    case 5:
                        resourceValue.ctype = "dress";
                        break;
                    case 6:
                        resourceValue.ctype = "item_consume";
                        break;
                    case 7:
                        resourceValue.ctype = "hero";
                        break;
                    case 8:
                        resourceValue.ctype = "hero_fragment";
                        break;
                    case 9:
                        resourceValue.ctype = "resource";
                        break;
                    case 10:
                        resourceValue.ctype = "star_gift";
                        break;
                    case 11:
                        resourceValue.ctype = "box";
                        break;
                    case 12:
                        resourceValue.ctype = "genuine_energy";
                        break;
                }
                listCollection.Add(resourceValue.ToValue());
            }
            // Fewer than four rewards are centred in the scroll view, while four or more start
            // from the left edge.
            if (listCollection.Count < 4)
            {
                mRewardScrollView.contentPivot = UIWidget.Pivot.Center;
            }
            else
            {
                mRewardScrollView.contentPivot = UIWidget.Pivot.Left;
            }
            mFristList.DataProvider = listCollection;
        }
        else
        {
            mFristCanvas.gameObject.SetActive(false);
            // Without rewards, the recharge area is 525 high at y 205 with a 500 clip.
            mRechargeCanvas.height = 525;
            mRechargeCanvas.transform.localPosition = new Vector3(mRechargeCanvas.transform.localPosition.x, 205f, 0f);
            Vector4 baseClipRegion3 = mRechargePanel.baseClipRegion;
            Vector4 baseClipRegion4 = new Vector4(baseClipRegion3.x, 0f, baseClipRegion3.z, 500f);
            baseClipRegion4.y = (0f - baseClipRegion4.w) / 2f;
            mRechargePanel.baseClipRegion = baseClipRegion4;
        }
        // The charge list is rebuilt at the end of every reward update.
        RefreshRecharge();
    }

    public void RefreshRecharge()
    {
        // Store targets filter rows by Config.ChargeType, and with VIP display on they also drop
        // rows whose desc_before or desc_after is not positive.
        if (Config.Target == PlatformTarget.AppStore || Config.Target == PlatformTarget.IDSAppStore || Config.Target == PlatformTarget.IDSYQCRAppStore || Config.Target == PlatformTarget.IDSYJNAppStore || Config.Target == PlatformTarget.IDSYQCRGJBAppStore || Config.Target == PlatformTarget.IDSYJNOLAppStore || Config.Target == PlatformTarget.AppStore1198 || Config.Target == PlatformTarget.S198AppStore || Config.Target == PlatformTarget.VallevexAppStore || Config.Target == PlatformTarget.SM910APP || Config.Target == PlatformTarget.VallevexTtyIos || Config.Target == PlatformTarget.DorvoZoAppStore)
        {
            if (Config.IsShowVip)
            {
                mRechargeList.DataProvider = CreateAppRechargeByType();
            }
            else
            {
                mRechargeList.DataProvider = CreateAppRechargeByTypeAll();
            }
        }
        else if (Config.Target == PlatformTarget.OpenXLive)
        {
            mRechargeList.DataProvider = CreateXLiveRecharge();
        }
        else if (Config.Target == PlatformTarget.FanAndroid)
        {
            mRechargeList.DataProvider = CreateAppRechargeByType();
        }
        else
        {
            // Any other target lists the rows with charge_type 1.
            mRechargeList.DataProvider = CreateAppRecharge();
        }
    }

    private ListCollection CreateRecharge()
    {
        // charge_type 1 is chosen for a user who has never paid (haspay 0) and 2 otherwise.
        ListCollection listCollection = new ListCollection();
        int charge_type = 0;
        if (GlobalModel.GetUser().haspay == 0)
        {
            charge_type = 1;
        }
        else
        {
            charge_type = 2;
        }
        for (int i = 0; i < mCharges.Count; i++)
        {
            if (mCharges[i].charge_type == charge_type)
            {
                listCollection.Add(mCharges[i]);
            }
        }
        return listCollection;
    }

    private ListCollection CreateAppRecharge()
    {
        // Only rows with charge_type 1 are kept, and the result is empty when none match.
        ListCollection listCollection = new ListCollection();
        int num = 1;
        for (int i = 0; i < mCharges.Count; i++)
        {
            if (mCharges[i].charge_type == num)
            {
                listCollection.Add(mCharges[i]);
            }
        }
        return listCollection;
    }

    private ListCollection CreateAppRechargeByType()
    {
        // A row needs both desc fields above zero as well as the configured charge type.
        ListCollection listCollection = new ListCollection();
        int chargeType = Config.ChargeType;
        for (int i = 0; i < mCharges.Count; i++)
        {
            if (mCharges[i].charge_type == chargeType && mCharges[i].desc_before > 0 && mCharges[i].desc_after > 0)
            {
                listCollection.Add(mCharges[i]);
            }
        }
        return listCollection;
    }

    private ListCollection CreateAppRechargeByTypeAll()
    {
        ListCollection listCollection = new ListCollection();
        int chargeType = Config.ChargeType;
        for (int i = 0; i < mCharges.Count; i++)
        {
            if (mCharges[i].charge_type == chargeType)
            {
                listCollection.Add(mCharges[i]);
            }
        }
        return listCollection;
    }

    private ListCollection CreateXLiveRecharge()
    {
        // Only rows with charge_type 6 are kept.
        ListCollection listCollection = new ListCollection();
        int num = 6;
        for (int i = 0; i < mCharges.Count; i++)
        {
            if (mCharges[i].charge_type == num)
            {
                listCollection.Add(mCharges[i]);
            }
        }
        return listCollection;
    }

    private ListCollection CreateF3Recharge()
    {
        // Only rows with charge_type 0 are kept.
        ListCollection listCollection = new ListCollection();
        int num = 0;
        for (int i = 0; i < mCharges.Count; i++)
        {
            if (mCharges[i].charge_type == num)
            {
                listCollection.Add(mCharges[i]);
            }
        }
        return listCollection;
    }

    private void OnRecharge(string type, object data)
    {
        // Only Go_recharge from a row is handled, and only when Config.Target is non-zero; data is
        // expected to be that row's XmlCharge.
        if (type == "Go_recharge" && Config.Target != 0)
        {
            XmlCharge xmlCharge = data as XmlCharge;
            LoginModel model = ModelManager.GetModel<LoginModel>();
            // The last Pay argument depends on the target: the charge id with a ,1 or ,2 suffix,
            // the bare id, or p_uid and pid in either order. For id 3 the suffixed form is "3,2".
            if (Config.Target == PlatformTarget.OpenXLive)
            {
                if (Config.IsShowVip)
                {
                    PlatformManager.GetInstance().Pay(xmlCharge.price, model.Parameter.server_id, model.Parameter.user_id, string.Concat(xmlCharge.id, ",2"));
                }
                else
                {
                    PlatformManager.GetInstance().Pay(xmlCharge.price, model.Parameter.server_id, model.Parameter.user_id, string.Concat(xmlCharge.id, ",1"));
                }
            }
            else if (Config.Target == PlatformTarget.BelbeDorTencent)
            {
                // PayWay 0 pays at once with suffix ,2, PayWay 1 with ,1, PayWay 2 opens the way
                // picker, and any other value does nothing.
                if (Config.PayWay == 0)
                {
                    PlatformManager.GetInstance().Pay(xmlCharge.price, model.Parameter.server_id, model.Parameter.user_id, string.Concat(xmlCharge.id, ",2"));
                    return;
                }
                if (Config.PayWay == 1)
                {
                    PlatformManager.GetInstance().Pay(xmlCharge.price, model.Parameter.server_id, model.Parameter.user_id, string.Concat(xmlCharge.id, ",1"));
                    return;
                }
                if (Config.PayWay == 2)
                {
                    SelectRechargeWayPopup.Show(xmlCharge.price, xmlCharge.id);
                }
            }
            else if (Config.Target == PlatformTarget.HappyKnight || Config.Target == PlatformTarget.BelbeDorHappyKnight || Config.Target == PlatformTarget.CaltaViaHappyKnight || Config.Target == PlatformTarget.F3HappyKnight)
            {
                PlatformManager.GetInstance().Pay(xmlCharge.price, model.Parameter.server_id, model.Parameter.user_id, string.Concat(xmlCharge.id, ",1"));
            }
            else if (Config.Target == PlatformTarget.NorveTroTencent)
            {
                PlatformManager.GetInstance().Pay(xmlCharge.price, model.Parameter.server_id, model.Parameter.user_id, string.Concat(xmlCharge.id, ",1"));
            }
            else if (Config.Target == PlatformTarget.Android1198)
            {
                PlatformManager.GetInstance().Pay(xmlCharge.price, model.Parameter.server_id, model.Parameter.user_id, model.Parameter.p_uid + "," + xmlCharge.pid);
            }
            else if (Config.Target == PlatformTarget.S198AppStore)
            {
                PlatformManager.GetInstance().Pay(xmlCharge.price, model.Parameter.server_id, model.Parameter.user_id, xmlCharge.pid + "," + model.Parameter.p_uid);
            }
            else
            {
                // Concatenating with string.Empty turns the id into its decimal text, so id 3
                // sends "3".
                PlatformManager.GetInstance().Pay(xmlCharge.price, model.Parameter.server_id, model.Parameter.user_id, string.Empty + xmlCharge.id);
            }
        }
    }

    private void OnShowItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    public void Open()
    {
        PopupManager.AddPopup(base.gameObject, true, true, null);
    }

    public void Close()
    {
        // The static instance is reset so the next Show builds a new popup, and the handler is
        // cleared so it can't fire again.
        mInstance = null;
        handler = null;
        if (mModel != null)
        {
            mModel.RemoveObserver("Open_recharge_show", OnRechargeShow);
            mModel.RemoveObserver("Refresh_recharge", OnRechargeRefresh);
            mModel = null;
        }
        PopupManager.RemovePopup(base.gameObject, true);
    }

    public static void Show(int type = 1, EventHandler handler = null)
    {
        // When payment is disabled, only an alert is shown and no popup is created.
        if (!Config.IsCanPay)
        {
            LabelAlert.Show("本遊戲暫不開放儲值", null);
            return;
        }
        if (mInstance == null)
        {
            GameObject original = AssetManager.LoadAtModule("RechargePopup", "Shop");
            GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
            mInstance = gameObject.GetComponent<RechargePopup>();
            mInstance.Open();
        }
        // type and handler are set on every call, and because Unity calls Start after Show
        // returns, Start sees the type given here.
        mInstance.type = type;
        mInstance.handler = handler;
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    public void StartModel(int type)
    {
        // Both type values lead to the same DoGetVipInfo request.
        if (type == 1)
        {
            mModel.DoGetVipInfo();
        }
        else
        {
            mModel.DoGetVipInfo();
        }
    }

    private void OnRechargeShow(object data)
    {
        // Runs on Open_recharge_show: it stores the payload and then calls InvalidNow from the
        // base class.
        Data = data;
        InvalidNow();
    }

    private void OnRechargeRefresh(object data)
    {
        // Refresh_recharge rebuilds only the charge list and leaves the VIP widgets as they are.
        RefreshRecharge();
    }
}
