/*
 * Popup that shows one awaken equipment item with its price, name, description, attribute list and
 * count, and offers equip, buy or close. Show keeps one static instance: the prefab is loaded and
 * opened through PopupManager only on the first call, and each call replaces Data and the close
 * handler. The equip and buy buttons pass their AwakeEventType and the current item to the close
 * handler, then close the popup. CommitData picks which buttons are visible and enabled from the
 * item's isShow, equip and num fields.
 */
using System;
using UnityEngine;


public class AwakeEquipPopup : UIScriptBehaviour
{
    private static AwakeEquipPopup mInstance;

    private UIGrid mGrid;
    private UIButton mBtnClose;

    private UIButton mBtnReturn;
    private UIButton mBtnOK;
    private UIButton mBtnBuy;

    private UILabel mLblPrice;
    private UILabel mLblName;
    private UILabel mLblNum;
    private UILabel mLblDesc;
    private UILabel mLblEquipDesc;


    private UIGoodsItemRenderer mItemRenderer;

    /// <summary>
    /// Set through CloseHandler on every Show call. It may be null, as when the bag renderer opens
    /// the popup only to view an item, and the buttons then just close.
    /// </summary>
    private TypeEventHandler mCloseHandler = null;

    protected override void Start()
    {
        mGrid = UnityHelper.Get<UIGrid>(transform, "Background/Canvas/Grid");

        mBtnClose = UnityHelper.GetButton(transform, "Background/Canvas/pnlClose/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mBtnOK = UnityHelper.GetButton(mGrid, "BtnOK");
        EventDelegate.Add(mBtnOK.onClick, OnClickOK);
        UILabel lbl_BtnOK = UnityHelper.GetLabel(mBtnOK, "Label");
        lbl_BtnOK.text = "[ffff00]裝備";
        lbl_BtnOK.MakePixelPerfect();

        mBtnReturn = UnityHelper.GetButton(mGrid, "BtnClose");
        EventDelegate.Add(mBtnReturn.onClick, OnClickClose);
        UILabel lbl_BtnClose = UnityHelper.GetLabel(mBtnReturn, "Label");
        lbl_BtnClose.text = "[ffff00]關閉";
        lbl_BtnClose.MakePixelPerfect();

        mBtnBuy = UnityHelper.GetButton(mGrid, "BtnBuy");
        EventDelegate.Add(mBtnBuy.onClick, OnClickBuy);

        UILabel lbl_BtnBuy = UnityHelper.GetLabel(mBtnBuy, "Label");
        lbl_BtnBuy.text = "[ffff00]購買";
        lbl_BtnBuy.MakePixelPerfect();

        mLblPrice = UnityHelper.GetLabel(mBtnBuy, "gold/Label");


        mLblName = UnityHelper.GetLabel(transform, "Background/Canvas/Equip/LabelName");
        mLblName.text = string.Empty;
        mLblName.MakePixelPerfect();

        mLblNum = UnityHelper.GetLabel(transform, "Background/Canvas/Equip/LabelNum");
        mLblNum.text = string.Empty;
        mLblNum.MakePixelPerfect();

        mLblDesc = UnityHelper.GetLabel(transform, "Background/Canvas/Equip/LabelDesc");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        mLblEquipDesc = UnityHelper.GetLabel(transform, "Background/Canvas/Desc/LabelDesc");
        mLblEquipDesc.text = string.Empty;
        mLblEquipDesc.MakePixelPerfect();

        Transform t_ItemRenderer = UnityHelper.Get<Transform>(transform, "Background/Canvas/Equip");


        GameObject goods = AssetManager.LoadAtControls("GoodsItemRenderer");
        // A goods item renderer is built into the Equip area to draw the item icon, with its own
        // name label hidden because LabelName already shows the name.
        GameObject GO = UnityEngine.Object.Instantiate(goods) as GameObject;
        GO.transform.parent = t_ItemRenderer.transform;
        GO.transform.localScale = Vector3.one;
        GO.transform.localPosition = new Vector3(-215.0f, 0.0f);
        mItemRenderer = GO.GetComponent<UIGoodsItemRenderer>();
        UILabel mLblName_Goods = UnityHelper.GetLabel(mItemRenderer, "Name");
        mLblName_Goods.gameObject.SetActive(false);

        base.Start();
    }

    private void OnClickBuy()
    {
        if (mCloseHandler != null)
        {
            mCloseHandler(AwakeEventType.ON_CLICK_AWAKE_EQUIP_TO_BUY, mData);
        }

        Close();
    }

    private void OnClickOK()
    {
        if (mCloseHandler != null)
        {
            mCloseHandler(AwakeEventType.ON_CLICK_AWAKE_EQUIP_TO_AWAKE, mData);
        }

        Close();
    }

    private void OnClickClose()
    {
        Close();
    }

    protected override void CommitData()
    {

        if (mData != null)
        {
            AwakeBagValue bagData = (AwakeBagValue)mData;

            XmlHeroAwakenDirect value = XmlModel.Get<XmlHeroAwakenDirect>(bagData.item_id);


            // The price is tinted red when the user's gold is below buy_price and white otherwise.
            string strLblPrice = GlobalModel.GetUser().gold < value.buy_price ? "[ff0000]" : "[ffffff]";
            mLblPrice.text = strLblPrice + value.buy_price.ToString();
            mLblPrice.MakePixelPerfect();


            mLblName.text = value.name;
            mLblName.color = ColorConfig.GetColor(value.quality);
            mLblName.MakePixelPerfect();

            mLblDesc.text = value.info;
            mLblDesc.MakePixelPerfect();




            // The same "id,value|id,value" format as in AwakeDirectRenderer, but here every
            // attribute gets its own line.
            String[] atts = value.add_attribute.Split('|');
            String desc = string.Empty;
            for (int i = 0; i < atts.Length; i++)
            {
                String[] str = atts[i].Split(',');
                XmlNumericBaseCell n = XmlModel.Get<XmlNumericBaseCell>(int.Parse(str[0]));
                float f = float.Parse(str[1]);
                String v;
                if (n.num_type == 1)
                {
                    v = f.ToString();
                }
                else
                {
                    v = (f / 10.0f) + "%";
                }

                desc += n.display + " +" + v + "\n";
            }

            mLblEquipDesc.text = "[ffff00]" + desc;
            mLblEquipDesc.MakePixelPerfect();

            // A count of zero or below is tinted red after the green caption.
            string strLblNum = (bagData.num > 0 ? string.Empty : "[ff0000]");


            mLblNum.text = "[00ff00]數量：" + strLblNum + bagData.num;
            mLblNum.MakePixelPerfect();

            mItemRenderer.Data = bagData;

            // isShow 1 gives a view-only popup with only the return button.
            if (bagData.isShow == 1)
            {
                mLblNum.gameObject.SetActive(false);
                mBtnOK.gameObject.SetActive(false);
                mBtnBuy.gameObject.SetActive(false);
                mBtnReturn.gameObject.SetActive(true);
            }
            else
            {
                mLblNum.gameObject.SetActive(true);

                // When the item is not equipped, buy is enabled only with no stock and equip only
                // with stock, so exactly one of them can be pressed. When equip is nonzero, both
                // are hidden and only return shows.
                mBtnBuy.isEnabled = bagData.equip == 0 && bagData.num <= 0 ? true : false;
                mBtnOK.isEnabled = bagData.equip == 0 && bagData.num > 0 ? true : false;

                mBtnBuy.gameObject.SetActive(bagData.equip == 0);
                mBtnOK.gameObject.SetActive(bagData.equip == 0);
                mBtnReturn.gameObject.SetActive(!(bagData.equip == 0));
            }

            // repositionNow makes the grid lay out the buttons again after their visibility
            // changed.
            mGrid.repositionNow = true;
        }
    }


    /// <summary>
    /// Open runs only when a new instance is created, so later calls on an existing instance just
    /// swap in new data and a new handler.
    /// </summary>
    public static AwakeEquipPopup Show(object data, TypeEventHandler closeHandler = null)
    {
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("AwakeEquipPopup", "Awake");
            GameObject GO = UnityEngine.Object.Instantiate(go) as GameObject;
            GO.AddComponent<UIFullWidthAdjustor>();
            GO.AddComponent<AwakeEquipPopup>();
            mInstance = GO.GetComponent<AwakeEquipPopup>();
            mInstance.Open();
        }

        mInstance.Data = data;
        mInstance.CloseHandler = closeHandler;

        return mInstance;
    }

    public void Open()
    {
        PopupManager.AddPopup(this.gameObject);
    }

    public void Close()
    {
        PopupManager.RemovePopup(this.gameObject);
    }

    public TypeEventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }
}
