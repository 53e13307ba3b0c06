using UnityEngine;

/// <summary>
/// Battle news of the guild war preliminaries. A tap on the bar asks for the report of the day
/// (day -1: none, the bar does nothing) and opens the news panel, raising "Show"; closing it raises
/// "Hide". The panel lists the report lines (reportDataVO).
/// </summary>
public class GroupWarMessager : UIScriptBehaviour
{
    public int day = -1;

    private GroupWarModel mModel;
    private GameObject mPanel;
    private UILabel mReport;

    protected override void Start()
    {
        mPanel = UnityHelper.GetObject(transform, "Panel");
        mReport = UnityHelper.GetLabel(mPanel, "Report");
        mPanel.SetActive(false);
        UIEventListener.Get(UnityHelper.GetObject(transform, "Bar")).onClick = OnClickBar;
        EventDelegate.Add(UnityHelper.GetButton(mPanel, "Close").onClick, OnClose);
        mModel = ModelManager.GetModel<GroupWarModel>();
        mModel.AddObserver("GetMessageSucceed", OnMessage);
        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetMessageSucceed", OnMessage);
        }
    }

    private void OnClickBar(GameObject go)
    {
        if (day < 0)
        {
            return;
        }
        AudioManager.PlayButtonSound();
        mModel.DoGetMessage(day, 0, 0);
    }

    private void OnMessage(object data)
    {
        mData = data;
        InvalidNow();
        mPanel.SetActive(true);
        if (onTrigger != null)
        {
            onTrigger("Show", null);
        }
    }

    protected override void CommitData()
    {
        GroupWarMessageValue value = mData as GroupWarMessageValue;
        if (value != null && value.reportDataVO != null)
        {
            mReport.text = string.Join("\n", value.reportDataVO);
        }
    }

    private void OnClose()
    {
        mPanel.SetActive(false);
        if (onTrigger != null)
        {
            onTrigger("Hide", null);
        }
    }
}
