/*
 * Fills a popup with the items listed in seven-day config entry 7. It sets its go-to-sign button
 * from the day 2 entry of the last normal gift list held by ServiceGiftModel. Close and OK both
 * only hide the popup, the go-to-sign button opens the ServiceGift module, and item and icon
 * clicks show item details.
 */
using System.Collections.Generic;
using UnityEngine;

public class SevenDayAwardCanvas : UIScriptBehaviour 
{
    private UIButton mBtnClose;
    private UIButton mBtnOK;
    private GameObject mCanvas2Icon;
    private UIButton mBtnGoSign;
    private UITexture mHero;
    private UILabel mLblDesc;
    private UIGrid mGrid;

    protected override void Start()
    {
        mBtnClose = UnityHelper.GetButton(transform, "Popup/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mBtnOK = UnityHelper.GetButton(transform, "Popup/BtnOK");
        EventDelegate.Add(mBtnOK.onClick, OnClickClose);

        mBtnGoSign = UnityHelper.GetButton(transform, "Popup/Canvas2/GoSign");
        EventDelegate.Add(mBtnGoSign.onClick, OnClickGoSign);

        mHero = UnityHelper.Get<UITexture>(transform, "Popup/Hero");
        mHero.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_qiyu2"));

        mLblDesc = UnityHelper.GetLabel(transform, "Popup/Canvas/Label");
        mLblDesc.MakePixelPerfect();

        mCanvas2Icon = UnityHelper.GetObject(transform, "Popup/Canvas2/Item/Icon");
        UIEventListener.Get(mCanvas2Icon).onClick = OnClickIcon;

        mGrid = UnityHelper.Get<UIGrid>(transform, "Popup/Canvas/Panel/Grid");

        XmlSeven xml = XmlModel.Get<XmlSeven>(7);
        // id6 holds entries split by '|', each in the form 'bid,id,num'. For example, '6,100,2'
        // becomes bid 6, id 100 and num 2.
        string[] temp = xml.id6.Split('|');
        for (int i = 0; i < temp.Length; i++)
        {
            GameObject skeleton = AssetManager.LoadAtControls("GoodsItemRenderer");
            GameObject go = Instantiate(skeleton) as GameObject;
            go.transform.parent = mGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            UIGoodsItemRenderer ir = go.GetComponent<UIGoodsItemRenderer>();
            ResourceValue rv = new ResourceValue();
            rv.id = int.Parse(temp[i].Split(',')[1]);
            rv.bid = int.Parse(temp[i].Split(',')[0]);
            rv.num = int.Parse(temp[i].Split(',')[2]);
            ir.Data = rv.ToValueByBID();
            ir.eventHandler = OnClickItem;
        }

        mGrid.repositionNow = true;

        // Null until a normal info reply has arrived, in which case the button keeps its prefab
        // state.
        List<ServiceGiftVO> lst = ModelManager.GetModel<ServiceGiftModel>().ServiceGifts;

        if (lst != null)
        {
            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i].day == 2)
                {
                    // Flag 1 on day 2 disables the button and gives it the claimed label; any
                    // other flag keeps it enabled.
                    UnityHelper.GetLabel(mBtnGoSign, "Label").text = lst[i].flag == 1 ? "已領" : "前往";
                    mBtnGoSign.isEnabled = lst[i].flag == 1 ? false : true;
                    break;
                }
            }
        }

        base.Start();
    }

    private void OnClickItem(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK)//点击事件
        {
            if (data!=null)
            {
                UIGoodsItemRenderer.ShowItem(data);
            }
        }
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    private void OnClickGoSign()
    {
        ModuleManager.Show("ServiceGift");
    }

    private void OnClickIcon(GameObject go)
    {
        UIGoodsItemRenderer.ShowItem(new ResourceValue{bid = 6, id = 12157, num = 1}.ToValueByBID());
    }
}
