using UnityEngine;

/// <summary>
/// Report row of GroupWarRecord; mData is a GroupWarReportValue: both fighters (guild and name)
/// and the winner mark (wside 1 attacker, 2 defender). "Check" raises "CheckReport" with the
/// report, which the record list replays.
/// </summary>
public class GroupWarBattleRecordRender : UIItemRenderer
{
    private UILabel mAttacker;
    private UILabel mDefender;
    private GameObject mAttackerWin;
    private GameObject mDefenderWin;

    protected override void Start()
    {
        mAttacker = UnityHelper.GetLabel(transform, "Attacker/Name");
        mDefender = UnityHelper.GetLabel(transform, "Defender/Name");
        mAttackerWin = UnityHelper.GetObject(transform, "Attacker/Win");
        mDefenderWin = UnityHelper.GetObject(transform, "Defender/Win");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Check").onClick, OnClickCheck);
        base.Start();
    }

    protected override void CommitData()
    {
        GroupWarReportValue value = mData as GroupWarReportValue;
        if (value != null)
        {
            mAttacker.text = value.akinfo.fname + "\n" + value.akinfo.name;
            mDefender.text = value.dfinfo.fname + "\n" + value.dfinfo.name;
            mAttackerWin.SetActive(value.wside == 1);
            mDefenderWin.SetActive(value.wside == 2);
        }
    }

    private void OnClickCheck()
    {
        if (eventHandler != null && mData != null)
        {
            eventHandler("CheckReport", mData);
        }
    }
}
