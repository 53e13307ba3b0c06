/*
 * Displays the offer held by NightFairModel. Start builds the reward item from a cached prefab,
 * wires the close, get and cancel buttons, subscribes to "Select" and "Complete", then asks the
 * model to open. RefreshView shows one of two panels: a coin purchase with original and discounted
 * price, or a battle-power comparison. It then starts its own one-second countdown on the shown
 * ctime and loads the reward into the item renderer. Show is the static entry point and refuses to
 * open while the model's Time is zero; OnClose tears down the popup, timer and observers.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class NightFairPopup : MonoBehaviour
{
    const string NoPowerTips = "戰鬥力不足，請先提升戰鬥力";
    [Tooltip("獎勵物品位置")]
    [SerializeField]
    private Vector3 ItemPos;
    [Tooltip("提示文字")]
    [SerializeField]
    UILabel mLbText;
    [Tooltip("寶石購買介面")]
    [SerializeField]
    GameObject CoinBuy;
    [Tooltip("原始消耗元寶數文字")]
    [SerializeField]
    UILabel mLbOrigin;
    [Tooltip("打折後消耗元寶數文字")]
    [SerializeField]
    UILabel mLbDiscount;
    [Tooltip("購買或領取按鈕文字")]
    [SerializeField]
    UILabel mLbBtnGetOrBuy;
    [Tooltip("倒計時")]
    [SerializeField]
    UILabel mLbTime;
    [Tooltip("戰力顯示")]
    [SerializeField]
    UILabel mlbFightNum;
    const string MaxTimeTips = "達到機緣上限";
    const string GetTips = "領取";
    const string BuyTips = "購買";
    const string SuccessTips = "成功";
    const string ForgiveSuccessTips = "放棄成功";
    readonly string[] text = new string[] { "施主你我難度有緣一會，洞府內滿是稀世珍寶，買到賺到，如果運氣夠好，還不用一文即可免費獲得。快來瞧瞧！！"
    , "施主你我難度有緣一會，洞府內滿是稀世珍寶，買到賺到，如果運氣夠好，還不用一文即可免費獲得。快來瞧瞧！！"
    , "施主你我難度有緣一會，洞府內滿是稀世珍寶，買到賺到，如果運氣夠好，還不用一文即可免費獲得。快來瞧瞧！！"
    };
    void Start()
    {
        UIButton mBtnClose = UnityHelper.GetButton(transform, "btnClose");
        EventDelegate.Add(mBtnClose.onClick, () =>
        {
            AudioManager.PlayButtonSound();
            OnClose();
        });
        mStringBuilder = new StringBuilder();
        mReward = new ResourceValue();
        // The prefab field is static, so it is loaded once and reused by every later popup
        // instance.
        if (null == mItemPrefab)
            mItemPrefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject itemObj = GameObject.Instantiate(mItemPrefab) as GameObject;
        itemObj.transform.parent = transform;
        itemObj.transform.localPosition = ItemPos;
        itemObj.transform.localScale = Vector3.one;
        mItem = itemObj.GetComponent<UIGoodsItemRenderer>();
        UIButton btnGet = UnityHelper.GetButton(transform, "btnGet");
        EventDelegate.Add(btnGet.onClick, () =>
        {
            AudioManager.PlayButtonSound();
            // For non-coin offers gold acts as a battle-power requirement; a user below it gets a
            // toast and no request is sent, matching the red colour RefreshView uses.
            if (!data.shopList.isCoinBuy && GlobalModel.GetUser().battle_num < data.shopList.gold)
            {
                LabelAlert.Show(NoPowerTips);
                return;
            }
            // Kept so OnGetOrBuySuccess, which runs later on "Complete", can choose between the
            // get/buy toast and the give-up toast.
            isGetOrBuy = true;
            mNightFairModel.DoGetOrCancel(isGetOrBuy);
        });
        UIButton btnCancel = UnityHelper.GetButton(transform, "btnCancel");
        EventDelegate.Add(btnCancel.onClick, () =>
        {
            AudioManager.PlayButtonSound();
            isGetOrBuy = false;
            mNightFairModel.DoGetOrCancel(isGetOrBuy);
        });

        // Observers are attached before DoOpen is sent, so the response's "Select" notification
        // finds RefreshView subscribed.
        mNightFairModel = ModelManager.GetModel<NightFairModel>();
        mNightFairModel.AddObserver("Select", RefreshView);
        mNightFairModel.AddObserver("Complete", OnGetOrBuySuccess);
        mNightFairModel.DoOpen();
    }

    void RefreshView(object obj = null)
    {
        // A null argument keeps the previous data, so the view can be redrawn without a new
        // response; with no data ever received nothing is drawn.
        if (obj != null && obj is OpenGuaJiShopValue)
            data = obj as OpenGuaJiShopValue;
        if (data == null)
            return;
        // Time is set from fnum in the model; zero closes the popup with the limit toast instead
        // of drawing.
        if (mNightFairModel.Time == 0)
        {
            LabelAlert.Show(MaxTimeTips);
            OnClose();
            return;
        }
        // The shared builder is emptied rather than reallocated on each refresh.
        mStringBuilder.Remove(0, mStringBuilder.Length);
        if (data.shopList.isCoinBuy)
        {
            mlbFightNum.gameObject.SetActive(false);
            CoinBuy.SetActive(true);
            mLbOrigin.text = data.shopList.gold.ToString();
            // Example: gold 1000 with Discount 0.8 shows "800"; N0 drops decimals and adds group
            // separators, so 12345.6 shows "12,346".
            mLbDiscount.text = (data.shopList.gold * data.shopList.Discount).ToString("N0");
            // choosetype is treated as 1-based, so values 1 to 3 pick the three entries of text.
            mLbText.text = text[data.shopList.choosetype - 1];
            mLbBtnGetOrBuy.text = BuyTips;
        }
        else
        {
            CoinBuy.SetActive(false);
            long powerNum = GlobalModel.GetUser().battle_num;
            mStringBuilder.Append("我的戰力 : ");
            // Green when the user's power meets the requirement, red otherwise; each "[-]" closes
            // the colour tag opened before the number.
            mStringBuilder.Append(powerNum >= data.shopList.gold ? ColorConfig.GreenString : ColorConfig.RedString);
            mStringBuilder.Append(powerNum);
            mStringBuilder.Append("[-]\n\n洞府戰力 : ");
            mStringBuilder.Append(ColorConfig.GreenString);
            mStringBuilder.Append(data.shopList.gold);
            mStringBuilder.Append("[-]");
            mLbText.text = text[data.shopList.choosetype - 1];
            mLbBtnGetOrBuy.text = GetTips;
            // Any literal backslash-t sequences in the built text are turned into real tab
            // characters.
            mlbFightNum.text = mStringBuilder.ToString().Replace(@"\t", "\t");
            mlbFightNum.gameObject.SetActive(true);
        }
        mLbTime.text = "倒計時：" + TimeHelper.GetString(data.ctime);
        // This countdown belongs to the popup and runs beside the model's own Counter; StartTime
        // removes any earlier handler before adding one.
        StartTime();
        mReward.bid = data.shopList.bid;
        mReward.id = data.shopList.id;
        mReward.num = (int)data.shopList.num;
        mItem.Data = mReward.ToValueByBID();
    }

    void OnGetOrBuySuccess(object obj)
    {
        if (isGetOrBuy)
            LabelAlert.Show((data.shopList.isCoinBuy ? BuyTips : GetTips) + SuccessTips);
        else
            LabelAlert.Show(ForgiveSuccessTips);
    }
    /// <summary>
    /// Observers are removed here, and data is cleared so any later RefreshView(null) returns
    /// early.
    /// </summary>
    void OnClose()
    {
        PopupManager.RemovePopup(gameObject);
        StopTime();
        data = null;
        if (mNightFairModel != null)
        {
            mNightFairModel.RemoveObserver("Select", RefreshView);
            mNightFairModel.RemoveObserver("Complete", OnGetOrBuySuccess);
        }
    }

    private void StartTime()
    {
        StopTime();
        UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
    }

    void StopTime()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
    }

    void TimeHandler()
    {
        // Post-decrement: the label shows the current value, then ctime drops; ctime 1 shows 1 and
        // becomes 0, which sends a new open request.
        mLbTime.text = "倒計時：" + TimeHelper.GetString(data.ctime--);
        if (data.ctime <= 0)
            mNightFairModel.DoOpen();
    }

    private static GameObject mItemPrefab = null;
    public static void Show()
    {
        NightFairModel mNightFairModel = ModelManager.GetModel<NightFairModel>();
        // Time is checked before any asset work, so at the limit only the toast appears.
        if (mNightFairModel.Time == 0)
            LabelAlert.Show(MaxTimeTips);
        else
        {
            if (null == popupPrefab)
            {
                GameObject mobj = AssetManager.LoadAtPopup("NightFairPopup");
                // The popup prefab is also cached statically; a failed load returns without
                // showing anything and leaves the cache empty for a retry.
                if (mobj == null)
                    return;
                popupPrefab = mobj;
            }

            GameObject instance = GameObject.Instantiate(popupPrefab) as GameObject;
            PopupManager.AddPopup(instance, true);
        }

    }
    private static GameObject popupPrefab;

    UIGoodsItemRenderer mItem;
    StringBuilder mStringBuilder;
    ResourceValue mReward;
    OpenGuaJiShopValue data;
    bool isGetOrBuy;
    NightFairModel mNightFairModel;
}
