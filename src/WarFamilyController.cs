/*
 * Drives the main family war screen. Start registers the model observers, builds the view, then
 * asks for the dojo list and the win award state, so the replies reach the handlers. The dojo list
 * keeps only entries that have an XmlAllTeamFight config. A one-second timer counts down the
 * model's EndTime in the description text. Clicks on list items send battle info or fire flag
 * requests to the model. The top buttons open rank, record and reward views, each created once as
 * a child and later shown again.
 */
using System.Collections.Generic;
using UnityEngine;

public class WarFamilyController : Controller
{
    private WarFamilyModel mWarFamilyModel;
    private UIPanel mPanel;
    private GameObject mGoTop;
    private GameObject mGoCenter;
    private UIListContent mListContent;
    private UIButton[] mButtons;
    private UILabel mLblDesctiption;
    private UISprite mSprAwardRedDot;
    /// <summary>
    /// Reused for every list reply and cleared first, so the list shows only the latest reply.
    /// </summary>
    private ListCollection mListCollection;

    /// <summary>
    /// These views are made the first time their button is clicked; later clicks make them active
    /// again and set Data again.
    /// </summary>
    private WarFamilyRankController mWarFamilyRankController;
    private WarFamilySelfRankController mWarFamilySelfRankController;
    private WarFamilyBattleRecordController mWarFamilyBattleRecordController;
    private WarFamilyWinRewardController mWarFamilyWinRewardController;
    private WarFamilyBattleSelectController mWarFamilyBattleSelectController;

    protected override void Start()
    {
        InitEvent();
        InitView();
        // Runs after InitEvent, which sets mWarFamilyModel and adds the observers that take these
        // replies.
        mWarFamilyModel.DoOpenWarFamilyInfo(1);
        mWarFamilyModel.DoOpenWarFamilyWinAward();
        base.Start();
    }

    private void InitEvent()
    {
        mWarFamilyModel = ModelManager.GetModel<WarFamilyModel>();
        mWarFamilyModel.AddObserver("OpenWarFamilyInfo", OnOpenWarFamilyInfoSucceed);
        mWarFamilyModel.AddObserver("OpenWarFamilyBattleInfo", OnOpenWarFamilyBattleInfoSucceed);
        mWarFamilyModel.AddObserver("SetWarFamilyFire", OnSetWarFamilyFireSucceed);
        mWarFamilyModel.AddObserver("CheckWarFamilyWinAwardRedDot", OnCheckWarFamilyWinAwardRedDot);
    }

    private void InitView()
    {
        mGoTop = UnityHelper.GetObject(transform, "Top");
        mGoCenter = UnityHelper.GetObject(transform, "Center");
        mPanel = UnityHelper.Get<UIPanel>(mGoCenter, "ScrollView");
        mListContent = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("WarFamilyBattleItemRender", "WarFamily");
        // Item renderers send their events through Handler.
        mListContent.eventHandler = Handler;

        // Clip height follows screen height, with the centre set to minus half of it; e.g.
        // RealHeight 1136 gives w = 796 and y = -398, so the region spans from 0 down to -796.
        Vector4 newVec = mPanel.baseClipRegion;
        newVec.w = Config.RealHeight - 340;
        newVec.y = -newVec.w / 2;

        mPanel.baseClipRegion = newVec; 

        mButtons = UnityHelper.GetObject(mGoTop, "Control").GetComponentsInChildren<UIButton>();

        for (int i = 0; i < mButtons.Length; i++)
        {
            // Every button under Control shares one click handler, which chooses its action from
            // the button's GameObject name.
            UIEventListener.Get(mButtons[i].gameObject).onClick = OnClickControl;
        }

        mSprAwardRedDot = UnityHelper.GetSprite(mGoTop, "Control/WinReward/RedDot");

        mLblDesctiption = UnityHelper.GetLabel(mGoTop, "Description");
        mLblDesctiption.text = "點選道場圖示可[FFFF00]挑戰[-]其他幫派成員賺取[FFFF00]道場積分[-]\n獎勵結算倒計時\n";
        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Normal);
    }

    void OnDestroy()
    {
        if (mWarFamilyModel != null)
        {
            mWarFamilyModel.RemoveObserver("OpenWarFamilyInfo", OnOpenWarFamilyInfoSucceed);
            mWarFamilyModel.RemoveObserver("OpenWarFamilyBattleInfo", OnOpenWarFamilyBattleInfoSucceed);
            mWarFamilyModel.RemoveObserver("SetWarFamilyFire", OnSetWarFamilyFireSucceed);
            mWarFamilyModel.RemoveObserver("CheckWarFamilyWinAwardRedDot", OnCheckWarFamilyWinAwardRedDot);
            // Stops the countdown and sets the model's EndTime to 0 when the screen is destroyed.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
            mWarFamilyModel.EndTime = 0;
        }
    }

    private void OnOpenWarFamilyInfoSucceed(object data)
    {
        List<WarFamilyListValue> tempData = data as List<WarFamilyListValue>;

        if (mListCollection == null)
        {
            mListCollection  = new ListCollection();
        }
        // If the data is null or empty, the list ends up empty.
        mListCollection.Clear();

        if (tempData != null)
        {
            if (tempData.Count > 0)
            {
                for (int i = 0; i < tempData.Count; i++)
                {
                    XmlAllTeamFight xml =  XmlModel.Get<XmlAllTeamFight>(tempData[i].id);
                    if (xml != null)
                    {
                        mListCollection.Add(tempData[i]);
                    }
                }
            }
        }

        mListContent.DataProvider = mListCollection;
        // The timer is removed before it may be added, so repeated list replies never run two
        // countdowns at once.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        if (mWarFamilyModel.EndTime > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1.0f, -1);
            mLblDesctiption.text = "點選道場圖示可[FFFF00]挑戰[-]其他幫派成員賺取[FFFF00]道場積分[-]\n獎勵結算倒計時\n" + TimeHelper.GetStringToChineseNoSecond(mWarFamilyModel.EndTime);
        }
        else
        {
            mLblDesctiption.text = "點選道場圖示可[FFFF00]挑戰[-]其他幫派成員賺取[FFFF00]道場積分[-]\n獎勵結算倒計時\n獎勵結算中...";
        }
    }

    /// <summary>
    /// Called every second while EndTime is above zero. For example, EndTime 2 becomes 1 and shows
    /// the remaining time; the next tick makes it 0, shows the settling text and removes the timer.
    /// </summary>
    void UpdateTimer()
    {
        mWarFamilyModel.EndTime--;
        if (mWarFamilyModel.EndTime > 0)
        {
            mLblDesctiption.text = "點選道場圖示可[FFFF00]挑戰[-]其他幫派成員賺取[FFFF00]道場積分[-]\n獎勵結算倒計時\n" + TimeHelper.GetStringToChineseNoSecond(mWarFamilyModel.EndTime);
        }
        else
        {
            mLblDesctiption.text = "點選道場圖示可[FFFF00]挑戰[-]其他幫派成員賺取[FFFF00]道場積分[-]\n獎勵結算倒計時\n獎勵結算中...";
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        }
    }

    private void OnOpenWarFamilyBattleInfoSucceed(object data)
    {
        WarHeroInfoValue tempData = data as WarHeroInfoValue;
        if (mWarFamilyBattleSelectController == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("WarFamilyBattleSelectView", "WarFamily");
            // The battle select view is created on the first reply; after that it is made active
            // again. Data is set in both branches.
            mWarFamilyBattleSelectController = NGUITools.AddChild(gameObject, prefab).GetComponent<WarFamilyBattleSelectController>();
            mWarFamilyBattleSelectController.Data = tempData;
        }
        else
        {
            mWarFamilyBattleSelectController.gameObject.SetActive(true);
            mWarFamilyBattleSelectController.Data = tempData;
        }
    }

    private void OnSetWarFamilyFireSucceed(object data)
    {
        // The reply carries the dojo id under the key "dojo".
        int tempData = (int)(data as ASObject)["dojo"];

        for (int i = 0; i < mListContent.DataProvider.Count; i++)
        {
            WarFamilyListValue value = mListContent.DataProvider[i] as WarFamilyListValue;
            // Entries whose id matches the dojo get open = 1, and all others get 0, so the list
            // shows the flag only on the dojo that was chosen.
            if (value.id == tempData)
            {
                value.open = 1;
                mListContent.DataProvider.UpdateItem(value);
            }
            else
            {
                value.open = 0;
                mListContent.DataProvider.UpdateItem(value);
            }
        }
    }

    private void OnCheckWarFamilyWinAwardRedDot(object data)
    {
        bool temp = (bool)data;
        // The reply is a bool that shows or hides the red dot on the WinReward button.
        mSprAwardRedDot.gameObject.SetActive(temp);
    }

    private void OnClickControl(GameObject go)
    {
        if (go.name == "Description")
        {
            string text = "1.每週一00：00開啟至週日23：00結束\n" +
                "2.只有加入幫派的玩家才可參與，若中途退出幫派，則積分將會清空\n" +
                "3.活動開啟後，選擇一個道場，攻打道場中的其他幫派玩家，戰勝對手可獲得5點道場積分，並使該目標扣除1點道場積分；若戰鬥失敗，您將獲得1點道場積分。\n" +
                "4.每日勝場達到指定數量，可在右上角領取每日勝場獎勵。\n" +
                "5.每天有6次免費重新整理次數和12次免費挑戰次數，免費重新整理次數用完後可使用元寶重新整理對手。\n" +
                "6.挑戰對手次數也可以元寶購買，每日24點將重置挑戰次數，VIP越高可購買次數越多。\n" +
                "7.活動結束時，各個道場中道場積分總和排名前三的幫派，可獲得該道場對應的排名獎勵。另外前三名外的幫派在對應道場獲得2500積分時，有機會獲得幸運獎勵。同一個幫派可以獲得多個道場的獎勵。\n" +
                "8.活動結束時所有據點總道場積分達到1500分以上的幫派，若未獲得任意道場排名獎勵或幸運獎勵，則將獲得參與獎。參與獎包括進階丹*200，寶物精煉石*200，幫派幣*2\n" +
                "9.社長和副會長可在道場上插上“集火旗”，其他成員可根據集火標記，合理爭奪獎勵\n" +
                "10.VIP15開啟一鍵挑戰功能，可以對本輪所有未被擊敗的玩家各發起一次挑戰。\n" +
                "11.各排行榜等1小時重新整理一次，週日22：50~23：00每5分鐘更新一次\n" +
                "12.友情提示：不要只盯著最好獎勵的道場，搶點冷門的道場可能得到更多";
            ExplainPopup.Show(text);
        }
        else if (go.name == "FamilyRank")
        {
            if (mWarFamilyRankController == null)
            {
                GameObject prefab = AssetManager.LoadAtModule("WarFamilyRankView", "WarFamily");
                mWarFamilyRankController = NGUITools.AddChild(gameObject, prefab).GetComponent<WarFamilyRankController>();
                mWarFamilyRankController.Data = null;
            }
            else
            {
                mWarFamilyRankController.gameObject.SetActive(true);
                mWarFamilyRankController.Data = null;
            }
        }
        else if (go.name == "SelfRank")
        {
            // SelfRank and BattleRecord need family_id > 0; without it the user sees an alert and
            // no view opens.
            if (GlobalModel.GetUser().family_id <= 0)
            {
                LabelAlert.Show("請先加入幫派");
                return;
            }
            if (mWarFamilySelfRankController == null)
            {
                GameObject prefab = AssetManager.LoadAtModule("WarFamilySelfRankView", "WarFamily");
                mWarFamilySelfRankController = NGUITools.AddChild(gameObject, prefab).GetComponent<WarFamilySelfRankController>();
                mWarFamilySelfRankController.Data = null;
            }
            else
            {
                mWarFamilySelfRankController.gameObject.SetActive(true);
                mWarFamilySelfRankController.Data = null;
            }
        }
        else if (go.name == "BattleRecord")
        {
            if (GlobalModel.GetUser().family_id <= 0)
            {
                LabelAlert.Show("請先加入幫派");
                return;
            }
            if (mWarFamilyBattleRecordController == null)
            {
                GameObject prefab = AssetManager.LoadAtModule("WarFamilyBattleRecordView", "WarFamily");
                mWarFamilyBattleRecordController = NGUITools.AddChild(gameObject, prefab).GetComponent<WarFamilyBattleRecordController>();
                mWarFamilyBattleRecordController.Data = null;
            }
            else
            {
                mWarFamilyBattleRecordController.gameObject.SetActive(true);
                mWarFamilyBattleRecordController.Data = null;
            }
        }
        else if (go.name == "WinReward")
        {
            if (mWarFamilyWinRewardController == null)
            {
                GameObject prefab = AssetManager.LoadAtModule("WarFamilyWinRewardView", "WarFamily");
                mWarFamilyWinRewardController = NGUITools.AddChild(gameObject, prefab).GetComponent<WarFamilyWinRewardController>();
                mWarFamilyWinRewardController.Data = null;
            }
            else
            {
                mWarFamilyWinRewardController.gameObject.SetActive(true);
                mWarFamilyWinRewardController.Data = null;
            }
        }
    }

    private void Handler(string name, object data)
    {
        // Clicking a dojo asks for its battle info, and the reply goes to
        // OnOpenWarFamilyBattleInfoSucceed. "OnClickConverge" sets the fire flag on that dojo, and
        // the reply goes to OnSetWarFamilyFireSucceed.
        if (name == "ClickBattleItem")
        {
            WarFamilyListValue tempData = data as WarFamilyListValue;
            mWarFamilyModel.DoOpenWarFamilyBattleInfo(tempData.id);
        }
        else if (name == "OnClickConverge")
        {
            WarFamilyListValue tempData = data as WarFamilyListValue;
            mWarFamilyModel.DoSetWarFamilyFire(tempData.id);
        }
    }
}
