/*
 * Shows a popup for a timed online reward. On start it asks OnlineRewardModel for the award list
 * and listens for the list and claim results. Each list result replaces mData, restarts a
 * one-second countdown on reward_cd, sets the claim button from action and rebuilds the reward
 * item grid. Clicking the claim button sends mData.id back to the model, and the claim result
 * closes the popup and hides the city's "OnlineReward" entry. The countdown timer is registered
 * with UpdateManager, so every path that ends the popup unregisters TimeHandler.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnlineRewardController : Controller
{
    private UIButton mBtnClose;
    private UIButton mBtnReward;
    private UILabel mLblBtnReward;
    private UILabel mLblTime;
    private UIGrid mRewards;
    /// <summary>
    /// Renderer objects created by CommitData, kept so the next list result can destroy them before
    /// rebuilding the grid.
    /// </summary>
    private List<GameObject> mGame;

    private OnlineRewardModel mOnlineRewardModel;
    /// <summary>
    /// Latest list result; TimeHandler counts its reward_cd down in place.
    /// </summary>
    private OnlineRewardVO mData;

    protected override void Start()
    {
        mOnlineRewardModel = ModelManager.GetModel<OnlineRewardModel>();
        mOnlineRewardModel.DoGetOnlineAwardListRequest();
        mOnlineRewardModel.AddObserver("GetOnlineAwardListResult", OnGetOnlineAwardListResult);
        mOnlineRewardModel.AddObserver("GetOnlineAwardGiveResult", OnGetOnlineAwardGiveResult);

        UISprite sprBg = UnityHelper.GetSprite(transform, "Background");
        // Stretches the background to Config.RealHeight.
        sprBg.height = (int)Config.RealHeight;

        mBtnClose = UnityHelper.GetButton(transform, "Canvas/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mBtnReward = UnityHelper.GetButton(transform, "Canvas/BtnReward");
        EventDelegate.Add(mBtnReward.onClick, OnClickReward);

        mRewards = UnityHelper.Get<UIGrid>(transform, "Canvas/RewardPanel/RewardList");
        mGame = new List<GameObject>();

        mLblTime = UnityHelper.GetLabel(transform, "Canvas/TimePanel/LabelTime");
        mLblBtnReward = mBtnReward.GetComponentInChildren<UILabel>();

        UILabel lblDesc = UnityHelper.GetLabel(transform, "Canvas/LabelDesc");
        lblDesc.text = "[4e2f0a]距離下一次領取獎勵還有：";
        lblDesc.MakePixelPerfect();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The model is only set in Start, so this skips cleanup when Start never ran, and clearing
        // it stops a second pass from unregistering again.
        if (mOnlineRewardModel != null)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);

            mOnlineRewardModel.RemoveObserver("GetOnlineAwardListResult", OnGetOnlineAwardListResult);
            mOnlineRewardModel.RemoveObserver("GetOnlineAwardGiveResult", OnGetOnlineAwardGiveResult);
            mOnlineRewardModel = null;
        }
    }

    private void OnGetOnlineAwardGiveResult(object data)
    {
        // The claim result's data is ignored; a successful claim simply closes the popup.
        OnClickClose();

        CityModel model = ModelManager.GetModel<CityModel>();
        model.UpdateVisible("OnlineReward", false);
    }

    private void OnClickClose()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        GameObject.Destroy(gameObject);
    }

    private void OnClickReward()
    {
        AudioManager.GetInstance().PlaySound("normal_button");

        ASObject obj = new ASObject();
        // The claim request carries only the id from the latest list result.
        obj["id"] = mData.id;

        mOnlineRewardModel.DoGetOnlineAwardGiveRequest(obj);
    }

    private void OnGetOnlineAwardListResult(object data)
    {
        mData = (OnlineRewardVO)data;
        CommitData();
    }

    private void CommitData()
    {
        if (mData != null)
        {
            // Removed before it may be added again, so a repeated list result never leaves two
            // handlers each decrementing reward_cd every second.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);

            mLblTime.text = "[4e2f0a]" + SetLeftTime(mData.reward_cd);
            mLblTime.MakePixelPerfect();

            if (mData.reward_cd > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
            }

            // 0：表示無法領取
            // 1：可以領取
            // 2：顯示完成
            switch (mData.action)
            {
                case 0:
                    mBtnReward.isEnabled = false;
                    mLblBtnReward.color = Color.white;
                    break;
                case 1:
                    mBtnReward.isEnabled = true;
                    mLblBtnReward.color = Color.yellow;
                    break;
                case 2:
                    // Action 2 leaves the button's enabled state and label colour unchanged.
                    break;
            }

            // Destroys the previous result's rows; without this each list result would append
            // another set to the grid.
            for (int i = 0; i < mGame.Count; i++)
            {
                GameObject.Destroy(mGame[i].gameObject);
            }
            mGame.Clear();

            GameObject shedule = AssetManager.LoadAtControls("GoodsItemRenderer");

            for (int i = 0; i < mData.online_award.Count; i++)
            {
                GameObject shedule2 = GameObject.Instantiate(shedule) as GameObject;
                shedule2.transform.parent = mRewards.transform;
                shedule2.transform.localScale = Vector3.one;

                UIGoodsItemRenderer mItem = shedule2.GetComponent<UIGoodsItemRenderer>();

                // Rows with bid 9 get their ctype forced to "resource" before ToValue, which
                // changes the entry inside mData itself.
                if (mData.online_award[i].bid == 9)
                {
                    mData.online_award[i].ctype = "resource";
                }
                mItem.Data = mData.online_award[i].ToValue();
                mItem.eventHandler = OnClickItem;

                mGame.Add(shedule2);
            }
            // Asks the UIGrid to lay out the new children on its next update.
            mRewards.repositionNow = true;
        }
    }

    private void TimeHandler()
    {
        // Counts down one second per call. At zero it enables claiming whatever action said and
        // unregisters itself, so the label stops at 00:00:00.
        mData.reward_cd--;
        mLblTime.text = "[4e2f0a]" + SetLeftTime(mData.reward_cd);
        mLblTime.MakePixelPerfect();

        if (mData.reward_cd <= 0)
        {
            mBtnReward.isEnabled = true;
            mLblBtnReward.color = Color.yellow;

            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        } 
    }

    private string SetLeftTime(int time)
    {
        // Splits seconds into zero-padded hours:minutes:seconds. For example, 3725 gives 1 h, 62 %
        // 60 = 2 min and 5 s, so "01:02:05"; hours of 100 or more print all their digits.
        int hours = time / 3600;
        int minutes = (time / 60) % 60;
        int seconds = time % 60;
        string str = string.Empty;
        if (hours < 10)
        {
            str += "0";
        }
        str = str + hours + ":";
        if (minutes < 10)
        {
            str += "0";
        }
        str = str + minutes + ":";
        if (seconds < 10)
        {
            str += "0";
        }
        str += seconds;

        return str;
    }

    private void OnClickItem(string type, object data)
    {
        // Only "clickGoodsItem" events with data open the item detail; anything else is ignored.
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
            return;
        }
    }
}
