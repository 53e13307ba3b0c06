/*
 * Builds the reward row for one gift round from a dynamic ASObject, using its "round",
 * "rewardList" and "flag" keys. CommitData adds one goods item per reward under the grid and
 * tracks it in mGame. It then shows and fills only as many tracked items as there are rewards. The
 * flag sets the claim button's state and caption. A click on the button is forwarded to the owner
 * as "clickNewReward" with the same data object.
 */
using UnityEngine;
using System.Collections;
using System;

public class NewServiceGiftItemRenderer : ServiceGiftItemRenderer
{
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 点击领取
    /// </summary>
    override protected void OnClickReward()
    {
        // The owner tells this event apart from the base class's click by the "clickNewReward"
        // type string, so it needs a handler for that name.
        eventHandler("clickNewReward", mData);
        AudioManager.GetInstance().PlaySound("normal_button");
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The cast needs "round" to hold a string, and the later (int) casts need "flag" to
            // hold a boxed int, or they throw.
            mLblTittle.text = (string)(mData as ASObject)["round"];
            mLblTittle.MakePixelPerfect();
            ArrayList mDataArr = (mData as ASObject)["rewardList"] as ArrayList;
            GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
            // Each call creates new objects and appends them to mGame, so mGame keeps items from
            // earlier calls as well.
            for (int i = 0; i < mDataArr.Count; i++)
            {
                GameObject go = Instantiate(prefab) as GameObject;
                go.transform.parent = mItemGrid.transform;
                go.transform.localScale = Vector3.one;
                UIGoodsItemRenderer render = go.GetComponent<UIGoodsItemRenderer>();
                render.Data = mDataArr[i];
                render.eventHandler = OnClickItem;
                mGame.Add(go);
            }
            // Items past the current reward count are hidden, not destroyed. With 3 rewards and 5
            // tracked items, items 3 and 4 are switched off.
            for (int i = 0; i < mGame.Count; i++)
            {
                mGame[i].gameObject.SetActive(i < mDataArr.Count);
                if (i < mDataArr.Count)
                {
                    mGame[i].GetComponent<UIGoodsItemRenderer>().Data = mDataArr[i];
                }
            }
            mItemGrid.Reposition();
            // A flag of 0, or any value outside 1 to 4, leaves the button exactly as it was.
            if ((int)(mData as ASObject)["flag"] != 0)
            {
                switch ((int)(mData as ASObject)["flag"])
                {
                    // 1 means already claimed, so the button is disabled with white text.
                    case 1:
                        mBtnReward.isEnabled = false;
                        mLblBtn.color = Color.white;
                        mLblBtn.text = "已領取";
                        break;
                    // 2 means claimable: the button is enabled and yellow.
                    case 2:
                        mBtnReward.isEnabled = true;
                        mLblBtn.color = Color.yellow;
                        mLblBtn.text = "領取";
                        break;
                    // 3 also enables the button, but with a top-up caption instead of a claim
                    // caption.
                    case 3:
                        mBtnReward.isEnabled = true;
                        mLblBtn.color = Color.yellow;
                        mLblBtn.text = "儲值";
                        break;
                    // 4 means the goal is not reached yet: the button is disabled and white.
                    case 4:
                        mBtnReward.isEnabled = false;
                        mLblBtn.color = Color.white;
                        mLblBtn.text = "未達成";
                        break;
                }
                mLblBtn.MakePixelPerfect();
            }
        }
    }
}
