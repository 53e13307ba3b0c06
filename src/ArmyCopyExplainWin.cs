/*
 * Shows fixed rules text and, for a dungeon config, one hero row for each troop listed in its
 * army_show string. CommitData destroys the rows from the previous commit before building new
 * ones, so mObjects holds only the current rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmyCopyExplainWin : UIItemRenderer
{
    private UILabel mInfoLabel;
    private UIGrid mlistContent;

    private UIButton mCloseBtn;

    private List<GameObject> mObjects;

    protected override void Start()
    {
        mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
        mInfoLabel = UnityHelper.GetLabel(transform, "InfoLabel");

        mInfoLabel.text = "1.幫派副本所有對戰部隊勝利後都會保持戰後的血量狀態繼續迎戰下一場戰鬥。\n\n" +
            "2.每個幫派副本共設定6個部隊，玩家需要戰勝全部部隊才可獲得勝利。\n\n" +
            "3.每次挑戰幫派副本，每位玩家隊員最多勝利4場戰鬥後，將會無法繼續迎戰";

        mlistContent = UnityHelper.Get<UIGrid>(transform, "ScrollView/UIGrid");
        mObjects = new List<GameObject>();
        base.Start();
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Old rows are destroyed and the list cleared first, so repeated commits don't stack
            // rows in the grid.
            for (int i = 0; i < mObjects.Count; i++)
            {
                GameObject.Destroy(mObjects[i].gameObject);
            }
            mObjects.Clear();

            GameObject prefab = AssetManager.LoadAtModule("ExplainHeroItemRenderer", "ArmyGroup");

            XmlBpDungeon bp = mData as XmlBpDungeon;

            // army_show is a comma-separated list of hero ids; for example, "2001,2002" yields two
            // rows with troops_num 1 and 2. int.Parse throws on an empty or non-numeric item.
            string[] heroArr = bp.army_show.Split(',');

            for (int i = 0; i < heroArr.Length; i++)
            {
                ExplainHeroValue value = new ExplainHeroValue();

                value.hero_id = int.Parse(heroArr[i]);
                value.troops_num = i + 1;

                GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
                go.transform.parent = mlistContent.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                UIExplainHeroItemRenderer item = go.GetComponent<UIExplainHeroItemRenderer>();
                item.Data = value;
                mObjects.Add(go);
            }
            // Asks the grid to lay out its newly added children.
            mlistContent.repositionNow = true;
        }
    }

    private void OnClose()
    {
        gameObject.SetActive(false);
    }

}
