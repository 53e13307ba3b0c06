/*
 * Popup for one HellRecordItemVO gift. It shows the required star total, the gift item and two
 * prices from cost. Setting Data stores the VO and calls InvalidNow, and CommitData fills the
 * labels only when a VO is present. The get button passes DoBuyUnderHell and the VO to
 * eventHandler, and the close button destroys the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class HellBattleMysteryGiftPopup : UIAutoCommitBehaviour
{
    private GameObject normalReward;
    private UILabel normalDescLabel;
    private UIGoodsItemRenderer goodsItem;
    private UIButton normalGetButton;
    private UILabel mOPriceLabel;
    private UILabel mSPriceLabel;
    private UIButton closeButton;

    private HellRecordItemVO mData;

    public TypeEventHandler eventHandler;

    protected override void Start()
    {
        normalReward = UnityHelper.GetObject(transform, "Background/DescBackground/NormalReward");
        normalDescLabel = UnityHelper.GetLabel(transform, "Background/DescBackground/NormalReward/NormalDescLabel/Star/Label");
        goodsItem = UnityHelper.Get<UIGoodsItemRenderer>(transform, "Background/DescBackground/NormalReward/GoodsItem");
        normalGetButton = UnityHelper.GetButton(transform, "Background/DescBackground/NormalReward/NormalGetButton");
        mOPriceLabel = UnityHelper.GetLabel(transform, "Background/DescBackground/NormalReward/OPriceLabel/Sprite/Label");
        mSPriceLabel = UnityHelper.GetLabel(transform, "Background/DescBackground/NormalReward/SPriceLabel/Sprite/Label");
        closeButton = UnityHelper.GetButton(transform, "Background/Close");
        EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(OnClickClose));
        EventDelegate.Add(normalGetButton.onClick, new EventDelegate.Callback(OnClickGetReward));
        // Clicking the gift item opens its details through UIGoodsItemRenderer.ShowItem.
        goodsItem.eventHandler = OnClickItem;
        base.Start();
    }

    private void OnClickItem(string type, object data)
    {
        UIGoodsItemRenderer.ShowItem(data);
    }

    private void OnDestroy()
    {
        // The null check covers a popup destroyed before Start assigned closeButton.
        if (closeButton != null)
        {
            EventDelegate.Remove(closeButton.onClick, new EventDelegate.Callback(OnClickClose));
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            normalDescLabel.text = mData.tstar.ToString();
            // The item is shown in its ToValueByBID form. cost.r goes to the first price label and
            // cost.n to the second.
            goodsItem.Data = mData.gift.ToValueByBID();
            mOPriceLabel.text = mData.cost.r.ToString();
            mSPriceLabel.text = mData.cost.n.ToString();
        }
    }

    protected void OnClickGetReward()
    {
        if (eventHandler != null)
        {
            // Only the event type and VO are handed to the owner. The popup sends no request
            // itself, and without a handler the click does nothing.
            eventHandler("DoBuyUnderHell", mData);
        }
    }

    /// <summary>
    /// 点击关闭窗口
    /// </summary>
    public void OnClickClose()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    public HellRecordItemVO Data
    {
        set
        {
            mData = value;
            // Setting null leaves the labels as they were, because CommitData skips a null VO.
            InvalidNow();
        }
    }
}
