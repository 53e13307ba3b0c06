/*
 * Popup summarizing the rewards for a range of floors. Show creates one instance from the module
 * prefab and commits a List<ResourceValue> to it. CommitData writes a floor-range description and
 * a star total from HellBattleModel, then rebuilds one icon per resource. The return button
 * notifies the optional handler with "OnClose" and then removes the popup through PopupManager.
 * The static mInstance keeps Show from opening a second copy while the first still exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HellBattleRewardOneClickController : UIScriptBehaviour {

    /// <summary>
    /// Assigned only by Show and may be null, in which case closing notifies nobody.
    /// </summary>
    private EventHandler eventHandler;
	/// <summary>
	/// Unity's overloaded equality makes a destroyed component compare equal to null, so Show can
	/// build a new popup once the previous one has been destroyed.
	/// </summary>
	private static HellBattleRewardOneClickController mInstance = null;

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
        mListContent.cellWidth = 100;

        mBtnReturn = UnityHelper.GetButton(transform,"Canvas/BtnReturn");
        EventDelegate.Add(mBtnReturn.onClick, OnClickReturn);

        mLblStar = UnityHelper.GetLabel(mLblDesc,"Star/Label");

        mListCollection = new List<GameObject>();

        var label = UnityHelper.GetLabel(transform,"Canvas/Label");
        label.text = "[f4fd01]得星數越多關卡獎勵越豐厚";
        label.MakePixelPerfect();

    
        base.Start();
}
    private void OnClickReturn(){
        if(eventHandler!=null){
            // The handler runs before removal, while the popup's objects still exist.
            eventHandler("OnClose");
        }
		PopupManager.RemovePopup(gameObject,true);
    }
    protected override void CommitData() {
        if(mData != null) {

            var model = ModelManager.GetModel<HellBattleModel>();
    
            var reward = (List<ResourceValue>) mData;

            mLblTittle.text = "關卡獎勵";
            mLblTittle.MakePixelPerfect();

            // The range starts one floor past the model's Floor: Floor 4 and TopFloor 10 give
            // "5至10".
            mLblDesc.text = string.Format("{0}至{1}關得星數：",model.Floor + 1,model.TopFloor);
            mLblDesc.MakePixelPerfect();

            // Three stars per floor in the range: with Floor 4 and TopFloor 10 the label shows 18.
            // If TopFloor is below Floor the value is negative.
            mLblStar.text = "[ffff00]" + ((model.TopFloor - model.Floor) * 3).ToString();
            mLblStar.MakePixelPerfect();

            // Clears icons from any earlier commit. An empty resource list then leaves the grid
            // empty.
            for(int i=0;i<mListCollection.Count;++i) {
                GameObject.Destroy(mListCollection[i].gameObject);
            }
            mListCollection.Clear();

            var box = AssetManager.LoadAtControls("GoodsItemRenderer");

            for(int i=0;i<reward.Count;++i) {
                var boxItem = GameObject.Instantiate(box) as GameObject;
                boxItem.transform.parent = mListContent.transform;
                boxItem.transform.localScale = Vector3.one;
                boxItem.transform.localPosition = Vector3.zero;


                var itemRenderer = boxItem.GetComponent<UIGoodsItemRenderer>();

                boxItem.GetComponent<BoxCollider>().size = new Vector2(110,110);
                itemRenderer.Data = reward[i].ToValue();
                itemRenderer.eventHandler = OnClickItem;

                mListCollection.Add(boxItem);
            }

            mListContent.repositionNow = true;

        }
    }
    private void OnClickItem(string type,object data) {
        if(type == UIGoodsItemRenderer.ITEM_CLICK && data != null) {
             UIGoodsItemRenderer.ShowItem(data);
        }
    }
    public static void Show(object data,Transform parent = null,EventHandler eventHandler = null) {
        // If an instance already exists the call does nothing, so the new data and handler are not
        // applied.
        if(mInstance == null) {
            var box = AssetManager.LoadAtModule("HellBattleOneClickReward","HellBattle");
            var boxItem = GameObject.Instantiate(box) as GameObject;
            // A null parent leaves the popup at the scene root.
            boxItem.transform.parent = parent;
            boxItem.transform.localScale = Vector3.one;
            boxItem.transform.localPosition = Vector3.zero;

            mInstance = boxItem.GetComponent<HellBattleRewardOneClickController>();
            mInstance.eventHandler = eventHandler;
            mInstance.Data = data;
        }
    }
    }
