/*
 * Shows a quantity picker for buying one arena exchange entry and reports the chosen count through
 * eventHandler. Setting Data stores the goods record and calls InvalidNow, and CommitData fills
 * the labels from the exchange table. CommitData also works out mMax, the largest count the player
 * can afford. The plus and minus buttons step the input text, OnChange keeps it within 1..mMax,
 * and Confirm writes the count back into the record, raises "Exchange_item_num" and hides the
 * window.
 */
using UnityEngine;

public class ArenaChangeWindowController : UIAutoCommitBehaviour
{
    private UILabel mNumber;
    private UILabel mName;
    private UIInput mInput;
    /// <summary>
    /// Upper bound for the input, set in CommitData from the record's stock and the player's
    /// reputation or medals.
    /// </summary>
    private int mMax;

    private ArenaGoodsValue mData;

    public TypeEventHandler eventHandler;
    protected override void Start()
    {
        mNumber = UnityHelper.GetLabel(transform, "Form/Number");
        mName = UnityHelper.GetLabel(transform, "Form/Name");
        mInput = UnityHelper.Get<UIInput>(transform, "Form/Input");
        UIButton mBtnReduce = UnityHelper.GetButton(transform, "Form/Reduce");
        UIButton mBtnReduceTen = UnityHelper.GetButton(transform, "Form/Reduce10");
        UIButton mBtnAdd = UnityHelper.GetButton(transform, "Form/Increase");
        UIButton mBtnAddTen = UnityHelper.GetButton(transform, "Form/Increase10");
        UIButton mBtnConfirm = UnityHelper.GetButton(transform, "Confirm");
        UIButton mBtnCancel = UnityHelper.GetButton(transform, "Cancel");
        UIButton mBtnClose = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(mInput.onChange, OnChange);
        EventDelegate.Add(mBtnReduce.onClick, OnReduce);
        EventDelegate.Add(mBtnReduceTen.onClick, OnReduce10);
        EventDelegate.Add(mBtnAdd.onClick, OnIncrease);
        EventDelegate.Add(mBtnAddTen.onClick, OnIncrease10);
        EventDelegate.Add(mBtnConfirm.onClick, OnConfirm);
        EventDelegate.Add(mBtnCancel.onClick, OnCancel);
        EventDelegate.Add(mBtnClose.onClick, OnClose);
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {

            XmlRankingExchange xmlval = XmlModel.Get<XmlRankingExchange>(mData.exid);

            // exchage_things holds comma-separated fields; the second one is the item id used for
            // the name lookup below.
            if (xmlval.exchage_things == string.Empty)
            {
                return;
            }
            string[] arry = xmlval.exchage_things.Split(',');
            XmlItemDirect info = XmlModel.Get<XmlItemDirect>(int.Parse(arry[1]));
            mNumber.text = "共可購買 [ffff00]" + mData.num + "[-] 個";
            mName.text = info.name;
            // Each commit restarts the input at one.
            mInput.value = "1";
            //首先判断声望
            if (xmlval.exchange_cost > 0)
            {
                // Reputation cost is checked first, and medal cost is used only when exchange_cost
                // is not positive. E.g. num 10, cost 30, reputation 200: 200 < 300, so mMax = 200
                // / 30 = 6 by integer division.
                if (mData.reputation >= mData.num * xmlval.exchange_cost)
                {
                    mMax = mData.num;
                }
                else
                {
                    mMax = mData.reputation / xmlval.exchange_cost;
                }
            }
            else if (xmlval.exchange_cost_hz > 0)
            {
                // Same rule with medals: mMax is the full stock if the medals cover every unit,
                // otherwise as many units as the medals buy.
                if (mData.medal >= mData.num * xmlval.exchange_cost_hz)
                {
                    mMax = mData.num;
                }
                else
                {
                    mMax = mData.medal / xmlval.exchange_cost_hz;
                }
            }
        }
    }

    private void OnChange()
    {
        // Unparsable text leaves value at 0. Min is taken before Max, so the result is at least 1
        // even when mMax is 0; e.g. "abc" gives 1, and "25" with mMax 6 gives 6.
        int value = 0;
        int.TryParse(mInput.value, out value);
        mInput.value = (Mathf.Max(Mathf.Min(value, mMax), 1)).ToString();
    }

    /// <summary>
    /// 减1按钮
    /// </summary>
    private void OnReduce()
    {
        // int.Parse throws on non-numeric text, and the 1..mMax bounds are kept only by OnChange.
        int num = int.Parse(mInput.value);

        num--;
        mInput.value = num.ToString();
    }

    /// <summary>
    /// 减10按钮
    /// </summary>
    private void OnReduce10()
    {
        int num = int.Parse(mInput.value);

        num -= 10;
        mInput.value = num.ToString();
    }

    /// <summary>
    /// 增1按钮
    /// </summary>
    private void OnIncrease()
    {
        int num = int.Parse(mInput.value);

        num++;
        mInput.value = num.ToString();
    }

    /// <summary>
    /// 增10按钮
    /// </summary>
    private void OnIncrease10()
    {
        int num = int.Parse(mInput.value);

        num += 10;
        mInput.value = num.ToString();
    }


    /// <summary>
    /// 确定按钮
    /// </summary>
    private void OnConfirm()
    {
        // Overwrites the record's num, so from here on mData.num holds the chosen count rather
        // than the stock shown in mNumber.
        int num = int.Parse(mInput.value);
        mData.num = num;
        eventHandler.Invoke("Exchange_item_num", mData);
        OnClose();
    }

    /// <summary>
    /// 取消按钮
    /// </summary>
    private void OnCancel()
    {
        OnClose();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void OnClose()
    {
        // Only deactivates the object, so the same instance and its button bindings can be shown
        // again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Write-only; replacing the record and calling InvalidNow is how this window receives its
    /// goods.
    /// </summary>
    public ArenaGoodsValue Data
    {
        set
        {
            mData = value;
            InvalidNow();
        }
    }
}
