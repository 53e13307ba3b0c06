/*
 * Shows one reward-center entry: title, content, award time and a scrolling grid of reward items.
 * CommitData grows a pool of goods renderers to the reward count and reuses them on later calls.
 * Spare renderers are hidden. The claim button reports "GetReward" with the bound data to the
 * owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UIRewardCenterRender : UIItemRenderer
{

    private UILabel mTitle;
    private UILabel mTime;
    private UIButton mButton;
    private UILabel mDescription;
    private UIGrid mGrid;
    private UIScrollView mScrollView;
    private List<UIGoodsItemRenderer> mRenders;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mTime = UnityHelper.GetLabel(transform, "Time");
        mDescription = UnityHelper.GetLabel(transform, "Description");
        mButton = UnityHelper.GetButton(transform, "Button");
        mGrid = UnityHelper.Get<UIGrid>(transform, "ScrollView/Grid");
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        mRenders = new List<UIGoodsItemRenderer>();
        EventDelegate.Add(mButton.onClick, OnGetReward);

        base.Start();
    }

    protected override void CommitData()
    {
        RewardCenterValue value = mData as RewardCenterValue;

        if (value != null)
        {
            mTitle.text = value.title;
            mDescription.text = value.content;
            // The time label reads year, month, day and hour from value.mtime, with a Chinese unit
            // after each, as in 2024年3月5日14時.
            mTime.text = "發獎時間: " + TimeHelper.GetTime(value.mtime).Year + "年"
            + TimeHelper.GetTime(value.mtime).Month + "月"
            + TimeHelper.GetTime(value.mtime).Day + "日"
            + TimeHelper.GetTime(value.mtime).Hour + "時";
            // Starting the loop at the current pool size creates only the renderers that are still
            // missing. Going from 2 rewards to 5 adds 3.
            for (int i = mRenders.Count; i < value.rewarddata.Count; i++)
            {
                GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
                GameObject go = Instantiate(prefab) as GameObject;
                go.transform.parent = mGrid.transform;
                go.transform.localScale = Vector3.one;
                // Removing the drag-scroll and collider components keeps the reward icons from
                // responding to drags or clicks inside this entry.
                Destroy(go.GetComponent<UIDragScrollView>());
                Destroy(go.GetComponent<BoxCollider>());
                UIGoodsItemRenderer render = go.GetComponent<UIGoodsItemRenderer>();
                mRenders.Add(render);
            }
            // Renderers beyond the reward count are hidden and keep their old data.
            for (int i = 0; i < mRenders.Count; i++)
            {
                mRenders[i].gameObject.SetActive(i < value.rewarddata.Count);
                if (i < value.rewarddata.Count)
                {
                    mRenders[i].Data = value.rewarddata[i].ToValue();
                }
            }
            mGrid.Reposition();
            // Resets the scroll view after the grid is laid out again, so a reused entry starts at
            // the beginning of its rewards.
            mScrollView.ResetPosition();
        }
    }

    void OnGetReward()
    {
        // With no owner handler set, a click does nothing.
        if (eventHandler != null)
        {
            eventHandler("GetReward", mData);
        }
    }
}
