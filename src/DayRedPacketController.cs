/*
 * Runs the daily red packet activity screen. Start scales the centre block on short screens, hooks
 * every item renderer to Handler, and asks DayRedPacketModel for the list of the activity selected
 * in MoreActivityModel. The list response fills the items by position and builds the two rate
 * tips. Clicking an item either sends a claim or explains why it cannot be claimed. A successful
 * claim marks that day claimed and pops up its reward. Observers are removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class DayRedPacketController : UIAutoCommitBehaviour
{
    private int activity_id;
    private DayRedPacketModel mModel;
    private UIDayRedPacketItemRenderer[] mItems;
    private GameObject mGoCenter;
    private UILabel mLblTime;
    private UILabel mLblTips1;
    private UILabel mLblTips2;

    protected override void Start()
    {
        mGoCenter = UnityHelper.GetObject(transform, "Center");
        // Screens at least 1136 tall keep scale 1. Shorter ones scale by height over 1136, or by
        // width over 640 in the other aspect branch, minus 0.05; for example, height 852 gives
        // 0.75 - 0.05 = 0.70.
        if (Config.RealHeight < 1136)
        {
            if (Config.RealHeight / Config.RealWidth < 1.775f) //如果是3:2或者更长
            {
                mGoCenter.transform.localScale = new Vector3(Config.RealHeight / 1136f - 0.05f, Config.RealHeight / 1136f - 0.05f, Config.RealHeight / 1136f - 0.05f);
            }
            else
            {
                mGoCenter.transform.localScale = new Vector3(Config.RealWidth / 640f - 0.05f, Config.RealWidth / 640f - 0.05f, Config.RealWidth / 640f - 0.05f);
            }
        }
        mLblTime = UnityHelper.GetLabel(transform, "Top/Time");
        mLblTips1 = UnityHelper.GetLabel(transform, "Top/Tips1");
        mLblTips2 = UnityHelper.GetLabel(transform, "Top/Tips2");
        // Renderers are found in hierarchy order, and list entries are assigned to them in that
        // same order.
        mItems = UnityHelper.GetObject(transform, "Center").GetComponentsInChildren<UIDayRedPacketItemRenderer>();
        for (int i = 0; i < mItems.Length; i++)
        {
            mItems[i].eventHandler = Handler;
        }
        InitEvent();
        base.Start();
    }

    private void InitEvent()
    {
        MoreActivityModel _model = ModelManager.GetModel<MoreActivityModel>();
        ASObject _obj = new ASObject();
        // activity_id is kept so that claims sent from Handler go to the same activity.
        activity_id = _model.selectID;
        mModel = ModelManager.GetModel<DayRedPacketModel>();
        mModel.AddObserver(DayRedPacketType.ON_OPEN_DAY_RED_PACKET_LIST_SUCCEED, OnOpenDayRedPacketListSucceed);
        mModel.AddObserver(DayRedPacketType.ON_GET_DAY_RED_PACKET_LIST_SUCCEED, OnGetDayRedPacketListSucceed);
        mModel.DoOpenDayRedPacketList(activity_id);
    }
    
    private void OnOpenDayRedPacketListSucceed(object data)
    {
        var _data = mModel.OpenDayRedPacketListValue;
        mLblTime.text = _data.time_str;
        float retvV7=0;
        float retvV1=0;
        for (var i = 0; i < _data.listInfo.Count; i++)
        {
            mItems[i].Data = _data.listInfo[i];
            // Only the first and seventh entries feed the tips, and a retv of "0.05" shows as 5%.
            // With fewer than seven entries, the second tip shows 0%.
            if(i==0){
                retvV1 = float.Parse(_data.listInfo[i].retv, System.Globalization.CultureInfo.InvariantCulture);
            }
            if(i==6){
                retvV7 = float.Parse(_data.listInfo[i].retv, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        mLblTips1.text =ColorConfig.YellowString+"每天消費元寶[-]"+ColorConfig.GreenString+retvV1*100+"%"+ColorConfig.YellowString+"自動存入當天紅包！次天凌晨即可領取";
        mLblTips2.text =ColorConfig.YellowString+"另追加消費元寶[-]"+ColorConfig.GreenString+retvV7*100+"%"+ColorConfig.YellowString+"7天后可領取";
    }

    private void OnGetDayRedPacketListSucceed(object data)
    {
        // data is the request the claim was sent with, so day is the day that was asked for, not a
        // value from the server.
        var _data = data as ASObject;
        int _activity_id = (int)_data["activity_id"];
        int _day = (int)_data["day"];
        for (var i = 0; i < mItems.Length; i++)
        {
            var _info = mItems[i].Data as GoldReturnListValue;
            if (_info.day == _day)
            {
                // give 2 marks the day as claimed, and reassigning Data makes the renderer redraw.
                _info.give = 2;
                mItems[i].Data = _info;
                
                if (_info.gold > 0)
                {
                    var _listRewards = new List<ResourceValue>();
                    var _resourceValue = new ResourceValue();
                    _resourceValue.ctype = "resource";
                    _resourceValue.id = 99902;
                    // The reward is floor(gold × retv): gold 1000 at "0.05" gives 50, the same
                    // figure the item shows.
                    _resourceValue.num = Mathf.FloorToInt(_info.gold * float.Parse(_info.retv, System.Globalization.CultureInfo.InvariantCulture));
                    _listRewards.Add(_resourceValue);
                    RewardPopup.Show(_listRewards,null, "恭喜您獲得以下獎勵", 95, 0, "確 定");
                }
            }
        }
    }

    protected void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(DayRedPacketType.ON_OPEN_DAY_RED_PACKET_LIST_SUCCEED, OnOpenDayRedPacketListSucceed);
            mModel.RemoveObserver(DayRedPacketType.ON_GET_DAY_RED_PACKET_LIST_SUCCEED, OnGetDayRedPacketListSucceed);
            mModel = null;
        }
    }

    protected override void CommitData()
    {
        base.CommitData();
    }

    private void Handler(string name, object data)
    {
        if (name == "OnClickReward")
        {
            var _data = data as GoldReturnListValue;
            if (_data.give == 1)
            {
                // A claim for a day with no gold spent is still sent after the warning.
                if (_data.gold <= 0)
                {
                    LabelAlert.Show("由於該天沒有任何元寶消費，您可能開了一個假紅包");
                }
                mModel.DoGetDayRedPacketList(activity_id, _data.day);
            }
            else if (_data.give == 2)
            {
                //已领取
                LabelAlert.Show("您已領取過這個紅包");
            }
            else if(_data.give == 0)
            {
                if(_data.gold>0){
                    // For a closed day with gold spent, day 7 before current day 6 says it is not
                    // yet open, and any other day says it can be claimed tomorrow. A closed day
                    // with no gold always says it is not yet open.
                    if(_data.day==7&&_data.curday<6){
                        LabelAlert.Show("這個紅包還未開啟");
                    }else{
                        LabelAlert.Show("彆著急，明天就可以領取了");
                    }
                }else{
                    LabelAlert.Show("這個紅包還未開啟");
                }
                //不能领取
            }
        }
    }
}
