/*
 * Ranking popup for the hell battle mode. Start prepares a list that uses a loaded row renderer,
 * and CommitData reads hell_list and self_order from the ASObject in mData. The list holds 20 rows
 * numbered 1 to 20. Server entries fill the row whose order_num matches, and the other rows stay
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class HellBattleRankController : UIScriptBehaviour
{
    protected UIButton mBtnClose;

    protected UIPanel mPnlReward;

    protected UIListContent mListContent;

    protected ListCollection mListCollection;

    protected UILabel mLblDesc;

    protected UILabel mLblName;

    protected override void Start()
    {
        mBtnClose = UnityHelper.Get<UIButton>(transform, "Popup/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, new EventDelegate.Callback(OnClickClose));

        mPnlReward = UnityHelper.Get<UIPanel>(transform, "Popup/ScrollView");
        mListContent = mPnlReward.GetComponentInChildren<UIListContent>();
        // Rows use the HellBattleRankItemRenderer prefab from the HellBattle module. Row size and
        // child count are set before any data is assigned.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("HellBattleRankItemRenderer", "HellBattle");

        mListContent.itemSize = 120;
        mListContent.childrenCount = 6;

        mLblDesc = UnityHelper.GetLabel(transform, "Popup/LabelDesc");
        mLblDesc.text = "[00ff9e]昨日進入排行榜前20的玩家將會獲得額外獎勵，\n但當日將不會獲得初始屬性加成獎勵";
        mLblDesc.MakePixelPerfect();

        mLblName = UnityHelper.GetLabel(transform, "Popup/LabelName");
        mLblName.text = string.Empty;

        mListCollection = new ListCollection();

        base.Start();
    }

    protected void OnClickClose()
    {
        // Hides the popup rather than destroying it, so it can be reopened with new data.
        gameObject.SetActive(false);
    }

    protected override void CommitData()
    {
        //协议数据获取
        ASObject obj = (ASObject)mData;

        List<HellBattleRankVO> hell_list = ObjectHelper.Get<List<HellBattleRankVO>>(obj["hell_list"]);

        mListCollection.Clear();

        // Twenty placeholders are built first, so positions without an entry still show a row with
        // only its order number.
        for (int i = 0; i < 20; i++)
        {
            HellBattleRankVO hellBattleRankVO = new HellBattleRankVO();

            hellBattleRankVO.order_num = i + 1;

            mListCollection.Add(hellBattleRankVO);
        }

        // Each server entry is copied into the placeholder with the same order_num. Entries with
        // an order_num outside 1 to 20 match nothing and are dropped, and a later duplicate
        // overwrites an earlier one.
        for (int i = 0; i < hell_list.Count; i++)
        {
            for (int j = 0; j < mListCollection.Count; j++)
            {
                HellBattleRankVO hellBattleRankVO = (HellBattleRankVO)mListCollection[j];

                if (hell_list[i].order_num == hellBattleRankVO.order_num)
                {
                    hellBattleRankVO.nickname = hell_list[i].nickname;
                    hellBattleRankVO.level = hell_list[i].level;
                    hellBattleRankVO.hero_id = hell_list[i].hero_id;
                    hellBattleRankVO.fname = hell_list[i].fname;
                    hellBattleRankVO.floor = hell_list[i].floor;
                    hellBattleRankVO.total_day = hell_list[i].total_day;
                    hellBattleRankVO.user_id = hell_list[i].user_id;

                    mListCollection.UpdateItem(hellBattleRankVO);
                }
            }
        }

        // The list is assigned after the placeholders are filled, so the rows render the merged
        // data.
        mListContent.DataProvider = mListCollection;

        // self_order must be a boxed int. Zero or a negative value shows the unranked text instead
        // of a number.
        int self_order = (int)obj["self_order"];

        if (self_order > 0)
        {
            mLblName.text = "您的排名：" + self_order;
        }
        else
        {
            mLblName.text = "您的排名：未上榜";
        }

        mLblName.MakePixelPerfect();
    }
}
