/*
 * Lists the difficulty rows of one activity dungeon kind and passes the player's fight choice to
 * the owner. Start caches the grid, the row prefab and the count label. Each time CommitData runs
 * it rebuilds every row from scratch, keeping only the XmlActivityDungeon entries whose kind
 * matches. Row triggers reach OnRowEvent, which forwards only "Common_Fight" to eventHandler.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Difficulty choice of an activity dungeon. Data is its FubenActivityListVO: every
/// XmlActivityDungeon of that kind (new_type equal to dungeon_id) gets a
/// UIDungeonNewFightSelectItemRenderer row; the row's "Common_Fight" hands the XmlActivityDungeon
/// to eventHandler. The attempts left are shown on top.
/// </summary>
public class DungeonNewFightSelect : UIScriptBehaviour
{
    public EventHandler eventHandler;

    private UIGrid mGrid;
    private GameObject mItemRenderer;
    private UILabel mCount;
    private List<GameObject> mRows = new List<GameObject>();

    protected override void Start()
    {
        mGrid = UnityHelper.Get<UIGrid>(transform, "List");
        mItemRenderer = AssetManager.LoadAtModule("DungeonNewFightSelectItemRenderer", "Dungeon");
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
        // Rows from the previous data are destroyed first, so setting Data again does not stack
        // duplicate rows.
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
            GameObject row = NGUITools.AddChild(mGrid.gameObject, mItemRenderer);
            // Each row is named by its position in mRows, so the first row is "0" and the third is
            // "2".
            row.name = mRows.Count.ToString();
            UIDungeonNewFightSelectItemRenderer render = row.GetComponent<UIDungeonNewFightSelectItemRenderer>();
            render.eventHandler = OnRowEvent;
            render.Data = xml;
            mRows.Add(row);
        }
        // Asks the grid to lay out the new rows; if no entry matches, the grid is left empty.
        mGrid.repositionNow = true;
    }

    private void OnRowEvent(string type, object data)
    {
        // The button sound plays for every row trigger, but only "Common_Fight" is passed on; with
        // no eventHandler set, the fight choice goes nowhere.
        AudioManager.PlayButtonSound();
        if (type == "Common_Fight" && eventHandler != null)
        {
            eventHandler(data);
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }
}
