/*
 * Offers up to three exploration durations taken from all XmlExploreCost rows. CommitData labels
 * each Time button with its hours and price, and a click sends the chosen row's Length through
 * onTrigger as DoExplore.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIExploreTimeSelector : UIScriptBehaviour
{
    private UILabel[] mTimes;

    private List<XmlExploreCost> mXmls;
	
	protected override void Start()
	{
        mTimes = new UILabel[3];
        for (int i = 1; i <= 3; i++)
        {
            UIButton btn = UnityHelper.GetButton(transform, "Time" + i);
            mTimes[i - 1] = UnityHelper.GetLabel(btn, "Label");
            EventDelegate.Add(btn.onClick, OnClickTime);
        }

        UIButton btnClose = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(btnClose.onClick, OnClickClose);

        mXmls = XmlModel.GetAll<XmlExploreCost>();
        
		base.Start();
	}
	
	protected override void CommitData()
	{
        for (int i = 0; i < mXmls.Count; i++)
        {
            if (i < mTimes.Length)
            {
                // Length is divided by 3600 as seconds and truncated, so 7200 shows 2 hours; the
                // third comma field of price is shown when present, otherwise the free label.
                int hour = mXmls[i].Length / 3600;
                string cost = "免費";
                string[] tmp = mXmls[i].price.Split(',');
                if (tmp.Length >= 3)
                {
                    cost = tmp[2];
                }
                mTimes[i].text = "探索" + hour + "小時     " + cost;
            }
        }
	}

    private void OnClickTime()
    {
        string name = UIButton.current.name;
        // Buttons are named Time1 to Time3, so the digit selects row idx-1; the idx <= Count check
        // ignores buttons that have no row.
        int idx = int.Parse(name.Replace("Time", string.Empty));

        if (onTrigger != null && idx <= mXmls.Count)
        {
            onTrigger("DoExplore", mXmls[idx - 1].Length);
        }
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
