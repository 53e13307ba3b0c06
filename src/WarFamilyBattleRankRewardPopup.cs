/*
 * Popup listing the rank rewards of one dojo. Show creates and registers the popup on first use
 * and keeps the component in a static field. It then sets the dojo and calls InvalidNow so that
 * CommitData rebuilds the list from that dojo's XmlAllTeamFight rewards.
 */
using UnityEngine;
public class WarFamilyBattleRankRewardPopup : UIAutoCommitBehaviour {
    UIListContent mListContent;
    UILabel mLblDesc;
    ListCollection mListCollection;
    int mDojo;
    private static WarFamilyBattleRankRewardPopup mInstance = null;
    protected override void Start() {
        mLblDesc = UnityHelper.GetLabel(transform, "Desc");
        mLblDesc.text = "週六23點結算排名獎勵";
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("WarFamilyBattleRankRewardItemRender", "WarFamily");
        UIButton btnClose = UnityHelper.GetButton(transform, "Background/Close");
        EventDelegate.Add(btnClose.onClick, OnClickClose);
        base.Start();
    }
    protected override void CommitData() {
        // This needs a table row for mDojo; a missing row makes the reward_ access below throw.
        XmlAllTeamFight xml = XmlModel.Get<XmlAllTeamFight>(mDojo);
        if (mListCollection == null) {
            mListCollection = new ListCollection();
        }
        mListCollection.Clear();
        for (int i = 0; i < xml.reward_.Length; i++) {
            WarFamilyBattleRankRewardItemValue data = new WarFamilyBattleRankRewardItemValue();
            data.index = (i + 1);
            data.reward = xml.reward_[i];
            // Only indices 1 to 4 are listed; with six reward_ entries, four rows appear and the
            // last two are skipped.
            if (data.index < 5) {
                mListCollection.Add(data);
            }
        }
        mListContent.DataProvider = mListCollection;
        base.CommitData();
    }
    private void OnClickClose() {
        PopupManager.RemovePopup(gameObject, true);
    }
    /// <summary>
    /// Later calls reuse the stored instance and only change the dojo before forcing a commit.
    /// </summary>
    public static void Show(int dojo) {
        if (mInstance == null) {
            GameObject prefab = AssetManager.LoadAtModule("WarFamilyBattleRankRewardPopup", "WarFamily");
            GameObject go = Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(go, true, true, null);
            mInstance = go.GetComponent<WarFamilyBattleRankRewardPopup>();
        }
        mInstance.mDojo = dojo;
        mInstance.InvalidNow();
    }
}
