/*
 * Shows one discount offer, chosen by index, as a goods icon with its owned count, a title and a
 * countdown. The countdown runs only when the snapshot's dtype equals this index, ticking through
 * UpdateManager until it reaches zero. Icon clicks are checked against the active discount before
 * "OnClickDiscountItem" with the index goes to the owner.
 */
using UnityEngine;

public class UIGodWishingDiscountItemRenderer : UIItemRenderer
{
    #region 注册变量声明
    /// <summary>
    /// Set by the owner before commit; index 1 picks the first item id and title, and any other
    /// value picks the second.
    /// </summary>
    public int index = 0;
    UILabel mLblTime;
    UILabel mLblTitle;
    UIGoodsItemRenderer mItem;
    #endregion

    int mTime = 0;

    protected override void Start()
    {
        GameObject goItem = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject go = Instantiate(goItem) as GameObject;
        go.transform.parent = this.transform;
        go.transform.localPosition = new Vector3(0, 14);
        go.transform.localScale = Vector3.one;
        mItem = go.GetComponent<UIGoodsItemRenderer>();
        // Reads mData at click time. If a type 2 discount is still running, clicking offer 1 asks
        // for confirmation and forwards only if the alert closes with 1u. If a type 1 discount is
        // running, clicking offer 2 shows a notice and stops. Only ITEM_CLICK is forwarded.
        mItem.eventHandler = (name, data) =>
        {
            var val = mData as GodWisherListOneValue;

            if (index == 1 && val.dtype == 2 && val.dtime > 0) //當前在九折，點擊八折
            {
                Alert.Show("您已經在九折優惠中，是否放棄九折優惠轉換為八折優惠？", "提示", 3u
                    , null
                    , (close) =>
                    {
                        if (close == 1u)
                        {
                            if (name == UIGoodsItemRenderer.ITEM_CLICK && eventHandler != null)
                            {
                                eventHandler("OnClickDiscountItem", index);
                            }
                        }
                    });
                return;
            }
            if(index == 2 && val.dtype == 1 && val.dtime > 0) //當前在八折，購買九折
            {
                LabelAlert.Show("當前已經在八折優惠中，無需購買");
                return;
            }
            if (name == UIGoodsItemRenderer.ITEM_CLICK && eventHandler != null)
            {
                eventHandler("OnClickDiscountItem", index);
            }
        };
        UILabel nameLbl = UnityHelper.GetLabel(mItem, "Name");
        // The goods icon's own name label is hidden; the title label names the offer.
        nameLbl.gameObject.SetActive(false);

        mLblTime = UnityHelper.GetLabel(this.transform, "Time");
        mLblTitle = UnityHelper.GetLabel(this.transform, "Title");

        base.Start();
    }

    private void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
    }

    /// <summary>
    /// Takes one off mTime per call, hides the label at zero and unregisters itself.
    /// </summary>
    void UpdateTimer()
    {
        mTime--;
        mLblTime.text = "剩餘時間:\n" + TimeHelper.GetString((int)mTime);
        mLblTime.gameObject.SetActive(mTime > 0);
        if (mTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        }
    }

    void OnClickBody(GameObject go)
    {
    }

    protected override void CommitData()
    {
        GodWisherListOneValue val = mData as GodWisherListOneValue;
        DirectValue directVal = ModelManager.GetModel<GlobalModel>().GetDirectByID(index == 1 ? 12142 : 12143);
        ResourceValue goodVal = new ResourceValue();
        goodVal.ctype = "item_consume";
        goodVal.id = index == 1 ? 12142 : 12143;
        // The owned count comes from GlobalModel and is 0 when it has no entry for the id.
        goodVal.num = directVal == null ? 0 : directVal.num;
        mItem.Data = goodVal.ToValue();
        mLblTitle.text = index == 1 ? "許願八折" : "許願九折";
        // Only the renderer whose index equals dtype counts down. For example, dtype 2 with dtime
        // 3600 gives offer 2 a timer of 3600 and offer 1 none.
        mTime = val.dtype == index ? val.dtime : 0;
        mLblTime.gameObject.SetActive(mTime > 0);
        mLblTime.text = "剩餘時間:\n" + TimeHelper.GetString((int)mTime);
        // Removed before re-adding so repeated commits never register UpdateTimer twice; OnDestroy
        // removes it as well.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        if (mTime > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1.0F, -1);
        }
        base.CommitData();
    }
}
