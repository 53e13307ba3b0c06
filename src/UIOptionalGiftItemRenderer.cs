/*
 * One optional gift row. An embedded goods icon shows the reward, and the row's own labels show
 * its name and count. A Get button is enabled from isCanGet. The icon and the button both report
 * to the list's eventHandler, which OptionalGiftController routes.
 */
using UnityEngine;

public class UIOptionalGiftItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItem;
    private UILabel mLblName;
    private UILabel mLblNum;
    private UIButton mBtnGet;

    protected override void Start()
    {
        GameObject shedule = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject shedule2 = GameObject.Instantiate(shedule) as GameObject;

        shedule2.transform.parent = transform;
        shedule2.transform.localScale = Vector3.one;
        shedule2.transform.localPosition = new Vector3(-213,-15);

        mItem = shedule2.GetComponent<UIGoodsItemRenderer>();
        // Copies the handler present when Start runs, so icon clicks go straight to the list
        // handler.
        mItem.eventHandler = eventHandler;
        UILabel lblName = UnityHelper.GetLabel(mItem, "Name");
        lblName.gameObject.SetActive(false);
        UILabel lblNum = UnityHelper.GetLabel(mItem, "Number");
        // The icon's own count is made transparent rather than hidden; the row's Number label
        // shows the count instead.
        lblNum.alpha = 0;

        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblNum = UnityHelper.GetLabel(transform, "Number");
        mBtnGet = UnityHelper.GetButton(transform, "Get");
        EventDelegate.Add(mBtnGet.onClick, OnClickGet);
        
        base.Start();
    }

    protected override void CommitData()
    {
        ExchangeListValue data = mData as ExchangeListValue;
        ResourceValue resValue = new ResourceValue();
        resValue.bid = data.bid;
        resValue.ctype = data.ctype;
        resValue.id = data.id;
        resValue.num = data.num;

        mItem.Data = resValue.ToValue();
        mLblNum.text = data.num.ToString();
        mLblName.text = "自選獎勵" + data.sid;
        // Disabled for every row once no claims are left.
        mBtnGet.isEnabled = data.isCanGet;

        base.CommitData();
    }

    private void OnClickGet()
    {
        if (eventHandler != null)
        {
            // Sends the row's data as "OnClickGetGift"; the controller turns it into a claim for
            // that sid.
            eventHandler("OnClickGetGift", mData);
        }
    }
}
