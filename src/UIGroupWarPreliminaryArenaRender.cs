using UnityEngine;

/// <summary>
/// One arena of the guild war preliminaries. Data is a GroupWarReportValue: both fighters (name,
/// guild, hp bar) and, once the fight is decided (wside 1 attacker, 2 defender), the winner mark. The
/// fight shows as a countdown; when it reaches zero the arena shakes the scene ("ShakeScene") and
/// reports "MatchFinish" through onTrigger. "Check" raises "CheckReport" with the report. Finish
/// clears the arena.
/// </summary>
public class UIGroupWarPreliminaryArenaRender : UIItemRenderer
{
    private UILabel mAttacker;
    private UILabel mDefender;
    private UISlider mAttackerHp;
    private UISlider mDefenderHp;
    private UILabel mTime;
    private GameObject mAttackerWin;
    private GameObject mDefenderWin;
    private GameObject mContent;

    protected override void Start()
    {
        Find();
        EventDelegate.Add(UnityHelper.GetButton(transform, "Content/Check").onClick, OnCheck);
        base.Start();
    }

    private void Find()
    {
        if (mContent != null)
        {
            return;
        }
        mContent = UnityHelper.GetObject(transform, "Content");
        mAttacker = UnityHelper.GetLabel(mContent, "Attacker/Name");
        mDefender = UnityHelper.GetLabel(mContent, "Defender/Name");
        mAttackerHp = UnityHelper.Get<UISlider>(mContent, "Attacker/Hp");
        mDefenderHp = UnityHelper.Get<UISlider>(mContent, "Defender/Hp");
        mAttackerWin = UnityHelper.GetObject(mContent, "Attacker/Win");
        mDefenderWin = UnityHelper.GetObject(mContent, "Defender/Win");
        mTime = UnityHelper.GetLabel(transform, "Time");
    }

    protected override void CommitData()
    {
        GroupWarReportValue value = mData as GroupWarReportValue;
        if (value == null)
        {
            return;
        }
        mContent.SetActive(true);
        mAttacker.text = value.akinfo.fname + "\n" + value.akinfo.name;
        mDefender.text = value.dfinfo.fname + "\n" + value.dfinfo.name;
        mAttackerHp.value = value.akinfo.maxhp > 0 ? (float)value.akinfo.curhp / value.akinfo.maxhp : 0f;
        mDefenderHp.value = value.dfinfo.maxhp > 0 ? (float)value.dfinfo.curhp / value.dfinfo.maxhp : 0f;
        mAttackerWin.SetActive(value.wside == 1);
        mDefenderWin.SetActive(value.wside == 2);
    }

    public void SetCountTime(int seconds)
    {
        Find();
        mTime.text = seconds > 0 ? TimeHelper.GetStringToChinese(seconds) : string.Empty;
        if (seconds == 0 && onTrigger != null)
        {
            onTrigger("ShakeScene", null);
            onTrigger("MatchFinish", mData);
        }
    }

    public void Finish()
    {
        Find();
        mData = null;
        mContent.SetActive(false);
        mTime.text = string.Empty;
    }

    private void OnCheck()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null && mData != null)
        {
            eventHandler("CheckReport", mData);
        }
    }
}
