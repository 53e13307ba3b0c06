/*
 * Renders one level-gift row: the level caption, a grid of reward items, and a claim button whose
 * enabled state, colour and text follow the row's flag. The claim button passes the row's ASObject
 * to the handler as clickReward, and clicking a reward item opens its detail view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelGiftItemRenderer : UIItemRenderer
{
    protected UIButton mBtnReward;
    protected UILabel mLblBtn;
    protected UIGrid mItemGrid;
    protected UILabel mLblTittle;
    protected List<GameObject> mGame;

    protected override void Start()
    {
        InitView(transform);
        base.Start();
    }

    /// <summary>
    /// 控件初始化\事件绑定
    /// </summary>
    protected void InitView(Transform go)
    {
        mBtnReward = UnityHelper.Get<UIButton>(go, "BtnReward");
        mLblBtn = mBtnReward.GetComponentInChildren<UILabel>();

        mItemGrid = UnityHelper.Get<UIGrid>(go, "Canvas/RewardList");
        mLblTittle = UnityHelper.Get<UILabel>(go, "Tittle/TittleLabel");

        EventDelegate.Add(mBtnReward.onClick, OnClickReward);
        // Pool of reward item objects kept across data changes, so a reused row does not
        // instantiate them again.
        mGame = new List<GameObject>();
    }

    /// <summary>
    /// 点击领取奖励按钮
    /// </summary>
    protected virtual void OnClickReward()
    {
        // The clickReward type and the row's val and index keys are what
        // LevelGiftController.OnClickReward reads.
        eventHandler.Invoke("clickReward", mData);
        AudioManager.GetInstance().PlaySound("normal_button");
    }

    /// <summary>
    /// 为控件添加数据
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            //每一个等级奖励的标题
            mLblTittle.text = (string)(mData as ASObject)["round"];
            mLblTittle.MakePixelPerfect();

            //每一个等级礼包的道具
            ArrayList gList = (mData as ASObject)["rewardList"] as ArrayList;
            GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
            // Only items beyond the pool size are created; with 4 pooled and 2 needed, none are
            // made and the loop below hides the last two.
            for (int i = mGame.Count; i < gList.Count; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
                go.transform.parent = mItemGrid.transform;
                go.transform.localScale = Vector3.one;
                UIGoodsItemRenderer mUIGoodsItemRenderer = go.GetComponent<UIGoodsItemRenderer>();

                mUIGoodsItemRenderer.Data = gList[i];
                mUIGoodsItemRenderer.eventHandler = OnClickItem;
                mGame.Add(go);
            }

            for (int i = 0; i < mGame.Count; i++)
            {
                mGame[i].gameObject.SetActive(i < gList.Count);

                if (i < gList.Count)
                {
                    // Pooled items get this row's data again, since a reused row may hold another
                    // level's rewards.
                    mGame[i].GetComponent<UIGoodsItemRenderer>().Data = gList[i];
                }
            }

            mItemGrid.Reposition();
            
            //按钮的可点击，已领取，未达成的区分
            if ((int)(mData as ASObject)["flag"] != 0)
            {
                switch ((int)(mData as ASObject)["flag"])
                {
                    case 1:
                        mBtnReward.isEnabled = false;
                        mLblBtn.color = Color.white;
                        mLblBtn.text = "已領取";
                        break;
                    case 2:
                        mBtnReward.isEnabled = true;
                        mLblBtn.color = Color.yellow;
                        mLblBtn.text = "領取";
                        break;
                    case 3:
                        mBtnReward.isEnabled = false;
                        mLblBtn.color = Color.white;
                        mLblBtn.text = "未達成";
                        break;
                    default:
                        break;
                }
                mLblBtn.MakePixelPerfect();
            }
        }
    }

    protected void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
