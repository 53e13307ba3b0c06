/*
 * Singleton VIP privilege popup. Show creates the canvas once, registers it with PopupManager, and
 * sets Data on each call; CommitData then reads that data. CommitData draws the VIP level as one
 * or two digit sprites, fills the progress bar from the gold still needed, rebuilds the title row
 * from XmlVipDesc, and lists xml vip indexes whose vip_level is above 3 as
 * VipPrivilegeItemRenderer rows. The close button removes the popup from PopupManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipPrivilegeController : UIScriptBehaviour
{
    //VIP图片
    private UISprite mVipNum1;
    private UISprite mVipNum2;
    //提升度条数据
    private UISlider mProBar;
    private UILabel mBarNum;
    //顶部名字排列
    private UIGrid mGridTittle;
    private List<GameObject> mGameTittle;
    //UIListContent
    private UIListContent mListContent;
    private ListCollection mListCollection;
    /// <summary>
    /// Shared across calls to Show, so the canvas is instantiated only once.
    /// </summary>
    private static VipPrivilegeController mInstance = null;
    //关闭
    UIButton mBtnClose;

    protected override void Start()
    {
        //VIP图片
        mVipNum1 = UnityHelper.GetSprite(transform, "Background/ProgressBar/Vip/VipNum1");
        mVipNum2 = UnityHelper.GetSprite(transform, "Background/ProgressBar/Vip/VipNum2");
        //提升度条数据
        mProBar = UnityHelper.Get<UISlider>(transform, "Background/ProgressBar");
        mBarNum = UnityHelper.GetLabel(transform, "Background/ProgressBar/NumLabel");
        //顶部名字排列
        mGridTittle = UnityHelper.Get<UIGrid>(transform, "Background/TittlePnl/Grid");
        mGameTittle = new List<GameObject>();
        //UIListContent
        mListContent = UnityHelper.Get<UIListContent>(transform, "Background/ScrollView/UIListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("VipPrivilegeItemRenderer", "VipPrivilege");
        mListContent.itemSize = 60;
        mListContent.childrenCount = 8;
        mListCollection = new ListCollection();
        //关闭
        mBtnClose = UnityHelper.GetButton(transform, "Background/Canvas/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, new EventDelegate.Callback(OnClickClose));
        base.Start();
    }

    private void OnClickClose()
    {
        Close();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            //当前VIP数据
            VipInfoValue value = (VipInfoValue)mData;
            //VIP图片
            if (value.vip_lv < 10)
            {
                // Single-digit levels use one sprite and blank the second, e.g. level 7 shows
                // b_vip_7.
                mVipNum1.spriteName = "b_vip_" + value.vip_lv;
                mVipNum2.spriteName = "";
            }
            else
            {
                // Two-digit levels split into tens and units, e.g. level 12 gives b_vip_1 and
                // b_vip_2.
                mVipNum1.spriteName = "b_vip_" + value.vip_lv / 10;
                mVipNum2.spriteName = "b_vip_" + value.vip_lv % 10;
            }
            //缺少元宝数以及进度条数据
            List<XmlVip> vip = XmlModel.GetAll<XmlVip>();
            // The last table row counts as the cap, e.g. with 16 rows a level of 15 or more shows
            // "max" and a full bar.
            if (value.vip_lv >= vip.Count - 1)
            {
                mBarNum.text = "max";
                mProBar.value = 1;
            }
            else if (value.vip_lv >= 11 && value.vip_lv < vip.Count - 1)
            {
                // Progress is need_gold_max minus need_gold, e.g. 1000 and 250 show 750/1000 and a
                // bar at 0.75; a need_gold_max of 0 makes the float division produce a non-finite
                // bar value.
                mBarNum.text = (value.need_gold_max - value.need_gold) + "/" + value.need_gold_max;
                mProBar.value = (float)(value.need_gold_max - value.need_gold) / (float)value.need_gold_max;
            }
            else
            {
                mBarNum.text = (value.need_gold_max - value.need_gold) + "/" + value.need_gold_max;
                mProBar.value = (float)(value.need_gold_max - value.need_gold) / (float)value.need_gold_max;
            }

            //顶部特权名
            for (int i = 0; i < mGameTittle.Count; i++)
            {
                // Title objects created by an earlier CommitData are destroyed before new ones are
                // added.
                GameObject.Destroy(mGameTittle[i]);
            }
            List<XmlVipDesc> xml = XmlModel.GetAll<XmlVipDesc>();
            GameObject pefab = AssetManager.LoadAtModule("VipPrivilegeTittleItemRenderer", "VipPrivilege");
            for (int j = 0; j < xml.Count; j++)
            {
                // first column is Bg
                if (xml[j].id <= 0)
                {
                    // Entries with id 0 or below are skipped here and also in
                    // VipPrivilegeItemRenderer, which keeps the titles and the row cells aligned
                    // column for column.
                    continue;
                }
                GameObject VipPrivilegeTittleItemRenderer = GameObject.Instantiate(pefab) as GameObject;
                // After parenting under the grid, the local scale is reset to one so the copy
                // appears at prefab size.
                VipPrivilegeTittleItemRenderer.transform.parent = mGridTittle.transform;
                VipPrivilegeTittleItemRenderer.transform.localScale = Vector3.one;
                VipPrivilegeTittleItemRenderer mVipTitt = VipPrivilegeTittleItemRenderer.GetComponent<VipPrivilegeTittleItemRenderer>();
                mVipTitt.Data = xml[j].desc;
                mGameTittle.Add(VipPrivilegeTittleItemRenderer);
            }
            // Makes the grid lay out the newly added titles.
            mGridTittle.repositionNow = true;

            //内容
            mListCollection = new ListCollection();
            for (int i = 0; i < vip.Count; i++)
            {
                if (vip[i].vip_level > 3)
                {
                    // The row data is the table index i, not vip_level; VipPrivilegeItemRenderer
                    // treats it as the level and reads desc_num at that level minus 4.
                    mListCollection.Add(i);
                }
            }
            mListContent.DataProvider = mListCollection;
        }
    }

    /// <summary>
    /// Instantiates the canvas and adds UIFullWidthAdjustor only on the first call; later calls
    /// just replace Data on the existing instance.
    /// </summary>
    public static VipPrivilegeController Show(object data)
    {
        if (mInstance == null)
        {
            GameObject loadAsset = AssetManager.LoadAtModule("VipPrivilEgeCanvas", "VipPrivilEge");
            GameObject copy = GameObject.Instantiate(loadAsset) as GameObject;
            copy.AddComponent<UIFullWidthAdjustor>();
            mInstance = copy.GetComponent<VipPrivilegeController>();
            mInstance.Open();
        }
        mInstance.Data = data;
        return mInstance;
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true);
    }
    public void Close()
    {
        PopupManager.RemovePopup(gameObject);
    }
}
