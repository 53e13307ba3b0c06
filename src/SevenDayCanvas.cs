/*
 * Shows a scrolling reward list for one of two task sets and reports row clicks through onTrigger.
 * CommitData turns each entry of the data's info list into a row and, in parallel, into a reward
 * list kept in mRewards at the same index. A click stores the row's id and rewards, and
 * OnCreateRewardPopup then shows those rewards and sets that row's flag to 2. Type 1 rows come
 * from XmlLoginGift and type 2 rows from XmlTarget.
 */
using System.Collections;
using System.Collections.Generic;
using Game.UI;
using Object = UnityEngine.Object;
using UnityEngine;

public class SevenDayCanvas : UIScriptBehaviour
{
    protected UIListContent mListContent;
    protected ListCollection mListCollection;
    protected UIPanel mPnl;
    protected int mId;

    protected List<List<ResourceValue>> mRewards;
    protected List<ResourceValue> mReward;
    protected override void Start()
    {
        mPnl = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        Vector4 vector4 = mPnl.baseClipRegion;
        // The clip height is the screen height less 545, and y = -w/2 keeps the top edge at the
        // panel origin. Example: a RealHeight of 1280 gives w 735 and y -367.5.
        vector4.w = Config.RealHeight - 120f - 50f - 375f;
        vector4.y = -vector4.w / 2;
        mPnl.baseClipRegion = vector4;
        mListContent = mPnl.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("AccPayGiftItemRenderer", "AccPay");
        mListContent.itemSize = 200;
        mListContent.childrenCount = 6;
        mListContent.eventHandler = OnClick;
        mListCollection = new ListCollection();
        base.Start();
    }

    protected virtual void OnClick(string type, object data)
    {
        if (type == "clickReward")
        {
            if (onTrigger!=null)
            {
                ASObject o = (ASObject)data;
                // index ties the row back to mRewards, so the two lists must stay built in step.
                mId = (int)o["id"];
                mReward = mRewards[(int)o["index"]];
                onTrigger("ClickReward", mId);
            }
        }
    }

    /// <summary>
    /// Relies on a prior OnClick: mReward and mId hold whatever the last clicked row set.
    /// </summary>
    public virtual void OnCreateRewardPopup()
    {
        RewardPopup.Show(mReward);
        for (int i = 0; i < mListCollection.Count; i++)
        {
            ASObject o = (ASObject)mListCollection[i];
            if ((int)o["id"] == mId)
            {
                o["flag"] = 2;
                mListContent.DataProvider.UpdateItem(o);
            }
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mRewards = new List<List<ResourceValue>>();
            mListCollection.Clear();
            SevenDayInfoVO vo = (SevenDayInfoVO)mData;
            if (vo.type==1)
            {
                // Type 1 entries are reversed in place, which also changes the order held by
                // mData.
                vo.info.Reverse();
            }
            for (int i = 0; i < vo.info.Count; i++)
            {
                ASObject item = new ASObject();
                item["index"] = i;

                string temp = string.Empty;
                string desc = string.Empty;
                string v = string.Empty;

                if (vo.type==1)
                {
                    XmlLoginGift l = XmlModel.Get<XmlLoginGift>(vo.info[i].id);
                    // A zero recharge target makes a plain login row using up_rewards. Otherwise
                    // the row shows recharge progress and uses recharge_rewards.
                    if (l.total_recharge==0)
                    {
                        temp = "[00ff00]今日登入贈送";
                        desc = l.up_rewards;
                    }
                    else
                    {
                        if (vo.info[i].num<l.total_recharge)
                        {
                            // The red tag comes before the progress only when the target is unmet.
                            // Example: num 300 with a target of 500 shows (300/500) in red.
                            v = "[ff0000]";
                        }
                        temp = "[FFF600]★★累計儲值" + l.total_recharge + "元寶" + v +" (" + vo.info[i].num + "/" + l.total_recharge + ")";
                        desc = l.recharge_rewards;
                    }
                }
                if (vo.type==2)
                {
                    XmlTarget t = XmlModel.Get<XmlTarget>(vo.info[i].id);

                    // reach_true 0 shows a count against reach_times. reach_true 1 shows a single
                    // task as done or not, 1/1 or 0/1 by finish.
                    if (t.reach_true==0)
                    {
                        if (vo.info[i].num < t.reach_times)
                        {
                            v = "[ff0000]";
                        }

                        // desc is split on commas, and the target value is placed between its
                        // first two pieces.
                        string[] text = t.desc.Split(',');
                        
                        temp = "[00ff00]" + text[0] + t.reach_times + text[1] + v + " (" + vo.info[i].num + "/" + t.reach_times + ")";

                    }
                    if (t.reach_true == 1)
                    {
                        int taskNum = 1;
                        if (vo.info[i].finish==0)
                        {
                            v = "[ff0000]";
                            taskNum = 0;
                        }
                        string[] text = t.desc.Split(',');

                        // For single tasks, reach_times is used as a dungeon key. The dungeon's
                        // name is shown when found, and the raw number otherwise.
                        XmlEliteDungeon eliteDungeon = XmlModel.Get<XmlEliteDungeon>(t.reach_times);
                        if (eliteDungeon != null)
                        {
                            temp = "[00ff00]" + text[0] + eliteDungeon.name + text[1] + v + " ("+ taskNum+"/1)";
                        }
                        else
                        {
                            temp = "[00ff00]" + text[0] + t.reach_times + text[1] + v + " (" + taskNum + "/1)";
                        }
                    }
                    
                    desc = t.reach_ac_rewards;
                }

                // Rewards are '|'-separated 'bid,id,num' entries, so '3,10,5' gives bid 3, id 10
                // and num 5.
                string[] s = desc.Split('|');
                ArrayList resourceList = new ArrayList();
                List<ResourceValue> list = new List<ResourceValue>();
                for (int j = 0; j < s.Length; j++)
                {
                    string[] ss = s[j].Split(',');
                    ResourceValue rv = new ResourceValue();
                    rv.bid = int.Parse(ss[0]);
                    rv.id = int.Parse(ss[1]);
                    rv.num = int.Parse(ss[2]);
                    resourceList.Add(rv.ToValueByBID());
                    list.Add(rv);
                }

                item["id"] = vo.info[i].id;
                item["round"] = temp;
                item["rewardList"] = resourceList;
                // The row flag copies finish; OnCreateRewardPopup later sets it to 2.
                item["flag"] = vo.info[i].finish;
                mListCollection.Add(item);
                mRewards.Add(list);
            }
            mListContent.DataProvider = mListCollection;
        }
    }
}
