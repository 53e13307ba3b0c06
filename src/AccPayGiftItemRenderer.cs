/*
 * Draws one reward tier row: the progress title, a pooled strip of reward icons and a claim button
 * whose state follows the row's flag. Clicking the button reports clickReward with the row data to
 * the list's event handler, and clicking an icon shows that item's details.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AccPayGiftItemRenderer : UIItemRenderer {

    private UIButton mBtnReward;
    private UILabel mLblBtn;

    private UIGrid mItemGrid;
    private UILabel mLblTittle;
    private UIScrollView mScrollView;
    private UIDragScrollView mDrag;
    private List<GameObject> mGame;


    protected override void Start() {
        mBtnReward = UnityHelper.Get<UIButton>(transform, "BtnReward");
        mLblBtn = mBtnReward.GetComponentInChildren<UILabel>();
        mItemGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/RewardList");
        mScrollView = mItemGrid.GetComponent<UIScrollView>();
        mLblTittle = UnityHelper.Get<UILabel>(transform, "Label");

        mDrag = transform.GetComponent<UIDragScrollView>();
        EventDelegate.Add(mBtnReward.onClick, OnClickReward);

        // Pool of icon objects, grown on demand and reused when the row is given new data.
        mGame = new List<GameObject>();
        base.Start();
    }

    private void OnClickReward() {
        // Passes the whole row ASObject, so the controller can read its val and index.
        eventHandler("clickReward", mData);

        AudioManager.GetInstance().PlaySound("normal_button");
    }


    protected override void CommitData() {

        if (mData != null) {
            // Returns the icon strip to its start, so a reused row does not keep the old scroll
            // offset.
            mScrollView.ResetPosition();

            mLblTittle.text = (mData as ASObject)["round"] as string;
            mLblTittle.MakePixelPerfect();

            ArrayList list = (mData as ASObject)["rewardList"] as ArrayList;
            GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
            // Only icons beyond the current pool size are created; for example, a pool of 3 and 5
            // rewards creates 2 more.
            for (int i = mGame.Count; i < list.Count; i++) {
                GameObject obj = GameObject.Instantiate(prefab) as GameObject;
                obj.transform.parent = mItemGrid.transform;
                obj.transform.localScale = Vector3.one;
                // Each icon forwards drags to the same scroll view as the row, so dragging over an
                // icon still scrolls the outer list.
                UIDragScrollView sv = obj.AddComponent<UIDragScrollView>();
                sv.scrollView = mDrag.scrollView;

                UIGoodsItemRenderer item = obj.GetComponent<UIGoodsItemRenderer>();
                obj.GetComponent<BoxCollider>().size = new Vector2(110, 110);
                item.Data = list[i];
                item.eventHandler = OnClickItem;
                mGame.Add(obj);
            }
            for (int i = 0; i < mGame.Count; i++) {
                // Icons past the reward count are hidden rather than destroyed, ready for a later
                // row with more rewards.
                mGame[i].gameObject.SetActive(i < list.Count);
                if (i < list.Count) {
                    mGame[i].GetComponent<UIGoodsItemRenderer>().Data = list[i];
                }
            }
            mItemGrid.Reposition();

            // Flag 2 disables the button with a white claimed label, flag 1 enables it in yellow,
            // and flag 0 disables it in white; any other value leaves the previous button state in
            // place.
            switch ((int)(mData as ASObject)["flag"]) {
                case 2:
                    mBtnReward.isEnabled = false;
                    mLblBtn.color = Color.white;
                    mLblBtn.text = "已領取";
                    break;
                case 1:
                    mBtnReward.isEnabled = true;
                    mLblBtn.color = Color.yellow;
                    mLblBtn.text = "領取";
                    break;
                case 0:
                    mBtnReward.isEnabled = false;
                    mLblBtn.color = Color.white;
                    mLblBtn.text = "領取";
                    break;
            }

            mLblBtn.MakePixelPerfect();
        }
    }

    private void OnClickItem(string type, object data) {
        if (type == "clickGoodsItem" && data != null) {

            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
