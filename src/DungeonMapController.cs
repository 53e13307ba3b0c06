using System.Collections.Generic;
using UnityEngine;
using ALRITRA.Plugins;

/// <summary>
/// Map of one story dungeon. Data is its FubenDungeonListVO: every checkpoint (npc_info) becomes a
/// node ("Cpoint" view of the Dungeon module) placed at the XmlStronghold coordinate "x,y", with its
/// stars (degree); a node not shown yet (show 0) is locked. A tap on an open node challenges it.
/// The star boxes "Boxes/Box&lt;j&gt;" open at the star counts of XmlDungeon.star_level (change[j]: 0
/// closed, 1 ready, 2 taken). "Next" (all nodes beaten) raises nextDungeonEventHandler with the next
/// dungeon id, "Close" raises exitDungeonMapEventHandler with this dungeon's id.
/// </summary>
public class DungeonMapController : UIScriptBehaviour
{
    public EventHandler nextDungeonEventHandler;
    public EventHandler exitDungeonMapEventHandler;

    private Transform mMap;
    private UILabel mStars;
    private UIButton mNext;
    private DungeonModel mModel;
    private List<GameObject> mNodes = new List<GameObject>();

    protected override void Start()
    {
        mModel = ModelManager.GetModel<DungeonModel>();
        mModel.AddObserver("GeneralDungeonFightSuccess", OnDungeonUpdate);
        mMap = UnityHelper.Get<Transform>(transform, "ScrollView/Map");
        mStars = UnityHelper.GetLabel(transform, "Top/Stars");
        mNext = UnityHelper.GetButton(transform, "Top/Next");
        EventDelegate.Add(mNext.onClick, OnNext);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Top/Close").onClick, OnClose);
        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GeneralDungeonFightSuccess", OnDungeonUpdate);
        }
    }

    private void OnDungeonUpdate(object data)
    {
        InvalidNow();
    }

    protected override void CommitData()
    {
        FubenDungeonListVO vo = mData as FubenDungeonListVO;
        if (vo == null)
        {
            return;
        }
        XmlDungeon dungeon = XmlModel.Get<XmlDungeon>(vo.dungeon_id);
        mStars.text = vo.cur_star + "/" + vo.all_stars;
        for (int i = 0; i < mNodes.Count; i++)
        {
            Destroy(mNodes[i]);
        }
        mNodes.Clear();
        GameObject asset = AssetManager.LoadAtModule("Cpoint", "Dungeon");
        bool allBeaten = true;
        foreach (DungeonNpcArmyInfoVO npc in vo.npc_info)
        {
            XmlStronghold xml = XmlModel.Get<XmlStronghold>(npc.npc_id);
            if (xml == null)
            {
                continue;
            }
            GameObject node = NGUITools.AddChild(mMap.gameObject, asset);
            string[] xy = xml.coordinate.Split(',');
            node.transform.localPosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
            node.GetComponent<CpointSprite>().Set(xml.head_icon, npc.degree, npc.show == 0);
            DungeonNpcArmyInfoVO target = npc;
            UIEventListener.Get(node).onClick = delegate(GameObject go) { OnClickNode(target); };
            mNodes.Add(node);
            allBeaten &= npc.is_beat > 0;
        }
        mNext.gameObject.SetActive(allBeaten && dungeon != null && dungeon.next_dungeon > 0);
        UpdateBoxes(vo, dungeon);
    }

    private void UpdateBoxes(FubenDungeonListVO vo, XmlDungeon dungeon)
    {
        if (dungeon == null || string.IsNullOrEmpty(dungeon.star_level))
        {
            return;
        }
        string[] needs = dungeon.star_level.Split(',');
        for (int j = 0; j < needs.Length; j++)
        {
            UIButton box = UnityHelper.GetButton(transform, "Boxes/Box" + (j + 1));
            if (box == null)
            {
                continue;
            }
            int need = int.Parse(needs[j]);
            box.isEnabled = vo.change != null && j < vo.change.Length && vo.change[j] == 1;
            box.onClick.Clear();
            EventDelegate.Add(box.onClick, delegate() { mModel.DoGetStarReward(need); });
        }
    }

    private void OnClickNode(DungeonNpcArmyInfoVO npc)
    {
        AudioManager.PlayButtonSound();
        if (npc.show == 0)
        {
            LabelAlert.Show("請先通關前面的關卡");
            return;
        }
        // type_army 1: the player's own lineup.
        mModel.DoChallengeNpc(1, npc.npc_id);
    }

    private void OnNext()
    {
        AudioManager.PlayButtonSound();
        XmlDungeon dungeon = XmlModel.Get<XmlDungeon>((mData as FubenDungeonListVO).dungeon_id);
        if (nextDungeonEventHandler != null)
        {
            nextDungeonEventHandler(dungeon.next_dungeon);
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
        if (exitDungeonMapEventHandler != null)
        {
            exitDungeonMapEventHandler((mData as FubenDungeonListVO).dungeon_id);
        }
    }
}
