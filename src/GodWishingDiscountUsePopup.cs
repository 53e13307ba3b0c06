/*
 * Singleton popup for one discount card type. CommitData picks the card item for mType, shows how
 * many the player owns and its description, and reads the purchase price from the model's list.
 * OnClickUse reports "OnClickUseDiscount" with the type to the handler given to Show, then closes.
 * It does this at once when a card is owned, and only after an Alert confirmation when none is.
 */
using UnityEngine;

public class GodWishingDiscountUsePopup : UIAutoCommitBehaviour
{
    private UIGoodsItemRenderer mGood;
    private UIButton mBtnUse;
    private UILabel mLblItemDesc;
    private UILabel mLblItemNum;
    private UILabel mLblUse;
    /// <summary>
    /// Type set by Show. It selects the card item and indexes the price as dig[mType - 1], so it
    /// must be at least 1 and within the length of dig.
    /// </summary>
    private int mType;
    private int mNum;
    private int mPrice;
    private string mTips;
    private TypeEventHandler mHandler;
    private static GodWishingDiscountUsePopup mInstance = null;

    protected override void Start()
    {
        mGood = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mLblItemDesc = UnityHelper.GetLabel(transform, "Desc");
        mLblItemNum = UnityHelper.GetLabel(transform, "Num");
        mBtnUse = UnityHelper.GetButton(transform, "Use");
        mLblUse = UnityHelper.GetLabel(mBtnUse, "Label");
        EventDelegate.Add(mBtnUse.onClick, OnClickUse);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Bg/Close").onClick, OnClickClose);
        base.Start();
    }

    protected override void CommitData()
    {
        int itemid = 0;
        mNum = 0;
        // Type 1 maps to item 12142; any other value maps to item 12143.
        if (mType == 1)
        {
            itemid = 12142;
        }
        else
        {
            itemid = 12143;
        }
        XmlItemDirect xmlItemdirect = XmlModel.Get<XmlItemDirect>(itemid);
        DirectValue directValue = ModelManager.GetModel<GlobalModel>().GetDirectByID(itemid);
        // A missing GlobalModel entry counts as 0 owned. That switches the button to the
        // buy-and-use text and makes OnClickUse ask for confirmation.
        mNum = directValue == null ? 0 : directValue.num;
        mLblItemNum.text = "擁有: " + mNum + "個";

        ResourceValue itemValue = new ResourceValue();
        itemValue.ctype = "item_consume";
        itemValue.id = itemid;
        mGood.Data = itemValue.ToValue();

        mLblUse.text = (mNum == 0 ? "購買並使用" : "使 用");

        // For example, type 2 reads dig[1]. The model's list must already be loaded when this
        // runs.
        mPrice = ModelManager.GetModel<GodWishingModel>().OpenGodWisherListValue.dig[mType - 1];

        // The {0} placeholder is left for string.Format in OnClickUse, which fills in mPrice.
        mTips = "是否花費[FFFF00]{0}元寶[-]購買一個[FFFF00]" + xmlItemdirect.name + "[-]並使用?";

        mLblItemDesc.text = xmlItemdirect.info;
        base.CommitData();
    }

    private void OnClickClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }

    private void OnClickUse()
    {
        if (mNum == 0)
        {
            Alert.Show(string.Format(mTips, mPrice), "提示", 3, null, (p) =>
                {
                    // Only Alert result 1 sends the purchase and closes the popup; any other
                    // answer leaves it open.
                    if (p == 1 && mHandler != null)
                    {
                        mHandler("OnClickUseDiscount", mType);
                        OnClickClose();
                    }
                });
        }
        else
        {
            if (mHandler != null)
            {
                mHandler("OnClickUseDiscount", mType);
            }
            // With a card owned, the popup closes even when no handler was given.
            OnClickClose();
        }
    }

    public static void Show(int type, TypeEventHandler handler)
    {
        if (mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtModule("GodWishingDiscountUsePopup", "GodWishing");
            GameObject go = Instantiate(asset) as GameObject;
            PopupManager.AddPopup(go, true, false, null);
            mInstance = go.GetComponent<GodWishingDiscountUsePopup>();
        }

        mInstance.mType = type;
        mInstance.mHandler = handler;
        mInstance.InvalidNow();
    }
}
