/*
 * Builds the reward panel of an automatic prison-battle run. It sets the description from the
 * battle level data and shows the section star count. It then rebuilds a grid of goods icons:
 * first a silver item made from the run's silver total, then one icon for each item of each reward
 * entry. All icons are kept in a list so the next commit can destroy them. Clicking an icon opens
 * that item's detail view.
 */
using UnityEngine;

public class HellBattleAutoRewardController : UIScriptBehaviour
{
    private UILabel mLblDesc;
    private UILabel mLblStar;
    private UIPanel mPnlReward;
    private UIGrid mListContent;
    private System.Collections.Generic.List<GameObject> mListCollection;

    protected override void Start()
    {
        mLblDesc = UnityHelper.GetLabel(transform, "LabelDesc");
        mLblDesc.text = string.Empty;
        mLblStar = UnityHelper.GetLabel(mLblDesc, "Star/Label");
        mPnlReward = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mListContent = mPnlReward.GetComponentInChildren<UIGrid>();
        // The cell width of 100 leaves a small gap around each 90x90 click area set below.
        mListContent.cellWidth = 100;

        mListCollection = new System.Collections.Generic.List<GameObject>();

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            HellBattleAutoVO vo = (HellBattleAutoVO)mData;

            // Each result whose level data has non-empty reward_info overwrites the label, so the
            // last such result wins. If none has any, the label keeps its earlier text, which is
            // empty after Start.
            for (int i = 0; i < vo.listvo.Count; i++)
            {
                XmlHellArmy xmlHellArmy = XmlModel.Get<XmlHellArmy>(vo.listvo[i].hell_id);
                if (!string.IsNullOrEmpty(xmlHellArmy.reward_info))
                {
                    mLblDesc.text = xmlHellArmy.reward_info;
                }
            }
            mLblDesc.MakePixelPerfect();
            mLblStar.text = "[ffff00]" + vo.hellreward.section_star.ToString();
            mLblStar.MakePixelPerfect();

            // Icons from the previous commit are destroyed and forgotten before new ones are made,
            // so the icons do not pile up across commits.
            for (int i = 0; i < mListCollection.Count; i++)
            {
                Destroy(mListCollection[i].gameObject);
            }
            mListCollection.Clear();

            GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
            GameObject itemGoods = Instantiate(go) as GameObject;
            itemGoods.transform.parent = mListContent.transform;
            itemGoods.transform.localScale = Vector3.one;
            itemGoods.transform.localPosition = Vector3.zero;

            // The silver icon is built locally from fixed resource ids with vo.silver as the
            // amount. It is always the first icon, even when the amount is 0.
            ResourceValue resourceValue = new ResourceValue();
            resourceValue.bid = 9;
            resourceValue.id = 99901;
            resourceValue.num = vo.silver;
            resourceValue.ctype = "resource";

            UIGoodsItemRenderer itemRenderer = itemGoods.GetComponent<UIGoodsItemRenderer>();
            itemGoods.GetComponent<BoxCollider>().size = new Vector2(90, 90);
            itemRenderer.Data = resourceValue.ToValue();
            itemRenderer.eventHandler = OnClickItem;

            mListCollection.Add(itemGoods);

            // The icons are nested two levels deep, one for each item inside each reward entry.
            // For example, 2 entries holding 3 and 1 items give 4 icons after the silver one.
            for (int i = 0; i < vo.hellreward.reward.Length; i++)
            {
                HellBattleAutoRewardValue rewardVo = vo.hellreward.reward[i];

                for (int j = 0; j < rewardVo.reward.Length; j++)
                {
                    GameObject itemGoods2 = Instantiate(go) as GameObject;
                    itemGoods2.transform.parent = mListContent.transform;
                    itemGoods2.transform.localScale = Vector3.one;
                    itemGoods2.transform.localPosition = Vector3.zero;

                    UIGoodsItemRenderer itemRenderer2 = itemGoods2.GetComponent<UIGoodsItemRenderer>();
                    itemGoods2.GetComponent<BoxCollider>().size = new Vector2(90, 90);
                    itemRenderer2.Data = rewardVo.reward[j].ToValue();
                    itemRenderer2.eventHandler = OnClickItem;

                    mListCollection.Add(itemGoods2);
                }
            }
            mListContent.repositionNow = true;
        }
    }

    /// <summary>
    /// Only the renderer's item-click event with a non-null payload opens the item view. Other
    /// event types are ignored.
    /// </summary>
    private void OnClickItem(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK)
        {
            if (data != null)
                UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
