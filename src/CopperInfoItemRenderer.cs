/*
 * Shows one titled information row whose description is either plain text or, when the item's
 * "index" is 2, a count shown as hh:mm:ss that ticks down. CommitData reads "index", "desc" and
 * "tittle" from an ASObject. For index 2 it stores the count and registers TimeHandler.
 * TimeHandler lowers the count by one per call and redraws the label until the count reaches zero,
 * then unregisters itself.
 */
using UnityEngine;

public class CopperInfoItemRenderer : UIItemRenderer
{
    //滚动信息
    private UILabel mLblTittle;
    private UILabel mLblDesc;
    /// <summary>
    /// Seconds left for the index-2 countdown; only CommitData sets it and only TimeHandler changes
    /// it.
    /// </summary>
    private int time;
    
    protected override void Start()
    {
        mLblDesc = UnityHelper.GetLabel(transform, "Canvas/Label");
        mLblDesc.text = string.Empty;
        mLblTittle = UnityHelper.GetLabel(transform, "Tittle/Label");
        mLblTittle.text = string.Empty;

        base.Start();
    }
    void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
    }
    protected override void CommitData()
    {
        base.CommitData();

        ASObject data = (ASObject)mData;
        int index = (int)data["index"];
        // Unregistered first so that a renderer reused for new data stops counting down the
        // previous item's time.
        UpdateManager.GetInstance().RemoveTimerHandler(this.TimeHandler);
        if (index == 2)
        {
            // For index 2, "desc" holds an int rather than text.
            time = (int)data["desc"];
            mLblDesc.text = "[00ff00]" + SetLeftTime(time);
            if (time>0)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(this.TimeHandler);
                UpdateManager.GetInstance().AddTimerHandler(this.TimeHandler, 1, -1);
            }
        }
        else
        {
            mLblDesc.text = (string)data["desc"];
        }
         
        
        
        mLblDesc.MakePixelPerfect();

        
        mLblTittle.text = (string)data["tittle"];
        mLblTittle.MakePixelPerfect();
    }
    
    private void TimeHandler()
    {
        time--;
        mLblDesc.text = "[00ff00]"+SetLeftTime(time);
        mLblDesc.MakePixelPerfect();
        if (time <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(this.TimeHandler);
        }
    }
    private string SetLeftTime(int time)
    {
        // Example: 3725 gives h=1, m=62%60=2 and s=5, so "01:02:05". Each part below 10 gets a
        // leading zero, and hours of 100 or more print all their digits.
        int h = time / 3600;
        int m = time / 60 % 60;
        int s = time % 60;
        string content=string.Empty;
        
        if (h < 10)
            content +="0";
        content = content + h + ":";
        if (m < 10)
            content +="0";
        content = content + m + ":";
        if (s < 10)
            content += "0";
        content += s;
        return content;
    }
}
