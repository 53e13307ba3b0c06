/*
 * Keeps the state behind hero challenges: per-hero luck values from the server, plus the hero and
 * fight count of the latest request. DoOpenHeroFight and DoHeroFightProcRequest push socket
 * messages 23 and 24 under group 2, and the callbacks registered in the constructor handle the
 * responses. A fight response starts a battle and listens for "BattleFinish". On victory the luck
 * value is updated and "OnHeroChallanceSuccess" goes to observers.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroChallanceModel : Model {
	private SocketManager mSocketManager;
	private object mCopy;
    /// <summary>
    /// 英雄幸运值
    /// </summary>
    private Dictionary<int, int> mHeroLuckyDict;
    /// <summary>
    /// 当前英雄ID
    /// </summary>
    private int mCurHeroId;
    /// <summary>
    /// 当前挑战次数
    /// </summary>
    private int mCurCount = 1;

    public HeroChallanceModel(){
		mSocketManager = SocketManager.GetInstance();
        // 打开英雄挑战回调函数
        mSocketManager.RegisterCallback(2, 23, OnOpenHeroFight, true);
        // 进行英雄挑战回调函数
        mSocketManager.RegisterProtocol(2, 24, typeof(BattleFightValue));
        // The BattleFightValue protocol registered for message 24 is what lets OnHeroFightProc
        // read response["data"] as that type.
        mSocketManager.RegisterCallback(2, 24, OnHeroFightProc, true);
        // 初始化幸运值
        mHeroLuckyDict = new Dictionary<int, int>();
    }

    /// <summary>
    /// 打开英雄挑战回调函数
    /// </summary>
    /// <param name="response"></param>
    private void OnOpenHeroFight(ASObject response, ASObject request) {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (actionResult.result == 1) {
            // Each entry is a pair of hero ID and luck value. Existing keys are overwritten and
            // new ones are added.
            object[] heroinfo = (object[])response["heroinfo"];
            foreach (object[] info in heroinfo) {
                if (mHeroLuckyDict.ContainsKey((int)info[0])) {
                    mHeroLuckyDict[(int)info[0]] = (int)info[1];
                } else {
                    mHeroLuckyDict.Add((int)info[0], (int)info[1]);
                }
            }
            NotifyAnObserver("OnOpenHeroFightSuccess");
        } else {
            Alert.Show(actionResult.msg);
        }
    }

    /// <summary>
    /// 打开英雄挑战界面
    /// </summary>
    public void DoOpenHeroFight()
    {
        mSocketManager.PushMessage(2, 23, null);
    }


    #region 英雄挑战

    /// <summary>
    /// 进行英雄挑战回调函数
    /// </summary>
    /// <param name="response">Response.</param>
    /// <param name="request">Request.</param>
    private void OnHeroFightProc(ASObject response, ASObject request) {
        BattleFightValue battleData = response["data"] as BattleFightValue;

        BattleModel battleModel = ModelManager.GetModel<BattleModel>();
        // The observer is added for each response and removed again in OnBattleFinish, so each
        // battle end is handled once.
        battleModel.AddObserver("BattleFinish", OnBattleFinish);
        // The battle only starts while ModuleManager.City is active.
        if (ModuleManager.City.activeSelf) {
            battleModel.StartBattle(battleData);
        }
    }

    /// <summary>
    /// 发送进行英雄挑战
    /// </summary>
    public void DoHeroFightProcRequest(int heroId, int count = 1) {
        // The count and hero ID are stored so that OnBattleFinish applies the result to the hero
        // that was requested.
        mCurCount = count;
        ASObject oo = new ASObject();
        oo["hero_id"] = heroId;
        oo["num"] = count;
        mSocketManager.PushMessage(2, 24, oo);
        mCurHeroId = heroId;
    }

    /// <summary>
    /// 战斗结束
    /// </summary>
    /// <param name="data"></param>
    private void OnBattleFinish(object data) {
        BattleModel battleModel = ModelManager.GetModel<BattleModel>();
        battleModel.RemoveObserver("BattleFinish", OnBattleFinish);
        if (battleModel.Result == BattleResult.Victory) {
            Logger.Log("戰鬥勝利！");
            // Luck runs from 0 to 5 and wraps: 4 becomes 5, and 5 becomes 0. Heroes missing from
            // the dictionary and repeated fights leave luck unchanged.
            if (mCurCount == 1 && mHeroLuckyDict.ContainsKey(mCurHeroId)) {
                if (mHeroLuckyDict[mCurHeroId] >= 5) {
                    mHeroLuckyDict[mCurHeroId] = 0;
                } else {
                    mHeroLuckyDict[mCurHeroId] = mHeroLuckyDict[mCurHeroId] + 1;
                }
            }
            // Sent only on victory; both the list controller and the fight view redraw on it.
            NotifyAnObserver("OnHeroChallanceSuccess");
        } else {
            Logger.Log("戰鬥失敗！");
        }
    }
    #endregion


    /// <summary>
    /// 通过英雄ID获取幸运值
    /// </summary>
    /// <returns>The lucky by identifier.</returns>
    /// <param name="heroId">Hero identifier.</param>
    public int GetLuckyById(int heroId) {
        // The dictionary indexer throws KeyNotFoundException for any hero that was not in the open
        // response.
        return mHeroLuckyDict[heroId];
    }

    /// <summary>
    /// 通过英雄ID获取英雄
    /// </summary>
    /// <returns>The hero fight by hero identifier.</returns>
    /// <param name="heroId">Hero identifier.</param>
    public XmlHeroFight GetHeroFightByHeroId(int heroId) {
        XmlHeroFight xmlHeroFight = null;
        List<XmlHeroFight> data = XmlModel.GetAll<XmlHeroFight>();
        // Returns the first row with a matching hero_id, or null when none matches.
        for (int i = 0; i < data.Count; i++) {
            if (data[i].hero_id == heroId) {
                xmlHeroFight = data[i];
                break;
            }
        }
        return xmlHeroFight;
    }
}
