using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Difficulty choice of an activity dungeon. Data is its FubenActivityListVO: every
/// XmlActivityDungeon of that kind (new_type equal to dungeon_id) gets a row cloned from the hidden
/// "List/Item" template with its name, level and energy cost; the row's Fight button hands the
/// XmlActivityDungeon to eventHandler. The attempts left are shown on top.
/// </summary>
public class DungeonNewFightSelect : UIScriptBehaviour
{
    public EventHandler eventHandler;

    private UIGrid mGrid;
    private GameObject mTemplate;
    private UILabel mCount;
    private List<GameObject> mRows = new List<GameObject>();

    protected override void Start()
    {
        mGrid = UnityHelper.Get<UIGrid>(transform, "List");
        mTemplate = UnityHelper.GetObject(mGrid, "Item");
        mTemplate.SetActive(false);
        mCount = UnityHelper.GetLabel(transform, "Count");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
        base.Start();
    }

    protected override void CommitData()
    {
        FubenActivityListVO vo = mData as FubenActivityListVO;
        if (vo == null)
        {
            return;
        }
        mCount.text = "剩餘次數: " + vo.proc;
        for (int i = 0; i < mRows.Count; i++)
        {
            Destroy(mRows[i]);
        }
        mRows.Clear();
        foreach (XmlActivityDungeon xml in XmlModel.GetAll<XmlActivityDungeon>())
        {
            if (xml.new_type != vo.dungeon_id)
            {
                continue;
            }
            GameObject row = NGUITools.AddChild(mGrid.gameObject, mTemplate);
            row.SetActive(true);
            row.name = mRows.Count.ToString();
            UnityHelper.GetLabel(row, "Name").text = xml.name;
            UnityHelper.GetLabel(row, "Level").text = "Lv." + xml.open_lv;
            UnityHelper.GetLabel(row, "Energy").text = xml.cost_energy.ToString();
            UIButton fight = UnityHelper.GetButton(row, "Fight");
            fight.isEnabled = GlobalModel.GetUser().level >= xml.open_lv;
            XmlActivityDungeon dungeon = xml;
            EventDelegate.Add(fight.onClick, delegate() { OnFight(dungeon); });
            mRows.Add(row);
        }
        mGrid.repositionNow = true;
    }

    private void OnFight(XmlActivityDungeon dungeon)
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            eventHandler(dungeon);
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }
}
