/*
 * Renders one cell of the user's plots. The sprite comes from the item's type, with an "a" suffix
 * while the plot is occupied. The label shows either "occupied" with a countdown or "unoccupied".
 * The countdown lowers end_time on the CopperUserInfoVO read from mData once per timer call until
 * it reaches zero. A click packs the cell's fields and the current user's nickname, id, level and
 * family name into a CopperPageInfoVO and raises ITEM_CLICK, unless region_id is 0.
 */
using UnityEngine;

/// <summary>
/// 铜钱域格子Item
/// </summary>
public class CopperUserInfoItemRenderer : UIItemRenderer
{

    //格子按钮
    private UISprite mItem;
    private UILabel mLbl;
    /// <summary>
    /// The event name the list's eventHandler receives, together with the CopperPageInfoVO, when a
    /// cell is clicked.
    /// </summary>
    public static string ITEM_CLICK = "ClickCopperItem";

    protected override void Start()
    {
        mItem = UnityHelper.GetSprite(transform, "Item");
        mItem.spriteName = "copper_1";
        mLbl = UnityHelper.GetLabel(transform, "Label");
        mLbl.text = "未佔領";
        mLbl.MakePixelPerfect();
        base.Start();
    }


    void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
    }
    private void OnClick()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            CopperUserInfoVO copper = (CopperUserInfoVO)mData;
            //把数据打包并发送给Controller
            CopperPageInfoVO data = new CopperPageInfoVO();
            data.region_id = copper.region_id;
            data.page_id = copper.page_id;
            data.page_pos = copper.page_pos;
            data.type = copper.type;
            data.end_time = copper.end_time;
            data.nickname = GlobalModel.GetUser().nickname;
            data.cuser_id = GlobalModel.GetUser().id;
            data.level = GlobalModel.GetUser().level;
            data.family_name = GlobalModel.GetUser().family_name;
            data.overtime = copper.overtime;
            data.gold = copper.gold;
            // region_id 0 means nothing is held here, so an alert is shown and no event is raised.
            if (data.region_id == 0)
            {
                LabelAlert.Show("主人還沒有佔領蟠桃園",null);
            }
            else
            {
                eventHandler(ITEM_CLICK, data);
            }

         
        }
    }

    protected override void CommitData()
    {
        CopperUserInfoVO data = (CopperUserInfoVO)mData;

        mItem.spriteName = "copper_" + data.type;
        mItem.MakePixelPerfect();
        // Removed before deciding, so a reused cell never runs two timers and a cell that became
        // unoccupied stops ticking.
        UpdateManager.GetInstance().RemoveTimerHandler(this.TimeHandler);
        if (data.end_time > 0)
        {

            mLbl.text = "已佔領\n[00da00]" +  SetLeftTime(data.end_time);
            mLbl.MakePixelPerfect();
            UpdateManager.GetInstance().AddTimerHandler(this.TimeHandler, 1, -1);
            // Example: type 3 with end_time 90 shows sprite "copper_3a" and "00:01:30".
            mItem.spriteName = "copper_" + data.type + "a";
            mItem.MakePixelPerfect();


        }
        else
        {
            mLbl.text = "未佔領";
            mLbl.MakePixelPerfect();
        }
        
       
    }

    private void TimeHandler()
    {
        CopperUserInfoVO data = (CopperUserInfoVO)mData;
        // Each call takes one second off end_time and redraws; at zero or below the handler
        // removes itself.
        data.end_time--;
        mLbl.text = "已佔領\n[00da00]" + SetLeftTime(data.end_time);
        mLbl.MakePixelPerfect();
        if (data.end_time <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(this.TimeHandler);
        }
    }
    private string SetLeftTime(int time)
    {
        int h = time / 3600;
        int m = time / 60 % 60;
        int s = time % 60;
        string content = string.Empty;

        if (h < 10)
            content += "0";
        content = content + h + ":";
        if (m < 10)
            content += "0";
        content = content + m + ":";
        if (s < 10)
            content += "0";
        content += s;
        return content;
    }
}
