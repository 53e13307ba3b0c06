/*
 * A single popup offers one discounted item after a challenge or a cleared dungeon, counts down
 * the time left to claim it, and closes on buy, cancel or timeout. Show creates the popup and its
 * type, then Start builds the view and asks the model for the offer. The model's
 * "GetLimitShopSucceed" notification fills the labels from an XmlBoughtLimit record and starts a
 * one-second countdown. Close writes the remaining count back into Data.coldtime, passes Data to
 * CloseHandler, stops the timer and removes the popup. openType 1 and 2 decide which module's
 * isShowingLimitShopGoods flag is cleared once the offer is gone or bought.
 */
using UnityEngine;
using System;
public class LimitShopPopup : UIAutoCommitBehaviour
{
    private GameObject mGoods;
    private GameObject mBackground;
    private GameObject mDescription;
    private GameObject mButton;
    private UILabel mDesc;
    private UILabel mTime;
    private UILabel mOldPrice;
    private UILabel mNewPrice;
    private UILabel mGoodsName;
    private UILabel mName;
    private UIButton mConfirm;
    private UIButton mCancel;
    private UIGoodsItemRenderer mUIGoodsItemRenderer;
    private UIAddSpriteAtLabel mAddSprite1;
    private UIAddSpriteAtLabel mAddSprite2;
    /// <summary>
    /// The model's current offer, copied in OnGetLimitShopSucceed and set to null again by Close.
    /// </summary>
    private LimitShopValue Data;
    protected EventHandler CloseHandler;
    /// <summary>
    /// Working copy of Data.coldtime that UpdateCoolTime lowers by one on each tick. Close writes
    /// it back into Data, so the caller's CloseHandler sees the count that was left.
    /// </summary>
    private int mCoolTime;
    private ResourceValue resValue;
    private ILimitShopModel mModel;
    /// <summary>
    /// 1 and 2 choose the description text and the module flag to clear. Show assigns it right
    /// after Instantiate, before Unity runs Start, so the request in InitEvent is sent with the
    /// right type.
    /// </summary>
    private int openType = 0;
    /// <summary>
    /// When true, a valid offer is fetched but never shown, and the popup closes at once and hands
    /// Data to CloseHandler.
    /// </summary>
    private bool mIsShowIcon = false;
    private GameObject mBlack;

    /// <summary>
    /// Single live popup. Close sets it back to null so that the next Show builds a fresh one.
    /// </summary>
    private static LimitShopPopup mInstance = null;

    protected override void Start()
    {
        // InitView must run first because InitEvent registers click handlers on the buttons that
        // InitView looks up.
        this.InitView();
        this.InitEvent();
        base.Start();
    }

    private void InitView()
    {
        // The "Sprite" child is optional. Every later use checks it for null, and it stays hidden
        // until ShowUI(true).
        mBlack = UnityHelper.GetObject(transform, "Sprite");
        if (mBlack != null)
        {
            mBlack.SetActive(false);
        }
        mGoods = UnityHelper.GetObject(transform, "Goods");
        mBackground = UnityHelper.GetObject(transform, "Background");
        mDescription = UnityHelper.GetObject(transform, "Description");
        mButton = UnityHelper.GetObject(transform, "Button");

        mDesc = UnityHelper.GetLabel(transform, "Description/Desc");
        mTime = UnityHelper.GetLabel(transform, "Description/Time");
        mOldPrice = UnityHelper.GetLabel(mGoods, "OldPrice");
        mNewPrice = UnityHelper.GetLabel(mGoods, "NewPrice");
        mGoodsName = UnityHelper.GetLabel(mGoods, "Name");
        mConfirm = UnityHelper.GetButton(transform, "Button/Confirm");
        mCancel = UnityHelper.GetButton(transform, "Button/Cancel");

        // These label components draw the sprite tags embedded in the price text. They need
        // Refresh after each text change.
        mAddSprite1 = mOldPrice.GetComponent<UIAddSpriteAtLabel>();
        mAddSprite2 = mNewPrice.GetComponent<UIAddSpriteAtLabel>();

        // Builds a goods item renderer under the Goods node at 1.2 scale, shifted left of the
        // price labels. Its own Name label is hidden, and that label's text and color are later
        // copied onto mGoodsName.
        GameObject prefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = mGoods.transform;
        go.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        go.transform.localPosition = new Vector3(-120, 0, 0);
        mName = UnityHelper.GetLabel(go, "Name");
        mName.gameObject.SetActive(false);
        mUIGoodsItemRenderer = go.GetComponent<UIGoodsItemRenderer>();
    }

    private void InitEvent()
    {
        resValue = new ResourceValue();
        mModel = ModelManager.GetModel("LimitShopModel") as ILimitShopModel;
        // Both observers are removed in OnDestroy, which needs mModel to still be set.
        mModel.AddObserver("GetLimitShopSucceed", OnGetLimitShopSucceed);
        mModel.AddObserver("BuyShopGoodsSucceed", OnBuyShopGoodsSucceed);

        EventDelegate.Add(mConfirm.onClick, OnConfirm);
        EventDelegate.Add(mCancel.onClick, OnCancel);

        // Sends the request. The popup stays blank until the model raises "GetLimitShopSucceed".
        mModel.DoGetLimitShop(openType);
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetLimitShopSucceed", OnGetLimitShopSucceed);
            mModel.RemoveObserver("BuyShopGoodsSucceed", OnBuyShopGoodsSucceed);
        }
    }

    private void OnGetLimitShopSucceed(object data)
    {
        Data = mModel.Data;
        if (Data != null)
        {
            mCoolTime = Data.coldtime;
            // buyid 0 or coldtime 0 means there is no offer to claim. In that case the popup
            // closes without showing anything and clears the per-module showing flag. With
            // mIsShowIcon set, a valid offer also closes here, but the flag is left as it was.
            if (Data.buyid == 0 || Data.coldtime == 0 || mIsShowIcon)
            {
                if (Data.buyid == 0 || Data.coldtime == 0)
                {
                    if (openType == 1)
                    {
                        LockDemonTowerModel.isShowingLimitShopGoods = false;
                    }
                    else if (openType == 2)
                    {
                        DungeonModel.isShowingLimitShopGoods = false;
                    }
                }
                Close();
                return;
            }
            ShowUI(true);
            // Removing the handler before adding it keeps a repeated notification from stacking a
            // second registration of the same tick handler.
            if (mCoolTime > 0)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
                UpdateManager.GetInstance().AddTimerHandler(UpdateCoolTime, 1, -1);
            }
            if (openType == 1)
            {
                mDesc.text = "恭喜你完成挑戰，以下是為你特意準備的優惠";
            }
            else
            {
                mDesc.text = "恭喜你通關成功，以下是為你特意準備的優惠";

            }
            mTime.text = "[00FF00]領取剩餘時間:";
            // If the buy record is missing, the frame is shown with empty prices and an empty
            // item.
            XmlBoughtLimit storeData = XmlModel.Get<XmlBoughtLimit>(Data.buyid);
            if (storeData != null)
            {
                mOldPrice.text = "[4A190A]原價:{daoju_05}" + storeData.price;
                mNewPrice.text = "[4A190A]折扣價:{daoju_05}" + storeData.limit_price;
                mAddSprite1.Refresh();
                mAddSprite2.Refresh();
                if (mUIGoodsItemRenderer != null)
                {
                    string res = storeData.type;
                    // storeData.type is read as "bid,id,num". For example, "3,1001,5" gives bid 3,
                    // id 1001 and num 5. Fewer than three parts, or a part that is not a number,
                    // throws here.
                    string[] ress = res.Split(',');
                    resValue = new ResourceValue();
                    resValue.bid = int.Parse(ress[0]);
                    resValue.id = int.Parse(ress[1]);
                    resValue.num = int.Parse(ress[2]);
                    mUIGoodsItemRenderer.Data = resValue.ToValueByBID();
                    mUIGoodsItemRenderer.eventHandler = OnClickItem;
                    mGoodsName.color = mName.color;
                    mGoodsName.text = mName.text;
                }
            }
        }
    }

    private void OnBuyShopGoodsSucceed(object data)
    {
        // Sets the count to zero in both places so that Close writes 0 back into Data.coldtime and
        // CloseHandler sees the offer as used up.
        Data.coldtime = mCoolTime = 0;
        // Shows the reward using the item data that the renderer already holds from the offer.
        GoodsAlert.Show(mUIGoodsItemRenderer.Data);
        if (openType == 1)
        {
            LockDemonTowerModel.isShowingLimitShopGoods = false;
        }
        else if (openType == 2)
        {
            DungeonModel.isShowingLimitShopGoods = false;
        }
        Close();
    }

    /// <summary>
    /// If a popup already exists, type and isShowIcon are ignored. Only the close handler is
    /// replaced and a refresh is requested.
    /// </summary>
    public static void Show(int type, EventHandler closeHandler = null, bool isShowIcon = false)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtControls("LimitShopPopup");
            GameObject go = Instantiate(prefab) as GameObject;
            mInstance = go.GetComponent<LimitShopPopup>();
            mInstance.openType = type;
            mInstance.mIsShowIcon = isShowIcon;
            mInstance.Open();
        }
        mInstance.CloseHandler = closeHandler;
        mInstance.InvalidNow();
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true, true, null);
    }

    public void Close()
    {
        // Depends on Data still being set, so it assumes the offer has arrived. After a timeout,
        // mCoolTime is -1 and that value is stored.
        Data.coldtime = mCoolTime;

        if (CloseHandler != null)
        {
            // The handler runs before Data is cleared below, so it receives the live offer object.
            CloseHandler(Data);
        }

        ShowUI(false);
        CloseHandler = null;
        Data = null;

        // Clearing the static reference before removing the popup lets a Show call from inside
        // later code build a new instance.
        mInstance = null;

        // The countdown itself removes the handler once mCoolTime falls below 0. This covers
        // closes that happen while it is still at 0 or above.
        if (mCoolTime >= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
        }

        PopupManager.RemovePopup(gameObject, true);
    }

    private void OnConfirm()
    {
        mModel.DoBuyShopGoods(openType);
    }

    private void OnCancel()
    {
        Close();
    }

    /// <summary>
    /// Shows the current count and then lowers it. Starting from 3, the label reads 3, 2, 1 and 0
    /// on successive ticks, and on the tick that reaches -1 the timer stops and the popup closes.
    /// </summary>
    private void UpdateCoolTime()
    {
        mTime.text = "[00FF00]領取剩餘時間:" + TimeHelper.GetString(mCoolTime);
        mCoolTime--;

        if (mCoolTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
            Close();
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    /// <summary>
    /// Only the true case changes anything. It reveals the blocks for a fetched offer, and mBlack
    /// is checked because it is optional.
    /// </summary>
    private void ShowUI(bool state)
    {
        if (state)
        {
            if (mBlack != null)
            {
                mBlack.SetActive(true);
            }
            mBackground.SetActive(true);
            mGoods.SetActive(true);
            mButton.SetActive(true);
            mDescription.SetActive(true);
        }
    }
}
