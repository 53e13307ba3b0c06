/*
 * Runs a quantity picker for buying one shop entry. The Data setter stores a SundriesShopItemValue
 * and marks it dirty, and the next Update calls CommitData, which sets the cap mMax from hnum and
 * fills in the gold total. The minus, plus and ±10 buttons and typed input all keep the count as
 * text in mInput and then call ChangeGoldNum to recompute gold × count. Yes writes the count into
 * the item's changeNum and passes the item to eventHandler as "ConfirmBuySundriesShop". Yes, No
 * and Close each hide the window and reset the count to 1.
 */
using UnityEngine;
using System;

public class SundriesShopBuyWin : MonoBehaviour
{
    /// <summary>
    /// Receives the confirmed purchase; OnYes calls it directly, so it must be assigned before the
    /// player can press Yes.
    /// </summary>
    public TypeEventHandler eventHandler;

    #region Member

    private UIButton mCloseBtn;

    private UILabel mHasNum;

    private UISprite mCanvas;

    private UILabel mCenterLabel;

    private UIInput mInput;
    private UIButton mMinusBtn;
    private UIButton mAddBtn;
    private UIButton mMinusTenBtn;
    private UIButton mAddTenBtn;

    private UILabel mGoldNum;

    private UIButton mYesBtn;

    private UIButton mNoBtn;

    private XmlItemShop mItemShop;
    private UILabel mInfoLabel;

    #endregion

	#region Data
	
	/// <summary>
	/// Dirty flag set by the Data setter and cleared by Update, so several sets within one frame
	/// lead to a single CommitData.
	/// </summary>
	private bool mInvalidData;

    private object mData;

    /// <summary>
    /// Largest allowed count, copied from hnum on each commit; it bounds OnAdd, OnAddTen and
    /// OnInput and is 0 until the first commit.
    /// </summary>
    private long mMax;
	
	#endregion

    void Start()
    {
        mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
        mCanvas = UnityHelper.GetSprite(transform, "Canvas");
        mHasNum = UnityHelper.GetLabel(mCanvas, "HasNum");
        mCenterLabel = UnityHelper.GetLabel(mCanvas, "CenterLabel");
        Transform inputMenu = UnityHelper.Get<Transform>(mCanvas, "InputMenu");
        mInput = UnityHelper.Get<UIInput>(inputMenu, "Input");
        // The count starts at 1, and every handler below parses this text as an integer.
        mInput.value = "1";
        mMinusBtn = UnityHelper.GetButton(inputMenu, "MinusBtn");
        mAddBtn = UnityHelper.GetButton(inputMenu, "AddBtn");
        mMinusTenBtn = UnityHelper.GetButton(inputMenu, "MinusTenBtn");
        mAddTenBtn = UnityHelper.GetButton(inputMenu, "AddTenBtn");
        mGoldNum = UnityHelper.GetLabel(mCanvas, "GoldNum");
        mYesBtn = UnityHelper.GetButton(transform, "YesBtn");
        mNoBtn = UnityHelper.GetButton(transform, "NoBtn");
        mInfoLabel = UnityHelper.GetLabel(mCanvas, "InfoLabel");

        EventDelegate.Add(mCloseBtn.onClick, OnClose);
        EventDelegate.Add(mMinusBtn.onClick, OnMinus);
        EventDelegate.Add(mAddBtn.onClick, OnAdd);
        EventDelegate.Add(mMinusTenBtn.onClick, OnMinusTen);
        EventDelegate.Add(mAddTenBtn.onClick, OnAddTen);
        EventDelegate.Add(mYesBtn.onClick, OnYes);
        EventDelegate.Add(mNoBtn.onClick, OnNo);
        EventDelegate.Add(mInput.onChange, OnInput);

    }

	void Update()
	{
		if(mInvalidData)
		{
			mInvalidData = false;
			CommitData();
		}
	}

	void CommitData()
	{
		if (mData != null)
		{
            SundriesShopItemValue vo = mData as SundriesShopItemValue;
            // Total is unit gold times the current count, e.g. 25 gold × 4 = 100.
            mGoldNum.text = (vo.gold * int.Parse(mInput.value)).ToString();
            mMax = vo.hnum;
		}
	}
	
	public object Data
	{
		set
		{
			mData = value;
			mInvalidData = true;
		}
	}

    #region Func

    private void OnClose()
    {
        mInput.value = "1";
        gameObject.SetActive(false);
    }

    private void OnMinus()
    {
        // The count never drops below 0: a count of 0 stays at 0.
        if (int.Parse(mInput.value) > 0)
        {
            mInput.value = (int.Parse(mInput.value) - 1).ToString();
        }
        else
        {
            mInput.value = "0";
        }
        ChangeGoldNum();
    }

    private void OnAdd()
    {
        // Adds one only while the count is below mMax, e.g. a count of 9 with mMax 9 stays at 9.
        if (int.Parse(mInput.value) < this.mMax)
        {
            mInput.value = (int.Parse(mInput.value) + 1).ToString();
        }
        ChangeGoldNum();
    }

    private void OnMinusTen()
    {
        // Counts of 10 or less go straight to 0, e.g. 7 → 0 and 15 → 5.
        if (int.Parse(mInput.value) - 10 > 0)
        {
            mInput.value = (int.Parse(mInput.value) - 10).ToString();
        }
        else
        {
            mInput.value = "0";
        }
        ChangeGoldNum();
    }

    private void OnAddTen()
    {
        // Adds 10 only while the result stays within mMax, e.g. 2 with mMax 12 → 12; otherwise the
        // else branch lands exactly on mMax, e.g. 7 with mMax 12 → 7 + (12 − 7) = 12.
        if (int.Parse(mInput.value) <= this.mMax - 10)
        {
            mInput.value = (int.Parse(mInput.value) + 10).ToString();
        }
        else
        {
            //如果大于10时，则直接加上剩余的可兑换有的数
            mInput.value = (int.Parse(mInput.value) + (this.mMax - int.Parse(mInput.value))).ToString();
        }
        ChangeGoldNum();
    }

    private void OnYes()
    {
		AudioManager.PlayButtonSound();
        SundriesShopItemValue vo = mData as SundriesShopItemValue;
        // The count is read before OnClose resets the input to "1"; reversing the two steps would
        // send 1.
        vo.changeNum = int.Parse(mInput.value);
        eventHandler("ConfirmBuySundriesShop",vo);
        OnClose();
    }

    private void OnNo()
    {
		AudioManager.PlayButtonSound();
        OnClose();
    }

    private void OnInput()
    {
        long num = 0;
        // Typed numbers are held between 0 and mMax.
        long.TryParse(mInput.value, out num);
        // E.g. "-3" → 0, and "50" with mMax 20 → 20; text that does not parse leaves num at 0.
        num = Math.Max(0L, Math.Min(num, this.mMax));
        mInput.value = num.ToString();
        ChangeGoldNum();
    }

    /// <summary>
    /// Recomputes the gold label after any count change, reading the item from mData each time.
    /// </summary>
    private void ChangeGoldNum()
    {
        SundriesShopItemValue vo = mData as SundriesShopItemValue;
        mGoldNum.text = (vo.gold * int.Parse(mInput.value)).ToString();
    }
    #endregion
}
