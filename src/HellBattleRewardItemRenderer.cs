/*
 * One row of a reward list. CommitData takes a BattleHellRewardInfoValue, rebuilds one goods icon
 * per element of its reward array inside the row's own scroll list, and shows its star value.
 * Clicking an icon opens its details.
 */
using UnityEngine;
using System.Collections.Generic;

public class HellBattleRewardItemRenderer : UIItemRenderer {

    private UILabel mLblStar;
    private UIGrid mItemGrid;

    private UIScrollView mScrollView;
    private UIDragScrollView mDrag;

    private List<GameObject> mGame;

    protected override void Start() {
        mLblStar = UnityHelper.GetLabel(transform,"Star/Label");
        mLblStar.text = string.Empty;
        mItemGrid = UnityHelper.Get<UIGrid>(transform,"RewardList/Grid");
        mScrollView = UnityHelper.Get<UIScrollView>(transform,"RewardList");
        mDrag = transform.GetComponent<UIDragScrollView>();

        mGame = new List<GameObject>();

        base.Start();
    }
    protected override void CommitData() {
        if(mData != null) {
            // Resets the inner list to its start so a recycled row does not keep the previous
            // offset.
            mScrollView.ResetPosition();

            var hell = (BattleHellRewardInfoValue)mData;

            var box =AssetManager.LoadAtControls("GoodsItemRenderer");

            // Old icons are destroyed and the list emptied before rebuilding. An empty reward
            // array leaves the grid empty.
            for(int i=0;i<mGame.Count;++i) {
                GameObject.Destroy(mGame[i].gameObject);
            }
            mGame.Clear();

            for (int i=0; i<hell.reward.Length; ++i) {
                var boxItem = GameObject.Instantiate(box) as GameObject;
                boxItem.transform.parent = mItemGrid.transform;
                boxItem.transform.localScale = Vector3.one;
                boxItem.transform.localPosition = Vector3.zero;

                // Icons forward drags to the scroll view the row's own drag component targets, so
                // dragging an icon scrolls the same list as dragging the row.
                var drag = boxItem.AddComponent<UIDragScrollView>();
                drag.scrollView = mDrag.scrollView;

                var itemRenderer = boxItem.GetComponent<UIGoodsItemRenderer>();

                boxItem.GetComponent<BoxCollider>().size = new Vector2(110,110);
                // Entries are assigned as they are, with no ToValue conversion as the controllers
                // use.
                itemRenderer.Data = hell.reward[i];
                itemRenderer.eventHandler = OnClickItem;

                mGame.Add(boxItem);
            }

            mItemGrid.repositionNow = true;

            mLblStar.text = hell.star.ToString();
            mLblStar.MakePixelPerfect();

        }
    }
    private void OnClickItem(string type,object data) {
        if(type == UIGoodsItemRenderer.ITEM_CLICK && data != null) {
             UIGoodsItemRenderer.ShowItem(data);
        }
    }
    }
