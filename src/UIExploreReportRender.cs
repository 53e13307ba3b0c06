/*
 * Renders one battle report: the time of day, the kind of battle, a win or lose sprite and the
 * heads of both sides. Clicking Check raises "DoCheckReport" with the report.
 */
using UnityEngine;

public class UIExploreReportRender : UIItemRenderer
{
    private UILabel mTime;
    private UILabel mType;
    private UISprite mResult;
    private UIExploreHeadRender mAttacker;
    private UIExploreHeadRender mDefender;

    protected override void Start()
    {
        mTime = UnityHelper.GetLabel(transform, "Title/Time");
        mType = UnityHelper.GetLabel(transform, "Title/Type");
        mResult = UnityHelper.GetSprite(transform, "Result");
        mAttacker = UnityHelper.Get<UIExploreHeadRender>(transform, "Attacker");
        mDefender = UnityHelper.Get<UIExploreHeadRender>(transform, "Defender");

        UIButton button = UnityHelper.GetButton(transform, "Check");
        EventDelegate.Add(button.onClick, OnClickCheck);

        base.Start();
    }

    protected override void CommitData()
    {
        ExploreReportValue item = mData as ExploreReportValue;
        if (item != null)
        {
            System.DateTime time = TimeHelper.GetTime(item.btime);
            // Each field has two digits, so 9:05:03 shows as "09:05:03"; the date part is dropped.
            string content = string.Format("{0:00}:{1:00}:{2:00}", time.Hour, time.Minute, time.Second);

            mTime.text = "發生於" + content;
            // etype 3 is labelled a boss fight, and any other value a player raid.
            mType.text = (item.etype == 3) ? "BOSS戰鬥" : "玩家搶奪";

            mResult.spriteName = (item.win == 1) ? "win" : "lose";

            // Both heads get the same report, and each one's type field decides which side it
            // reads.
            mAttacker.Data = item;
            mDefender.Data = item;
        }
    }

    private void OnClickCheck()
    {
        if (eventHandler != null)
        {
            eventHandler("DoCheckReport", mData);
        }
    }
}
