/*
 * Popup listing stage rewards. Start wires the title, description, star label, item grid and
 * return button. CommitData fills them from a BattleHellRewardValue in mData and from
 * HellBattleModel. The grid is rebuilt on every commit: first a fixed currency icon whose amount
 * is the model's Silver, then every item of every reward entry, flattened in order. Clicking any
 * icon opens its details. The return button only deactivates the popup, so the same instance can
 * be committed and shown again.
 */
using UnityEngine;
using System.Collections.Generic;


public class HellBattleRewardController : UIScriptBehaviour {

    private UILabel mLblTittle;
    private UILabel mLblDesc;
    private UILabel mLblStar;

    private UIPanel mPnlReward;
    private UIGrid  mListContent;
    private List<GameObject> mListCollection;

    private UIButton mBtnReturn;

    protected override void Start() {
        mLblTittle = UnityHelper.GetLabel(transform,"Canvas/Tittle/LabelTittle");
        mLblTittle.text = string.Empty;
        mLblDesc = UnityHelper.GetLabel(transform,"Canvas/LabelDesc");
        mLblDesc.text = string.Empty;

        mPnlReward = UnityHelper.Get<UIPanel>(transform,"Canvas/ScrollView");
        mListContent = mPnlReward.GetComponentInChildren<UIGrid>();
        // Forced here rather than taken from the prefab, so icons are laid out 100 units apart.
        mListContent.cellWidth = 100;

        mBtnReturn = UnityHelper.GetButton(transform,"Canvas/BtnReturn");
        EventDelegate.Add(mBtnReturn.onClick, OnClickReturn);

        // The star count label is a child of the description label, so it moves with it.
        mLblStar = UnityHelper.GetLabel(mLblDesc,"Star/Label");

        mListCollection = new List<GameObject>();

        var label = UnityHelper.GetLabel(transform,"Canvas/Label");
        label.text = "[f4fd01]得星數越多關卡獎勵越豐厚";
        label.MakePixelPerfect();

    
        base.Start();
}
    private void OnClickReturn(){
        gameObject.SetActive(false);
    }
    protected override void CommitData() {
        if(mData != null) {

            var model = ModelManager.GetModel<HellBattleModel>();
    
            var reward = (BattleHellRewardValue) mData;

            mLblTittle.text = "關卡獎勵";
            mLblTittle.MakePixelPerfect();

            // The description comes from the stage table row keyed by the model's HellId, not from
            // mData.
            mLblDesc.text = XmlModel.Get<XmlHellArmy>(model.HellId).reward_info;
            mLblDesc.MakePixelPerfect();

            mLblStar.text = "[ffff00]" + reward.section_star.ToString();
            mLblStar.MakePixelPerfect();

            // Destroys icons from the previous commit so that showing the popup again does not
            // stack duplicates.
            for(int i=0;i<mListCollection.Count;++i) {
                GameObject.Destroy(mListCollection[i].gameObject);
            }
            mListCollection.Clear();

            var box = AssetManager.LoadAtControls("GoodsItemRenderer");


            //资源
            {
                // This icon always comes first, before any reward from mData, and its amount is
                // model.Silver.
                var boxItem = GameObject.Instantiate(box) as GameObject;
                boxItem.transform.parent = mListContent.transform;
                boxItem.transform.localScale = Vector3.one;
                boxItem.transform.localPosition = Vector3.zero;

                var resource = new ResourceValue();
                resource.bid = 9;
                resource.id = 99901;
                resource.num = model.Silver;
                resource.ctype = "resource";

                var itemRenderer = boxItem.GetComponent<UIGoodsItemRenderer>();
                // Every icon's collider is set to 110 by 110 so the icon area responds to clicks.
                boxItem.GetComponent<BoxCollider>().size = new Vector2(110,110);
                itemRenderer.Data = resource.ToValue();
                itemRenderer.eventHandler = OnClickItem;

                mListCollection.Add(boxItem);
            }

            // Flattens the entries: two entries holding 3 and 2 items give 5 icons, or 6 with the
            // silver icon.
            for(int i=0;i<reward.reward.Length;++i) {
                var info = reward.reward[i];
                for(int j=0;j<info.reward.Length; ++j) {
                    var boxItem = GameObject.Instantiate(box) as GameObject;
                    boxItem.transform.parent = mListContent.transform;
                    boxItem.transform.localScale = Vector3.one;
                    boxItem.transform.localPosition = Vector3.zero;

                    var itemRenderer = boxItem.GetComponent<UIGoodsItemRenderer>();

                    boxItem.GetComponent<BoxCollider>().size = new Vector2(110,110);
                    itemRenderer.Data = info.reward[j].ToValue();
                    itemRenderer.eventHandler = OnClickItem;

                    mListCollection.Add(boxItem);
                }
            }

            // NGUI lays out the new icons on the grid's next update.
            mListContent.repositionNow = true;

        }
    }
    private void OnClickItem(string type,object data) {
        if(type == UIGoodsItemRenderer.ITEM_CLICK && data != null) {
             UIGoodsItemRenderer.ShowItem(data);
        }
    }
    }
