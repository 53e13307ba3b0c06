/*
 * Shows famous-hall entries as a horizontal carousel of three item renders. Setting Data stores
 * the list and, once Start has run, CommitData fills the three items, using the first entry for
 * any missing slot, and registers UpdateTimer with UpdateManager. A missing or empty list shows
 * the Tips3 label instead. Each tick moves every item 1 unit left. An item at or past -600 jumps
 * to 600 and takes the entry that follows the item ahead of it, wrapping to the first. Clicking
 * the overlay pauses or resumes the movement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Arena;


public class HeroRankFamousContrller : Controller
{

    private UILabel mLblTips2;

    private UILabel mLblTips3;

    private UIListContent mListContent;

    private GameObject mGoTweenView;

    private UIHeroRankFamousItemRender mItem1;
    private UIHeroRankFamousItemRender mItem2;
    private UIHeroRankFamousItemRender mItem3;
    private TweenPosition tween;
    private object mData;

    private bool mIsInit;

    private int mTime;
    private bool mIsRolling = true;

    public HeroRankFamousContrller()
        : base()
    {

    }

	protected override void Start()
	{
        UIEventListener.Get(UnityHelper.GetObject(transform, "Overlay")).onClick = OnClick;
        UnityHelper.GetLabel(transform, "Tips").text = "上週英雄排位S級英雄將會進入名人堂";
        mLblTips2 = UnityHelper.GetLabel(transform, "Tips2");
        mLblTips3 = UnityHelper.GetLabel(transform, "Tips3");
        mLblTips2.text = "任意點選開始/停止滾動";
        mLblTips3.text = "嘗未決出名人堂人選";
        mGoTweenView = UnityHelper.GetObject(transform, "TweenView");
       

        mItem1 = UnityHelper.Get<UIHeroRankFamousItemRender>(mGoTweenView, "Item1");
        mItem2 = UnityHelper.Get<UIHeroRankFamousItemRender>(mGoTweenView, "Item2");
        mItem3 = UnityHelper.Get<UIHeroRankFamousItemRender>(mGoTweenView, "Item3");

        UIButton btn_close = UnityHelper.GetButton(transform, "Close");
        if (btn_close != null)
        {
            EventDelegate.Add(btn_close.onClick, () =>
            {
                this.gameObject.SetActive(false);
            });
        }
        // Data set before Start was only stored; it is committed here once the items have been
        // found.
        if (!mIsInit && mData != null)
        {
            CommitData();
        }
        mIsInit = true;
        base.Start();
	}

    private void CommitData()
    {
        if (mData == null)
        {
            return;
        }
        List<HeroRankFamousItemValue> list = mData as List<HeroRankFamousItemValue>;
        if (list != null && list.Count > 0)
        {
            mItem1.Data = list[0];
            if (list.Count > 1)
            {
                mItem2.Data = list[1];
                
            }
            else
            {
                mItem2.Data = list[0];
            }
            if (list.Count > 2)
            {
                mItem3.Data = list[2];
            }
            else
            {
                mItem3.Data = list[0];
            }
           
            mLblTips3.gameObject.SetActive(false);
            // The handler is removed before it is added again, so repeated commits keep a single
            // ticking handler.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
            UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 0.002F, -1);
        }
        else
        {
            mLblTips3.gameObject.SetActive(true);
        }
    }

    void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
    }


    /// <summary>
    /// Only false has an effect, stopping the ticks; true does nothing, and ticking restarts only
    /// through CommitData.
    /// </summary>
    public void SetUpdateTimerStatue(bool status)
    {
        if (!status)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        }
    }

    private void Handler(string name, object data)
    {
    }

    private void OnFinishTween1()
    {
        mItem1.transform.localPosition = new Vector3(600, 0);
        List<HeroRankFamousItemValue> list = mData as List<HeroRankFamousItemValue>;
        // Example with three entries: if Item3 shows index 2, Item1 takes list[2]; if it shows
        // index 3, then 3 + 1 > 3 and Item1 wraps to list[0].
        if ((mItem3.Data as HeroRankFamousItemValue).index+1 > list.Count)
        {
            mItem1.Data = list[0];
        }
        else
        {
            mItem1.Data = list[(mItem3.Data as HeroRankFamousItemValue).index];
        }
    }


    private void OnFinishTween2()
    {
        mItem2.transform.localPosition = new Vector3(600, 0);
        List<HeroRankFamousItemValue> list = mData as List<HeroRankFamousItemValue>;
        if ((mItem1.Data as HeroRankFamousItemValue).index + 1 > list.Count)
        {
            mItem2.Data = list[0];
        }
        else
        {
            mItem2.Data = list[(mItem1.Data as HeroRankFamousItemValue).index];
        }
    }


    private void OnFinishTween3()
    {
        mItem3.transform.localPosition = new Vector3(600, 0);
        List<HeroRankFamousItemValue> list = mData as List<HeroRankFamousItemValue>;
        if ((mItem2.Data as HeroRankFamousItemValue).index + 1 > list.Count)
        {
            mItem3.Data = list[0];
        }
        else
        {
            mItem3.Data = list[(mItem2.Data as HeroRankFamousItemValue).index];
        }
    }

    private void UpdateTimer()
    {
        if (!mIsRolling)
        {
            return;
        }
        // Each recycled item refills from the one ahead of it: Item1 from Item3, Item2 from Item1
        // and Item3 from Item2.
        if (mItem1.transform.localPosition.x <= - 600)
        {
            OnFinishTween1();
        }
        if (mItem2.transform.localPosition.x <= -600)
        {
            OnFinishTween2();
        }
        if (mItem3.transform.localPosition.x <= -600)
        {
            OnFinishTween3();
        }
        // Each tick moves every item 1 unit left and resets y to 0.
        mItem1.transform.localPosition = new Vector3(mItem1.transform.localPosition.x - 1,0);
        mItem2.transform.localPosition = new Vector3(mItem2.transform.localPosition.x - 1, 0);
        mItem3.transform.localPosition = new Vector3(mItem3.transform.localPosition.x - 1, 0);
    }

    private void OnClick(GameObject go)
    {
        // The timer stays registered while paused; UpdateTimer returns early until the next click.
        mIsRolling = !mIsRolling;
    }

    public object Data
    {
        get
        {
            return mData;
        }
        // The list is only stored before Start; after that, each assignment refills the items and
        // restarts the ticks.
        set
        {
            mData = value;
            if (mIsInit)
            {
                CommitData();
            }
        }
    }
}
