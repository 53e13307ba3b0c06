using UnityEngine;

/// <summary>
/// A guild holding a place in the guild war final. Data is a GroupWarGroupInfoValue: its pattern,
/// family name and server (platform id). SetUnknown shows "?" while the holder is not known yet;
/// SetNormal shows the holder.
/// </summary>
public class UIGroupWarFinalGroupRender : UIItemRenderer
{
    private UIPatternItemRenderer mPattern;
    private UILabel mName;
    private UILabel mServer;
    private GameObject mUnknown;

    protected override void Start()
    {
        Find();
        base.Start();
    }

    private void Find()
    {
        if (mName == null)
        {
            mPattern = UnityHelper.Get<UIPatternItemRenderer>(transform, "PatternItemRenderer");
            mName = UnityHelper.GetLabel(transform, "Name");
            mServer = UnityHelper.GetLabel(transform, "Server");
            mUnknown = UnityHelper.GetObject(transform, "Unknown");
        }
    }

    protected override void CommitData()
    {
        GroupWarGroupInfoValue info = mData as GroupWarGroupInfoValue;
        if (info != null)
        {
            mPattern.Data = info.pattern;
            mName.text = info.family_name;
            mServer.text = info.platformid;
        }
    }

    public void SetNormal()
    {
        Find();
        mUnknown.SetActive(false);
        mPattern.gameObject.SetActive(true);
    }

    public void SetUnknown()
    {
        Find();
        mUnknown.SetActive(true);
        mPattern.gameObject.SetActive(false);
        mName.text = "?";
        mServer.text = string.Empty;
    }
}
