/*
 * A battle record row showing when the record happened, its text and a fixed title. CommitData
 * turns data.mtime into local time through TimeHelper and shows 今天 in green for today, otherwise
 * the number of whole days between the record date and today.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class UIWarFamilyBattleRecordItemRenderer : UIItemRenderer
{
    public UIWarFamilyBattleRecordItemRenderer() {
    }

    protected override void Start()
    {
        mLblTime = UnityHelper.GetLabel(transform, "Time");
        mLblInfo = UnityHelper.GetLabel(transform, "Info");
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        base.Start();
    }

    protected override void CommitData()
    {
        WarBattleRecordValue data = mData as WarBattleRecordValue;

        if (data == null)
        {
            return;
        }

        DateTime date = TimeHelper.GetTime(data.mtime).ToLocalTime();
        // Compares calendar dates, so a record from late last night counts as one day ago.
        if (date.Date == DateTime.Now.Date)
        {
            // NGUI colour markup: [00FF00] starts green and [-] restores the previous colour.
            mLblTime.text = "[00FF00]今天[-]";
        }
        else
        {
            mLblTime.text = "[00FF00]" + GetDiffDays(DateTime.Now.Date, date.Date) + "[-]";
        }
        mLblInfo.text = data.content;
        mLblTitle.text = "戰鬥記入";
        base.CommitData();
    }

    /// <summary>
    /// Takes the absolute value of the whole days between the two dates, so argument order does not
    /// matter: today the 10th and a record on the 7th give -3 and the text "3天前". A future date
    /// also shows as "N天前".
    /// </summary>
    public string GetDiffDays(DateTime bDate, DateTime eDate)
    {
        TimeSpan result;
        result = new TimeSpan();
        result = eDate - bDate;
        return Math.Abs((int)result.TotalDays) + "天前";
    }

    private UILabel mLblTime;
    private UILabel mLblTitle;
    private UILabel mLblInfo;
}
