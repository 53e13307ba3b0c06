/*
 * Holds a WarHeroInfoValue for the battle fight view using the shared controller pattern. Start
 * fetches WarFamilyModel and sets the init flag. The Data setter calls CommitData only once that
 * flag is set, so data assigned earlier waits for Start.
 */
using UnityEngine;
public class WarFamilyBattleFightController : Controller {
    WarFamilyModel mWarFamilyModel;
    bool mIsInit;
    WarHeroInfoValue mData;
    protected override void Start() {
        InitEvent();
        InitView();
        mIsInit = true;
        CommitData();
        base.Start();
    }
    void InitEvent() {
        mWarFamilyModel = ModelManager.GetModel<WarFamilyModel>();
    }
    void InitView() { }
    void OnDestroy() {
        if (mWarFamilyModel != null) { }
    }
    void CommitData() {
        if (mIsInit && mData != null) { }
    }
    public WarHeroInfoValue Data {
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
