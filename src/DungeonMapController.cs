using System.Collections.Generic;
using UnityEngine;
using ALRITRA.Plugins;

/// <summary>
/// Map of one story dungeon. Data is its FubenDungeonListVO: every checkpoint (npc_info) becomes a
/// node ("Cpoint" view of the Dungeon module) placed at the XmlStronghold coordinate "x,y", with its
/// stars (degree); a node not shown yet (show 0) is locked. A tap on an open node opens its fight window
/// ("DungeonFightSelect", DungeonFightController) with a card per difficulty to fight or sweep.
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
    private GameObject mFightSelect;
    private DungeonNpcArmyInfoVO mSelectNpc;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<DungeonModel>();
        mModel.AddObserver("GeneralDungeonFightSuccess", OnDungeonUpdate);
        mModel.AddObserver("QuickBattleRewardResult", OnMopUpReward);
        mModel.AddObserver("DungeonTopupCleanResult", OnNodeUpdate);
        mModel.AddObserver("DungeonGoldBuyFightSuuccess", OnNodeUpdate);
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
            mModel.RemoveObserver("QuickBattleRewardResult", OnMopUpReward);
            mModel.RemoveObserver("DungeonTopupCleanResult", OnNodeUpdate);
            mModel.RemoveObserver("DungeonGoldBuyFightSuuccess", OnNodeUpdate);
        }
    }

    private void OnDungeonUpdate(object data)
    {
        InvalidNow();
        OnNodeUpdate(null);
    }

    /// <summary>Shows what a sweep gave (silver, soul, exp and the merged spoils), then redraws the cards.</summary>
    private void OnMopUpReward(object data)
    {
        FubenMopUpRewardData reward = mModel.mMopUpReward;
        List<ResourceValue> list = new List<ResourceValue>();
        int[] ids = { 99901, 99903, 99911 };
        int[] nums = { reward.silverNum, reward.soulNum, reward.expNum };
        for (int i = 0; i < ids.Length; i++)
        {
            if (nums[i] > 0)
            {
                list.Add(mModel.GetResourceValue("9," + ids[i] + "," + nums[i]));
            }
        }
        foreach (ItemValue item in reward.itemList)
        {
            list.Add(mModel.GetResourceValue(item.type + "," + item.id + "," + item.count));
        }
        RewardPopup.Show(list);
        OnNodeUpdate(null);
    }

    /// <summary>Redraws the difficulty cards of the open fight window (after a sweep, a cleared cooldown, bought attempts).</summary>
    private void OnNodeUpdate(object data)
    {
        if (mFightSelect != null && mSelectNpc != null)
        {
            mFightSelect.SendMessage("NodeFightSelect", GetDifficulties(mSelectNpc));
        }
    }

    /// <summary>
    /// The three difficulties of a stage: one opens when the one below is beaten (degree is the best beaten);
    /// attempts left are XmlStronghold.fight_times minus today's fights; the rewards "bid,id,num|..." give the
    /// silver (99901) and soul (99903) shown on the card.
    /// </summary>
    private NodeDifficultyData[] GetDifficulties(DungeonNpcArmyInfoVO npc)
    {
        XmlStronghold xml = XmlModel.Get<XmlStronghold>(npc.npc_id);
        string[] rewards = { xml.easy_rewards, xml.normal_rewards, xml.hard_rewards };
        int[] recommends = { xml.recommend_easy, xml.recommend_nomal, xml.recommend_hard };
        NodeDifficultyData[] datas = new NodeDifficultyData[3];
        for (int i = 0; i < 3; i++)
        {
            NodeDifficultyData d = new NodeDifficultyData();
            d.difficultyId = i + 1;
            d.isBeat = npc.degree > i;
            d.isOpen = npc.degree >= i;
            d.isDisplay = true;
            d.recommend = recommends[i];
            d.fightCount = xml.fight_times - npc.fight;
            d.cdTime = mModel.mDungeonSweepNPCTime;
            foreach (string entry in (rewards[i] ?? string.Empty).Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                ResourceValue value = mModel.GetResourceValue(entry);
                if (value.bid == 9 && value.id == 99901)
                {
                    d.silverNum += value.num;
                }
                else if (value.bid == 9 && value.id == 99903)
                {
                    d.soulNum += value.num;
                }
            }
            datas[i] = d;
        }
        return datas;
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
        if (mFightSelect == null)
        {
            mFightSelect = NGUITools.AddChild(gameObject, AssetManager.LoadAtModule("DungeonFightSelect", "Dungeon"));
            // Start fights the hang-up boss; on the map each difficulty card has its own Fight.
            mFightSelect.transform.Find("Start").gameObject.SetActive(false);
            mFightSelect.GetComponent<DungeonFightController>().eventHandler = OnCloseFightSelect;
        }
        mSelectNpc = npc;
        mFightSelect.GetComponent<DungeonFightController>().Data = npc;
        OnNodeUpdate(null);
    }

    private void OnCloseFightSelect()
    {
        Destroy(mFightSelect);
        mFightSelect = null;
        mSelectNpc = null;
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
