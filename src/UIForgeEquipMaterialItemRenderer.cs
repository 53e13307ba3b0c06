/*
 * Shows one forge cost entry: a goods icon plus an owned/required count coloured by whether the
 * player has enough. InitView places a goods item renderer inside this one, and InitEvent fetches
 * the global and forge models. CommitData then branches on the resource bid, reads the owned
 * amount from the global model or the user record, and writes it into the cost label. Free entries
 * show the Free marker instead of the count.
 */
using UnityEngine;

public class UIForgeEquipMaterialItemRenderer : UIItemRenderer
{
    #region 成员变量
    private UIGoodsItemRenderer mGoodsItemRenderer;
    private UILabel mNumber;
    private UILabel mCostNumber;

    private GlobalModel mGlobalModel;
    private ForgeEquipModel mForgeEquipModel;
    private GameObject mFree;
    #endregion

    #region 基础函数
    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        GameObject GoodsItemPrefab   = AssetManager.LoadAtModule("GoodsItemRenderer","Controls");
        GameObject GoodsItem = Instantiate(GoodsItemPrefab) as GameObject;
        GoodsItem.transform.parent        = transform;
        GoodsItem.transform.localScale    = Vector3.one;
        GoodsItem.transform.localPosition = Vector3.zero;
        mGoodsItemRenderer = GoodsItem.GetComponent<UIGoodsItemRenderer>();
        mNumber = UnityHelper.GetLabel(GoodsItem, "Number");
        mCostNumber = UnityHelper.GetLabel(transform, "Number");
        // The goods item's own number label is hidden and moved, leaving the count to this
        // renderer's label.
        mNumber.gameObject.SetActive(false);
        mNumber.transform.localPosition = new Vector3(36, 60, 0);
        mFree = UnityHelper.GetObject(transform,"Free");
    }

    private void InitEvent()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mForgeEquipModel = ModelManager.GetModel<ForgeEquipModel>();
    }

    /// <summary>
    /// Opens the item detail popup when the goods icon reports a tap with data.
    /// </summary>
    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem"  && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    protected override void CommitData()
    {
        base.CommitData();
        // This is a hard cast: data of another type throws, while null skips everything below.
        ForgeEquipMaterialValue value = (ForgeEquipMaterialValue)mData;
        string color = string.Empty;

        // The renderer check also skips commits that arrive before InitView has created the goods
        // item.
        if (value != null && mGoodsItemRenderer != null)
        {
            // The goods icon gets the value converted by its bid, and its tap events go to
            // OnClickItem.
            mGoodsItemRenderer.Data = value.resourceValue.ToValueByBID();
            mGoodsItemRenderer.eventHandler = OnClickItem;
            if (value.resourceValue.bid == 1)//装备
            {
                XmlItemArm xmlItemArm = XmlModel.Get<XmlItemArm>(value.resourceValue.id);
                // If the XML entry is missing, the method returns before the Free and cost-label
                // visibility is updated at the end.
                if (xmlItemArm == null)
                {
                    return;
                }
                // The count also takes the etid of the forge model's selected equipment.
                int selfNumber = mGlobalModel.GetEquipCountByID(xmlItemArm.id, mForgeEquipModel.SelectedEquip.etid);

                // Green means the required amount is at most what is owned. Needing 5 with 3 owned
                // gives "[FF0000]3/5"; with 5 owned it gives "[00FF00]5/5".
                color = value.resourceValue.num <= selfNumber ? "[00FF00]" : "[FF0000]";
                mCostNumber.text = color + selfNumber + "/" + value.resourceValue.num;
            }
            if (value.resourceValue.bid == 3)//宝物
            {
                XmlItemTreasure xmlItemTreasure = XmlModel.Get<XmlItemTreasure>(value.resourceValue.id);
                if (xmlItemTreasure == null)
                {
                    return;
                }
                int selfNumber = mGlobalModel.GetTresaureCountByID(xmlItemTreasure.id);
                
                color = value.resourceValue.num <= selfNumber ? "[00FF00]" : "[FF0000]";
                mCostNumber.text = color + selfNumber + "/" + value.resourceValue.num;
            }
            if (value.resourceValue.bid == 6) //仙石（钻石）
            {
                DirectValue directValue = mGlobalModel.GetDirectByID(value.resourceValue.id);
                // With no matching record, the player is shown as owning 0, in red whatever the
                // required amount.
                if (directValue == null)
                {
                    color = "[FF0000]";
                    mCostNumber.text = color + 0 + "/" + value.resourceValue.num;
                }
                else
                {
                    color = value.resourceValue.num <= directValue.num ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = color + directValue.num + "/" + value.resourceValue.num;
                }
            }
            if (value.resourceValue.bid == 7)
            {
                XmlHero xmlHero = XmlModel.Get<XmlHero>(value.resourceValue.id);
                if (xmlHero == null)
                {
                    return;
                }

                // Heroes are counted with a second argument of 0 where equipment passes an etid.
                int selfNumber = mGlobalModel.GetHeroesCountByID(xmlHero.id, 0);

                color = value.resourceValue.num <= selfNumber ? "[00FF00]" : "[FF0000]";
                mCostNumber.text = color + selfNumber + "/" + value.resourceValue.num;
            }
            if (value.resourceValue.bid == 9)
            {
                UserValue userValue = GlobalModel.GetUser();
                XmlResourceBaseCell xmlResourceBaseCell = XmlModel.Get<XmlResourceBaseCell>(value.resourceValue.id);
                if (xmlResourceBaseCell == null)
                {
                    return;
                }
                // Each listed resource id reads a different field of the user record: silver,
                // gold, hero soul, seyen or feats. Any other id leaves the cost label unchanged.
                if (xmlResourceBaseCell.id == 99901)
                {
                    color = value.resourceValue.num <= userValue.silver ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = color + userValue.silver + "/" + value.resourceValue.num;
                }
                if (xmlResourceBaseCell.id == 99902)
                {
                    color = value.resourceValue.num <= userValue.gold ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = color + userValue.gold + "/" + value.resourceValue.num;
                }
                if (xmlResourceBaseCell.id == 99903)
                {
                    color = value.resourceValue.num <= userValue.hero_soul ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = color + userValue.hero_soul + "/" + value.resourceValue.num;
                }
                if (xmlResourceBaseCell.id == 99906)
                {
                    color = value.resourceValue.num <= userValue.seyen ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = color + userValue.seyen + "/" + value.resourceValue.num;
                }
                if (xmlResourceBaseCell.id == 99921)
                {
                    color = value.resourceValue.num <= userValue.feats ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = color + userValue.feats + "/" + value.resourceValue.num;
                }
            }

            // Free entries show the Free marker and hide the count; all other entries do the
            // reverse.
            mFree.SetActive(value.isFree);
            mCostNumber.gameObject.SetActive(!value.isFree);
        }
    }
   
    #endregion
}
