/*
 * Renders the running explore area: name, remaining time, ability, pending adventure count, an
 * event log and a map animation. CommitData rebuilds all of it from an ExploreAreaValue;
 * UpdateTime, UpdateMeetCount and UpdateAbility refresh single parts from the same data.
 * mLastIndex carries the last event index between builds. Only a newly arrived event plays a map
 * story or battle, and its outcome is held back until the explore ends. Buttons only raise named
 * triggers for the owner.
 */
using UnityEngine;

public class UIExploreArea : UIScriptBehaviour
{
    //变量
    private UILabel mName;
    private UILabel mTime;
    private UILabel mCount;
    private UILabel mAbility;
    private UILabel mDescription;
    private UIExploreMap mMap;
    private UIGrid mButtonGroup;
    private UIButton mFinish;
    /// <summary>
    /// -1 until the first build; afterwards it holds the idx of the last event from the previous
    /// build.
    /// </summary>
    private int mLastIndex = -1;
    /// <summary>
    /// Last built log text; UpdateTime appends the countdown to it without rebuilding.
    /// </summary>
    private string mText = string.Empty;

    protected override void Start()
    {
        //获取组件
        mName = UnityHelper.GetLabel(transform, "Title/Label");
        mTime = UnityHelper.GetLabel(transform, "Time");
        mCount = UnityHelper.GetLabel(transform, "ButtonGroup/Special/Number");
        mDescription = UnityHelper.GetLabel(transform, "Description/ScrollView/Label");
        mAbility = UnityHelper.GetLabel(transform, "Ability/Label");
        mMap = UnityHelper.Get<UIExploreMap>(transform, "Map/Panel");
        mButtonGroup = UnityHelper.Get<UIGrid>(transform, "ButtonGroup");
        mFinish = UnityHelper.GetButton(mButtonGroup, "Finish");
        UIButton total = UnityHelper.GetButton(mButtonGroup, "Total");
        UIButton special = UnityHelper.GetButton(mButtonGroup, "Special");
        UIButton refresh = UnityHelper.GetButton(mMap, "Refresh");
        UIButton close = UnityHelper.GetButton(transform, "Close");

        //添加响应
        EventDelegate.Add(mFinish.onClick, OnClickFinish);
        EventDelegate.Add(total.onClick, OnClickTotal);
        EventDelegate.Add(special.onClick, OnClickSpecial);
        EventDelegate.Add(refresh.onClick, OnClickRefresh);
        EventDelegate.Add(close.onClick, OnClickClose);

        base.Start();
    }

    protected override void CommitData()
    {
        ExploreAreaValue area = mData as ExploreAreaValue;
        if (area != null)
        {
            XmlExploreArea xml = XmlModel.Get<XmlExploreArea>(area.area_id);
            if (xml == null) return;
            mName.text = xml.name;
            mCount.text = area.adv_cout.ToString();
            // The count label is hidden when no adventures are pending.
            mCount.gameObject.SetActive(area.adv_cout > 0);
            mAbility.text = area.battle_num.ToString();
            mTime.text = "剩餘冒險時間: " + TimeHelper.GetString(area.ctime);
            // The map walks while time remains and stands once ctime is 0.
            if (area.ctime > 0) mMap.Walk();
            else mMap.Stand();
            mText = BuildDescription(area);
            mDescription.text = mText;
            // The finish button shows only for dstatus 2, and the grid is repositioned only when
            // the button's visibility actually changes.
            bool result = area.dstatus == 2;
            if(mFinish.gameObject.activeSelf != result)
            {
                mFinish.gameObject.SetActive(result);
                mButtonGroup.repositionNow = true;
            }
        }
    }

    private string BuildDescription(ExploreAreaValue value)
    {
        string str = "[ff0099]探索中所得的龍珠可用作舉辦幫派活動，將自動存入到幫派中。[-]\n\n";
        int max = value.eventlist.Count;
        bool metabool = false;
        for (int i = 0; i < max; i++)
        {
            ExploreEventValue item = value.eventlist[i];
            // Full text is given to every event on the first build, to all but the last event, and
            // to a last event already seen. For example, with mLastIndex 4, a new last event with
            // idx 5 takes the other branch.
            if (mLastIndex == -1 || i < max - 1 || item.idx <= mLastIndex)
            {
                str += "探索中...";
                str += BuildEventFront(item);
                str += BuildEventRear(item);
            }
            else if (item.idx > mLastIndex)
            {
                metabool = true;
                str += "探索中...";
                str += BuildEventFront(item);
                if (value.ctime == 0)
                {
                    str += BuildEventRear(item);
                }
                else if (item.etype_id == 1)
                {
                    mMap.Story(value);
                }
                else if (item.etype_id > 1)
                {
                    mMap.Battle(value, item);
                }
            }
        }
        // The trailing in-progress line is left out while a new event is playing, and the end
        // message is added once ctime reaches 0.
        if (value.ctime > 0 && !metabool)
        {
            str += "探索中...";
        }
        else if (value.ctime == 0)
        {
            str += "[ff0000]探索結束，請到領獎中心領獎！[-]";
        }
        if(max > 0)
        {
            // Storing the last idx makes the next build treat that event as already seen.
            mLastIndex= value.eventlist[max - 1].idx;
        }
        return str;
    }

    private string BuildEventFront(ExploreEventValue value)
    {
        string str = string.Empty;
        XmlExploreCase xml = XmlModel.Get<XmlExploreCase>(value.event_id);
        if (xml == null) return str;
        // Opening text depends on the case's type_id: 2 a monster attack, 3 a boss, and 4 a player
        // raid that names the guild when fn is set. Other types and missing cases give an empty
        // string.
        switch (xml.type_id)
        {
            case 2:
                str += "\n你遇到了[ff0000]" + xml.name + "[-]";
                str += "(戰力[ff0000]" + xml.mon_power + "[-])";
                str += "的襲擊，開始交戰！\n戰鬥中...";
                break;
            case 3:
                str += "\n一股強大的妖力洶湧而至！你遭遇到了BOSS級怪物[ff0000]";
                str += xml.name + "[-](戰力[ff0000]" + xml.mon_power;
                str += "[-])立即迎敵！\n戰鬥中...";
                break;
            case 4:
                str += "\n你遭受到了";
                if (value.fn != string.Empty)
                {
                    str += "[ff0000]" + value.fn + "[-]幫派的成員";
                }
                str += "[ff0000]" + value.uname + "[-]";
                str += "(戰力[ff0000]" + value.battle_num + "[-])";
                str += "的襲擊搶奪！展開比武！\n比武中...";
                break;
            default:
                break;
        }
        return str;
    }

    private string BuildEventRear(ExploreEventValue value)
    {
        string str = string.Empty;
        XmlExploreCase xml = XmlModel.Get<XmlExploreCase>(value.event_id);
        if (xml == null) return str;
        // Outcome text by type_id: 1 always lists the reward, 2 and 3 show victory or defeat
        // depending on win == 1, and 4 shows loot won or lost. Other types give an empty string.
        switch (xml.type_id)
        {
            case 1:
                str += "\n" + xml.case_dec + "\n";
                str += "[ffba00]你獲得了以下獎勵：[-]\n[48ff00]" + value.reward + "[-]\n\n";
                break;
            case 2:
            case 3:
                if (value.win == 1)
                {
                    str += "\n[ff0000]" + xml.name + "[-]死亡，戰鬥勝利！\n";
                    str += "[ffba00]你獲得了以下獎勵：[-]\n[48ff00]" + value.reward + "[-]\n\n";
                }
                else
                {
                    str += "\n你的部隊已全部陣亡，戰鬥失敗了...\n\n";
                }
                break;
            case 4:
                if (value.win == 1)
                {
                    str += "\n[ff0000]" + value.uname + "[-]被你打的滿地找牙，倉惶逃跑，比武勝利了！\n";
                    str += "[ffba00]你從對方身上奪得了以下戰利品：[-]\n[48ff00]" + value.reward + "[-]\n\n";
                }
                else
                {
                    str += "\n你的部隊傷亡慘重，只能狼狽逃離，比武失敗...\n";
                    str += "[ffba00]對方從你身上奪走了以下物品：[-][48ff00]\n" + value.reward + "[-]\n\n";
                }
                break;
            default:
                break;
        }
        return str;
    }
    
    private void OnClickRefresh()
    {
        if (onTrigger != null) onTrigger("ClickRefresh", null);
    }

    private void OnClickTotal()
    {
        if (onTrigger != null) onTrigger("ClickTotal", null);
    }

    private void OnClickSpecial()
    {
        if (onTrigger != null) onTrigger("ClickMeeting", null);
    }

    private void OnClickFinish()
    {
        if (onTrigger != null) onTrigger("ClickFinish", null);
    }

    private void OnClickClose()
    {
        if (onTrigger != null) onTrigger("CloseArea", null);
    }

    public void UpdateTime()
    {
        ExploreAreaValue data = mData as ExploreAreaValue;
        // Returns early before Start has found the labels or when no area data is set.
        if (data == null || mDescription == null) return;
        // mText stays unchanged; only the shown text gets the nexttime countdown in brackets.
        if (mIsStart) mTime.text = "剩餘冒險時間: " + TimeHelper.GetString(data.ctime);
        mDescription.text = mText + " （" + data.nexttime + "）";
        // Once time runs out, the finish button is shown whatever the dstatus.
        if (data.ctime <= 0)
        {
            mFinish.gameObject.SetActive(true);
            mButtonGroup.repositionNow = true;
        }
    }

    public void UpdateMeetCount()
    {
        ExploreAreaValue data = mData as ExploreAreaValue;
        if (data != null)
        {
            mCount.text = data.adv_cout.ToString();
            mCount.gameObject.SetActive(data.adv_cout > 0);
        }
    }

    public void UpdateAbility()
    {
        ExploreAreaValue data = mData as ExploreAreaValue;
        if (data != null)
        {
            mAbility.text = data.battle_num.ToString();
        }
    }
}
