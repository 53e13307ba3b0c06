using UnityEngine;

/// <summary>
/// One achievement of the missions screen (BecomeStrongController, tab "成就"). Data is its List_taskValue, shown
/// through its XmlAchievement row: title, description, progress num/task (task is the stage now aimed at), and by
/// finish (0 under way, 1 reached, 2 claimed) the "Go" button (raises "Jump_module" with the XmlAchievement row), the
/// "Receive" button (raises "Receive_achievement_awards" with the achievement) or the claimed mark.
/// </summary>
public class AchievementItemRenderer : UIItemRenderer
{
    private UILabel mTitle;
    private UILabel mInfo;
    private UILabel mProgress;
    private UIButton mGo;
    private UIButton mReceive;
    private GameObject mClaimed;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mInfo = UnityHelper.GetLabel(transform, "Info");
        mProgress = UnityHelper.GetLabel(transform, "Progress");
        mGo = UnityHelper.GetButton(transform, "Go");
        mReceive = UnityHelper.GetButton(transform, "Receive");
        mClaimed = UnityHelper.GetObject(transform, "Claimed");
        EventDelegate.Add(mGo.onClick, OnClickGo);
        EventDelegate.Add(mReceive.onClick, OnClickReceive);
        base.Start();
    }

    protected override void CommitData()
    {
        List_taskValue value = mData as List_taskValue;
        if (value != null)
        {
            XmlAchievement xml = XmlModel.Get<XmlAchievement>(value.id);
            mTitle.text = xml.title;
            mInfo.text = xml.achievement_info;
            mProgress.text = value.num + "/" + value.task;
            mGo.gameObject.SetActive(value.finish == 0);
            mReceive.gameObject.SetActive(value.finish == 1);
            mClaimed.SetActive(value.finish == 2);
        }
    }

    private void OnClickGo()
    {
        if (eventHandler != null)
        {
            eventHandler("Jump_module", XmlModel.Get<XmlAchievement>((mData as List_taskValue).id));
        }
    }

    private void OnClickReceive()
    {
        if (eventHandler != null)
        {
            eventHandler("Receive_achievement_awards", mData);
        }
    }
}
