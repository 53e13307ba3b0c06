/*
 * Runs a self-scrolling strip of hero-show reward items together with countdown and claim-status
 * labels. Start pools eight item renderers under a hidden UIWrapContent. CommitData, given a
 * HeroShowActivityRewardVO in mData, fills mCollection, shows the grid and starts TimeHandler,
 * which drifts the panel left. Depending on cget, it then either starts the per-second
 * ActivityTimeHandler countdown or sets the claimable or all-claimed text.
 */
using UnityEngine;

public class HeroShowBtnController : UIScriptBehaviour
{
    UIPanel mPnl;
    UIWrapContent mGrid;
    ListCollection mCollection;
    UILabel mLblTime;

    UIButton mBtnArrow;
    UILabel mLblBtnTime;
    /// <summary>
    /// Target x for the scroll panel; TimeHandler lowers it by one each tick, so the strip keeps
    /// sliding left.
    /// </summary>
    int mMoveVal;

    protected override void Start()
    {
        mPnl = UnityHelper.Get<UIPanel>(transform, "Bg/ScrollView");
        mCollection = new ListCollection();
        mGrid = UnityHelper.Get<UIWrapContent>(transform, "Bg/ScrollView/Grid");
        mGrid.gameObject.SetActive(false);
        

        // These are eight pooled renderers that UIWrapContent reuses through OnInitBody, so their
        // count need not match the reward count.
        for (int i = 0; i < 8; i++)
        {
            GameObject itemGo = AssetManager.LoadAtControls("GoodsItemRenderer");
            NGUITools.AddChild(mGrid.gameObject, itemGo);
        }
        mGrid.onInitializeItem = OnInitBody;

        mLblTime = UnityHelper.GetLabel(transform, "Bg/Label");
        mLblTime.text = string.Empty;
        mLblTime.MakePixelPerfect();

        mBtnArrow = UnityHelper.GetButton(transform, "BtnArrow");
        EventDelegate.Add(mBtnArrow.onClick, OnClickArrow);

        mLblBtnTime = UnityHelper.GetLabel(transform, "Label");
        mLblBtnTime.text = string.Empty;
        mLblBtnTime.MakePixelPerfect();
        base.Start();
    }

    void OnClickBg()
    {
        ModuleManager.Show("HeroShowActivity");
    }

    /// <summary>
    /// Both timers live in the shared UpdateManager, so they are removed here to stop them firing
    /// after this object is gone.
    /// </summary>
    void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        UpdateManager.GetInstance().RemoveTimerHandler(ActivityTimeHandler);
    }

    void OnClickArrow()
    {

    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            HeroShowActivityRewardVO acVo = (HeroShowActivityRewardVO)mData;
            mCollection.Clear();
            for (int i = 0; i < acVo.listRes.Count; i++)
            {
                mCollection.Add(acVo.listRes[i].ToValueByBID());
            }

            mGrid.gameObject.SetActive(true);
            mGrid.SortBasedOnScrollMovement();
            mMoveVal = (int)mPnl.transform.localPosition.x;
            // Removing first leaves a single scroll timer even if CommitData runs more than once.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 0.001f, -1);

            // Cleared up front, so a cget of 2 or any other value leaves the button label blank.
            mLblBtnTime.text = string.Empty;
            UpdateManager.GetInstance().RemoveTimerHandler(ActivityTimeHandler);
            // Countdown case: both labels show ctime, and ActivityTimeHandler counts it down once
            // a second.
            if (acVo.heroShowOnlineVO.cget == 0)
            {
                mLblTime.text = "[ffff00]" + TimeHelper.GetString(acVo.heroShowOnlineVO.ctime) + "後可領取";
                UpdateManager.GetInstance().RemoveTimerHandler(ActivityTimeHandler);
                UpdateManager.GetInstance().AddTimerHandler(ActivityTimeHandler, 1.0f, -1);
                mLblBtnTime.text = "[ffff00]" + TimeHelper.GetString(acVo.heroShowOnlineVO.ctime);
            }
            if (acVo.heroShowOnlineVO.cget == 1)
            {
                mLblTime.text = "[00ff00]點選可領取神祕獎勵";
                mLblBtnTime.text = "[00ff00]可領取";
            }
            if (acVo.heroShowOnlineVO.cget == 2)
            {
                mLblTime.text = "今日獎勵已領完";
            }
            mLblTime.MakePixelPerfect();
            mLblBtnTime.MakePixelPerfect();
        }
    }

    void ActivityTimeHandler()
    {
        HeroShowActivityRewardVO acVo = (HeroShowActivityRewardVO)mData;
        // Decrements ctime inside mData itself, so the stored VO tracks the remaining time.
        // Example: ctime 2 shows 1 after one tick and 0 after the next, at which point both labels
        // switch to the claimable text and the timer unregisters itself.
        acVo.heroShowOnlineVO.ctime --;
        mLblTime.text = "[ffff00]" + TimeHelper.GetString(acVo.heroShowOnlineVO.ctime) + "後可領取";
        mLblBtnTime.text = "[ffff00]" + TimeHelper.GetString(acVo.heroShowOnlineVO.ctime);
        if (acVo.heroShowOnlineVO.ctime == 0)
        {
            mLblTime.text = "[00ff00]點選可領取神祕獎勵";
            mLblBtnTime.text = "[00ff00]可領取";
            UpdateManager.GetInstance().RemoveTimerHandler(ActivityTimeHandler);
        }
        mLblTime.MakePixelPerfect();
        mLblBtnTime.MakePixelPerfect();
    }

    void TimeHandler()
    {
        mMoveVal--;
        // SpringPanel eases toward each new x with strength 8, which smooths the one-pixel steps.
        SpringPanel.Begin(mPnl.gameObject, new Vector3(mMoveVal, mPnl.transform.localPosition.y), 8);
    }

    void OnInitBody(GameObject go, int wrapIndex, int realIndex)
    {
        // Guards the modulo below against a zero count, which would throw.
        if (mCollection.Count != 0)
        {
            // C# % keeps the sign, so a negative result is shifted up. Example: with 5 items, a
            // realIndex of -7 gives -2 and then 3.
            int realCount = realIndex % mCollection.Count;
            if (realCount < 0)
            {
                realCount += mCollection.Count;
            }

            UIGoodsItemRenderer item = go.GetComponent<UIGoodsItemRenderer>();
            item.Data = mCollection[realCount];
            go.GetComponent<BoxCollider>().enabled = false;
        }
    }

}
