/*
 * Draws one material slot of the evolution screen and colours its required amount by whether the
 * player has enough. CommitData shows either a resource converted by its bid or a chosen treasure,
 * and shows a plus sprite while a treasure slot is still empty. For non-treasure slots the
 * required num is compared with the player's holdings, looked up in a different place for each
 * bid. Clicking shows item details for resource slots, or raises OPEN_TREASURE_LIST with the slot
 * so the owner can open a treasure picker.
 */
using UnityEngine;

/// <summary>
/// 进化材料物品组件
/// </summary>
public class UITreasureEvoluationMaterialItemRenderer : UIItemRenderer
{
    UISprite mAdd;
    UIGoodsItemRenderer mGoods;
    UILabel mCostNumber;
    TreasureEvoluationMaterialValue mMaterialData;

    GlobalModel mGlobalModel;

    protected override void Start()
    {
        mAdd = UnityHelper.GetSprite(transform, "Add");

        GameObject go = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject viewGo = Instantiate(go) as GameObject;
        viewGo.transform.parent = transform;
        viewGo.transform.localScale = Vector3.one;
        viewGo.transform.localPosition = Vector3.zero;
        mGoods = viewGo.GetComponent<UIGoodsItemRenderer>();
        mGoods.eventHandler = OnClickItem;

        UILabel labelNum = UnityHelper.GetLabel(viewGo, "Number");
        // The goods renderer's own number label is hidden, because this slot shows the required
        // amount in CostNumber.
        labelNum.gameObject.SetActive(false);

        mCostNumber = UnityHelper.GetLabel(transform, "CostNumber");

        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mMaterialData = mData as TreasureEvoluationMaterialValue;
            // The plus sprite shows only for a treasure slot that has no treasure chosen yet.
            mAdd.gameObject.SetActive(mMaterialData.isTreasure && mMaterialData.treasure == null);
            // A slot with a resourceValue shows that resource; otherwise it shows the chosen
            // treasure, which may be null on an empty treasure slot.
            if (mMaterialData.resourceValue != null)
            {
                mGoods.Data = mMaterialData.resourceValue.ToValueByBID();
            }
            else
            {
                mGoods.Data = mMaterialData.treasure;
            }
            string color = string.Empty;
            // Non-treasure slots must carry a resourceValue, since every branch below reads its
            // bid. Each branch colours the number green when num is at most the amount held and
            // red otherwise; needing 5 while holding 3 gives "[FF0000]5".
            if (mMaterialData.isTreasure == false)
            {
                if (mMaterialData.resourceValue.bid == 3)
                {
                    XmlItemTreasure itemTreasure = XmlModel.Get<XmlItemTreasure>(mMaterialData.resourceValue.id);
                    // A missing XML entry returns early and leaves CostNumber with its previous
                    // text.
                    if (itemTreasure == null)
                    {
                        return;
                    }
                    int count = mGlobalModel.GetTresaureCountByID(itemTreasure.id);
                    color = mMaterialData.resourceValue.num <= count ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = color + mMaterialData.resourceValue.num;
                }
                else if (mMaterialData.resourceValue.bid == 6)
                {
                    DirectValue direct = mGlobalModel.GetDirectByID(mMaterialData.resourceValue.id);
                    // With no direct item of that id held, the label shows a red 0 instead of the
                    // required amount.
                    if (direct == null)
                    {
                        color = "[FF0000]";
                        mCostNumber.text = color + 0;
                    }
                    else
                    {
                        color = mMaterialData.resourceValue.num <= direct.num ? "[00FF00]" : "[FF0000]";
                        mCostNumber.text = color + mMaterialData.resourceValue.num;
                    }

                }
                else if (mMaterialData.resourceValue.bid == 7)
                {
                    XmlHero itemHero = XmlModel.Get<XmlHero>(mMaterialData.resourceValue.id);
                    if (itemHero == null)
                    {
                        return;
                    }
                    int count = mGlobalModel.GetHeroesCountByID(itemHero.id,0);
                    color = mMaterialData.resourceValue.num <= count ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = color + mMaterialData.resourceValue.num;
                }
                else if (mMaterialData.resourceValue.bid == 9)
                {
                    // For bid 9 the amount held is read from a field on the user chosen by
                    // resource id: silver, gold, hero_soul, seyen or feats. Any other id leaves
                    // CostNumber as it was.
                    UserValue user = GlobalModel.GetUser();
                    XmlResourceBaseCell baseResource = XmlModel.Get<XmlResourceBaseCell>(mMaterialData.resourceValue.id);
                    if (baseResource == null)
                    {
                        return;
                    }
                    if (baseResource.id == 99901)
                    {
                        color = mMaterialData.resourceValue.num <= user.silver ? "[00FF00]" : "[FF0000]";
                        mCostNumber.text = color + mMaterialData.resourceValue.num;
                    }
                    else if (baseResource.id == 99902)
                    {
                        color = mMaterialData.resourceValue.num <= user.gold ? "[00FF00]" : "[FF0000]";
                        mCostNumber.text = color + mMaterialData.resourceValue.num;
                    }
                    else if (baseResource.id == 99903)
                    {
                        color = mMaterialData.resourceValue.num <= user.hero_soul ? "[00FF00]" : "[FF0000]";
                        mCostNumber.text = color + mMaterialData.resourceValue.num;
                    }
                    else if (baseResource.id == 99906)
                    {
                        color = mMaterialData.resourceValue.num <= user.seyen ? "[00FF00]" : "[FF0000]";
                        mCostNumber.text = color + mMaterialData.resourceValue.num;
                    }
                    else if (baseResource.id == 99921)
                    {
                        color = mMaterialData.resourceValue.num <= user.feats ? "[00FF00]" : "[FF0000]";
                        mCostNumber.text = color + mMaterialData.resourceValue.num;
                    }
                }
            }
        }
    }

    void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem")
        {
            // Resource slots open the item detail view, while treasure slots pass the whole
            // material value up so the owner knows which slot to fill.
            if (mMaterialData.isTreasure == false && data != null)
            {
                UIGoodsItemRenderer.ShowItem(data);
            }
            else if (mMaterialData.isTreasure == true)
            {
                eventHandler(TreasureEvoluationEventType.OPEN_TREASURE_LIST, mData);
            }
        }
    }
}
