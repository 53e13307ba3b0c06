/*
 * Shows the player's dojo battle records. Start subscribes to the model and sets up the view
 * before CommitData sends the record request. The observer callback rebuilds the list and shows an
 * empty-state object when nothing came back. Setting Data after Start sends the request again.
 */
using UnityEngine;

public class WarFamilyBattleRecordController : Controller {
    UIPanel mPanel;
    UIListContent mListContent;
    GameObject mGoNull;
    ListCollection mListCollection;
    object mData;
    bool mIsInit;
    WarFamilyModel mWarFamilyModel;
    protected override void Start() {
        InitEvent();
        InitView();
        mIsInit = true;
        CommitData();
        base.Start();
    }
    void InitEvent() {
        mWarFamilyModel = ModelManager.GetModel<WarFamilyModel>();
        mWarFamilyModel.AddObserver("GetWarFamilyBattleRecord", OnGetWarFamilyBattleRewordSucceed);
    }
    void InitView() {
        UIButton btnClose = UnityHelper.GetButton(transform, "Top/Close");
        EventDelegate.Add(btnClose.onClick, OnClickClose);
        mPanel = UnityHelper.Get<UIPanel>(transform, "Center/ScrollView");
        Vector4 vec4 = mPanel.baseClipRegion;
        // The clip height follows the screen, and the center is moved down by half of it so the
        // region runs from 0 down to minus its height. A RealHeight of 1136 gives 756 tall with
        // its center at -378.
        vec4.w = Config.RealHeight - 380;
        vec4.y = -vec4.w / 2;
        mPanel.baseClipRegion = vec4;
        mListContent = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("WarFamilyBattleRecordItemRender", "WarFamily");
        mGoNull = UnityHelper.GetObject(transform, "Center/Null");
    }
    void OnDestroy() {
        // Removal uses the same event name and handler as InitEvent, so a destroyed controller
        // stops receiving record events.
        if (mWarFamilyModel != null) {
            mWarFamilyModel.RemoveObserver("GetWarFamilyBattleRecord", OnGetWarFamilyBattleRewordSucceed);
        }
    }
    void CommitData() {
        if (mIsInit) {
            mWarFamilyModel.DoGetWarFamilyBattleRecord();
        }
    }
    void OnGetWarFamilyBattleRewordSucceed(object data) {
        WarBattleRecordInfoValue vo = data as WarBattleRecordInfoValue;
        if (mListCollection == null) {
            mListCollection = new ListCollection();
        }
        // A null or empty response still clears the old rows, and the empty-state object shows
        // whenever the list ends empty.
        mListCollection.Clear();
        if (vo != null && vo.info != null && vo.info.Count > 0) {
            for (int i = 0; i < vo.info.Count; i++) {
                mListCollection.Add(vo.info[i]);
            }
        }
        mGoNull.gameObject.SetActive(mListCollection.Count == 0);
        mListContent.DataProvider = mListCollection;
    }
    private void OnClickClose() {
        // Closing only deactivates the object, so the subscription stays until OnDestroy.
        gameObject.SetActive(false);
    }
    public object Data {
        get {
            return mData;
        }
        set {
            mData = value;
            if (mIsInit) {
                CommitData();
            }
        }
    }
}
