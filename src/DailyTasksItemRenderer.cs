using UnityEngine;

/// <summary>
/// One daily task of the missions screen (BecomeStrongController, tab "每日任務"). Data is its List_taskValue, shown
/// through its XmlEveryday row: the task, its progress num/mission_limit, and by finish (0 under way, 1 done, 2
/// claimed) the "Go" button (raises "Jump_module" with the XmlEveryday row), the "Receive" button (raises
/// "Receive_awards" with the task) or the claimed mark.
/// </summary>
public class DailyTasksItemRenderer : UIItemRenderer
{
    private UILabel mInfo;
    private UILabel mProgress;
    private UIButton mGo;
    private UIButton mReceive;
    private GameObject mClaimed;

    protected override void Start()
    {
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
            XmlEveryday xml = XmlModel.Get<XmlEveryday>(value.id);
            mInfo.text = xml.mission_info;
            mProgress.text = value.num + "/" + xml.mission_limit;
            mGo.gameObject.SetActive(value.finish == 0);
            mReceive.gameObject.SetActive(value.finish == 1);
            mClaimed.SetActive(value.finish == 2);
        }
    }

    private void OnClickGo()
    {
        if (eventHandler != null)
        {
            eventHandler("Jump_module", XmlModel.Get<XmlEveryday>((mData as List_taskValue).id));
        }
    }

    private void OnClickReceive()
    {
        if (eventHandler != null)
        {
            eventHandler("Receive_awards", mData);
        }
    }
}
