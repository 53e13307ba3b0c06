/*
 * Main wishing view. From the OpenGodWisherValue set through Data, it shows four reward slots for
 * the current wish level, the price after any discount, item counts and a discount countdown. Find
 * sends a wish request; the reply plays a highlight run over the slots, then redraws and shows the
 * rewards. The discount button opens GodWishingDiscountPopup, whose events return through Handler
 * and end in a discount purchase; that reply starts a fresh countdown locally. A one-second
 * UpdateManager timer counts the discount down and clears it at zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class GodWishingMainController : UIAutoCommitBehaviour
{
    /// <summary>
    /// Held as object; every reader casts it to OpenGodWisherValue.
    /// </summary>
    private object mData;
    private UIButton mBtnFind;
    private UILabel mLblPrice;
    private UILabel mLblFreeItem;
    private UILabel mLblExtraDesc;
    private UIPanel mProgressBar;
    private UIToggle mCheck;
    private UISprite mSprQuality;
    private GameObject mGoOverlay;
    private UIGodWishingRewardItemRenderer[] mItems;
    private UIButton mBtnDiscount;
    private UILabel mLblDiscountTimer;
    private UILabel mLblGainScore;

    private List<XmlGodWish> mXmls;
    private GodWishingModel mModel;
    /// <summary>
    /// Set after Start's setup. The Data setter commits only once this is true, and Start itself
    /// commits any data that arrived earlier.
    /// </summary>
    private bool mIsInit;
    /// <summary>
    /// Seconds of discount left; UpdateTimer lowers it by one per tick.
    /// </summary>
    private int mTime;
    /// <summary>
    /// Step counter of the highlight run; the lit slot is mEffectIndex % 4.
    /// </summary>
    private int mEffectIndex;

    // Use this for initialization
    protected override void Start()
    {
        mBtnFind = UnityHelper.GetButton(transform, "Center/Find");
        mBtnDiscount = UnityHelper.GetButton(transform, "Center/Discount");
        mLblPrice = UnityHelper.GetLabel(transform, "Center/Find/Price");
        mLblFreeItem = UnityHelper.GetLabel(transform, "Bottom/FreeItem");
        mLblExtraDesc = UnityHelper.GetLabel(transform, "Bottom/ExtraItem/Desc");
        mSprQuality = UnityHelper.GetSprite(transform, "Bottom/ProgressBar/Panel/Sprite");
        mGoOverlay = UnityHelper.GetObject(transform, "Overlay");
        mProgressBar = UnityHelper.Get<UIPanel>(transform, "Bottom/ProgressBar/Panel");
        mCheck = UnityHelper.Get<UIToggle>(transform, "Bottom/ExtraItem/Check");
        mLblDiscountTimer = UnityHelper.GetLabel(mBtnDiscount, "Timer");
        mLblGainScore = UnityHelper.GetLabel(transform, "Center/Find/Score");
        EventDelegate.Add(mBtnFind.onClick, OnClickFind);
        EventDelegate.Add(mBtnDiscount.onClick, OnClickDiscount);

        mXmls = XmlModel.GetAll<XmlGodWish>();

        mItems = UnityHelper.GetObject(transform, "Center/Reward").GetComponentsInChildren<UIGodWishingRewardItemRenderer>();

        // 数据
        mModel = ModelManager.GetModel<GodWishingModel>();
        mModel.AddObserver(GodWishingEventType.PROC_WISH_SUCCEED, OnProcWishSucceed);
        mModel.AddObserver(GodWishingEventType.BUY_DISCOUNT_WISH_SUCCEED, OnBuyDiscountWishSucceed);

        mIsInit = true;
        if (mData != null) CommitData();

        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(GodWishingEventType.PROC_WISH_SUCCEED, OnProcWishSucceed);
            mModel.RemoveObserver(GodWishingEventType.BUY_DISCOUNT_WISH_SUCCEED, OnBuyDiscountWishSucceed);
        }
        // Stops the countdown so that the timer no longer calls into this view.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
    }

    private void OnProcWishSucceed(object data)
    {
        ProcGodWisherListValue value = data as ProcGodWisherListValue;
        // Takes the list the model has just replaced, not the reply itself; the reply is kept only
        // for its rewardinfo.
        mData = mModel.OpenGodWisherListValue;

        // The overlay stays on until the run ends. Then CommitData rebuilds the slots with none
        // selected before the reward popup opens.
        ShowEffect1(delegate()
            {
                mGoOverlay.gameObject.SetActive(false);
                CommitData();
                RewardPopup.Show(value.rewardinfo, null, "恭喜你獲得以下獎勵", 95, 0, "確 定");
            });
    }

    public void ShowEffect1(EventDelegate.Callback onFinish)
    {
        mGoOverlay.gameObject.SetActive(true);
        // Slot 0 is lit first. After changing isSelected, Data is assigned back to the same
        // renderer, as in every later step.
        mEffectIndex = 0;
        (mItems[mEffectIndex % 4].Data as GodeWishingRewardItemValue).isSelected = true;
        mItems[mEffectIndex % 4].Data = mItems[mEffectIndex % 4].Data as GodeWishingRewardItemValue;
        // The first slot stays lit for 0.2 s, and every later step lasts 0.1 s.
        UIDelayCall.Begin(gameObject, 0.2f, delegate() { ShowEffect2(onFinish); });
    }

    private void ShowEffect2(EventDelegate.Callback onFinish)
    {
        (mItems[mEffectIndex % 4].Data as GodeWishingRewardItemValue).isSelected = false;
        mItems[mEffectIndex % 4].Data = mItems[mEffectIndex % 4].Data as GodeWishingRewardItemValue;
        mEffectIndex++;
        (mItems[mEffectIndex % 4].Data as GodeWishingRewardItemValue).isSelected = true;
        mItems[mEffectIndex % 4].Data = mItems[mEffectIndex % 4].Data as GodeWishingRewardItemValue;
        UIDelayCall.Begin(gameObject, 0.1f, delegate()
        {
            // Each step unlights the current slot and lights the next. mEffectIndex runs from 1 to
            // 12, which is three rounds over four slots ending back on slot 0, about 1.4 s in
            // total. This needs at least four slots whose Data is a GodeWishingRewardItemValue.
            if (mEffectIndex < 12)
            {
                ShowEffect2(onFinish);
            }
            else
            {
                onFinish();
            }
        });
    }

    private void OnBuyDiscountWishSucceed(object data)
    {
        ASObject request = data as ASObject;
        // The type is read from the sent request, because the model forwards the request, not the
        // response, with this event.
        int type = (int)request["type"];
        (mData as OpenGodWisherValue).list1.dtime = 600;
        (mData as OpenGodWisherValue).list1.dtype = type;
        LabelAlert.Show("使用折扣牌成功");
        GodWishingDiscountPopup.Hide();

        mTime = (mData as OpenGodWisherValue).list1.dtime;
        mLblDiscountTimer.gameObject.SetActive(mTime > 0);
        // The handler is removed before it is added, so buying a discount while another runs
        // leaves only one timer ticking.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        if (mTime > 0)
        {
            mLblDiscountTimer.text = ((mData as OpenGodWisherValue).list1.dtype == 1 ? "許願八折" : "許願九折") + TimeHelper.GetString(mTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1);
        }

        // The price is 500 scaled by the discount type: dtype 1 gives 400, dtype 2 gives 450, and
        // any other value gives 500.
        mLblPrice.text = (500f * ((mData as OpenGodWisherValue).list1.dtype == 1 ? 0.8f : ((mData as OpenGodWisherValue).list1.dtype == 2 ? 0.9f : 1f))).ToString();
    }

    private void OnClickFind()
    {
        // The check box decides whether the wish uses the ticket, sent as 1 or 0.
        mModel.DoProcWish(mCheck.value ? 1 : 0);
    }

    private void OnClickDiscount()
    {
        GodWishingDiscountPopup.Show((mData as OpenGodWisherValue).list1, Handler);
    }

    /// <summary>
    /// Event sink shared by both discount popups. "OnClickDiscountItem" opens the use popup for the
    /// chosen type, and "OnClickUseDiscount" sends the purchase with that type.
    /// </summary>
    private void Handler(string name, object data)
    {
        if (name == "OnClickUseDiscount")
        {
            mModel.DoBuyDiscountWish((int)data);
        }
        else if (name == "OnClickDiscountItem")
        {
            GodWishingDiscountUsePopup.Show((int)data, Handler);
        }
    }

    /// <summary>
    /// 数据
    /// </summary>
    protected override void CommitData()
    {
        OpenGodWisherValue data = mData as OpenGodWisherValue;
        XmlGodWish xml = XmlModel.Get<XmlGodWish>(data.list1.id);
        for (int i = 0, max = mItems.Length; i < max; ++i)
        {
            GodeWishingRewardItemValue value = new GodeWishingRewardItemValue();
            value.isSelected = false;
            // Slot i gets reward i and icon i of the XmlGodWish row for the list's id, so that row
            // needs at least as many entries as there are slots. Quality counts up from 2.
            value.reward = xml.reward_[i];
            value.head = xml.icon_[i];
            value.quality = i + 2;
            mItems[i].Data = value;
        }

        int itemid = 12140;
        XmlItemDirect xmlItemdirect = XmlModel.Get<XmlItemDirect>(itemid);
        DirectValue directValue = ModelManager.GetModel<GlobalModel>().GetDirectByID(itemid);
        mLblExtraDesc.text = "使用" + xmlItemdirect.name + " 擁有: " + (directValue == null ? 0 : directValue.num) + "\n勾選後許願變為橙色品質";

        int itemfreeid = 12141;
        XmlItemDirect xmlItemFreedirect = XmlModel.Get<XmlItemDirect>(itemfreeid);
        DirectValue directValueFree = ModelManager.GetModel<GlobalModel>().GetDirectByID(itemfreeid);
        mLblFreeItem.text = "擁有 " + xmlItemFreedirect.name + " {" + xmlItemFreedirect.head_icon + "} " + (directValueFree == null ? 0 : directValueFree.num);
        mLblFreeItem.GetComponent<UIAddSpriteAtLabel>().Refresh();

        int itemxysid = 12139;
        XmlItemDirect xmlItemxysdirect = XmlModel.Get<XmlItemDirect>(itemxysid);
        DirectValue directValuexys = ModelManager.GetModel<GlobalModel>().GetDirectByID(itemxysid);
        mLblGainScore.text = "獲得" + xmlItemxysdirect.name + " {" + xmlItemxysdirect.head_icon + "} 5";
        mLblGainScore.GetComponent<UIAddSpriteAtLabel>().Refresh();

        mLblPrice.text = (500f * (data.list1.dtype == 1 ? 0.8f : (data.list1.dtype == 2 ? 0.9f : 1f))).ToString();

        Vector4 vec = mProgressBar.baseClipRegion;
        // The clip width follows the wish id: 1 gives 122, 2 gives 224, 3 gives 328, and any other
        // id gives 434. Centring the clip at half its width keeps its left edge at 0.
        vec.z = (data.list1.id == 1 ? 122 : (data.list1.id == 2 ? 224 : (data.list1.id == 3 ? 328 : 434)));
        vec.x = vec.z / 2;
        mProgressBar.baseClipRegion = vec;
        // The quality marker moves 102 units per id; for example, id 2 places it at x = 213.7.
        mSprQuality.gameObject.transform.localPosition = new Vector3(102 * data.list1.id + 9.7f, 6);

        // Each commit restarts the countdown from the server's dtime, and the label stays hidden
        // while dtime is 0.
        mTime = data.list1.dtime;

        mLblDiscountTimer.gameObject.SetActive(mTime > 0);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        if (mTime > 0)
        {
            mLblDiscountTimer.text = (data.list1.dtype == 1 ? "許願八折" : "許願九折") + TimeHelper.GetString(mTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1);
        }
        base.CommitData();
    }

    private void UpdateTimer()
    {
        OpenGodWisherValue data = mData as OpenGodWisherValue;
        mTime--;
        mLblDiscountTimer.text = (data.list1.dtype == 1 ? "許願八折" : "許願九折") + TimeHelper.GetString(mTime);
        if (mTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
            // At zero the discount type is reset to 0 on the list. The price below then returns to
            // 500, and later commits show no discount.
            data.list1.dtype = 0;
        }
        mLblPrice.text = (500f * (data.list1.dtype == 1 ? 0.8f : (data.list1.dtype == 2 ? 0.9f : 1f))).ToString();
        mLblDiscountTimer.gameObject.SetActive(mTime > 0);
    }

    // getter or setter
    public object Data
    {
        get { return mData; }
        set
        {
            mData = value;
            // Data set before Start is only stored here; Start commits it later.
            if (mIsInit) CommitData();
        }
    }
}
