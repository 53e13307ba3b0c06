/*
 * Builds the activity hub list. Start sizes the scroll view, fills it with a fixed sequence of
 * activity entries, and subscribes to ActivityModel for the diamond battle timer and red dot
 * updates. Entries alternate dir between -1 and 1 and take their red dot flag from the user's
 * ext_icon slots or from other models. Clicking an entry opens the module whose name it carries.
 */
using System;
using UnityEngine;

public class ActivityController : MonoBehaviour {
    private ActivityModel mActivityModel;

	private UIListContent content;
    private ListCollection list;

    private void Start() {


        UIPanel mScrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");

        Vector4 mScrollViewVec4 = mScrollView.baseClipRegion;
        // Clip height is RealHeight minus 149; with 960 that is 811, and centring at -405.5 makes
        // the region hang down from the panel origin.
        mScrollViewVec4.w = Config.RealHeight - 214 + 80 - 15;
        mScrollViewVec4.y = -mScrollViewVec4.w / 2;
        mScrollView.baseClipRegion = mScrollViewVec4;

        UIListScrollView listScrollView = mScrollView.GetComponent<UIListScrollView>();
        listScrollView.BoundsMax = new Vector3(0f, 580f, 0f);

        list = GetDataProvider();
        content = UnityHelper.Get<UIListContent>(mScrollView, "ListContent");
        content.ItemRenderer = AssetManager.LoadAtModule("ActivityItemRenderer", "Activity");
        content.eventHandler = OnClickTraining;
        content.DataProvider = list;
        content.childrenCount = list.Count;
        content.InvalidAnimateNow(2);

        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Normal);

        mActivityModel = ModelManager.GetModel<ActivityModel>();
        // DiamondBattle shows the 7 days set in GetDataProvider until this reply updates it.
        mActivityModel.DoGetDiamondBattleInfoRequest();
        mActivityModel.AddObserver("activityDiamond", OnActivityDiamond);
        mActivityModel.AddObserver("UpdateFlag", UpdateRedDot);
    }

    private void OnDestroy() {
        if (mActivityModel != null) {
            mActivityModel.RemoveObserver("activityDiamond", OnActivityDiamond);
            mActivityModel.RemoveObserver("UpdateFlag", UpdateRedDot);
            // Resets openType on the shared model as the screen closes.
            mActivityModel.openType = 0;
            mActivityModel = null;
        }
    }

    /// <summary>
    /// Replaces the DiamondBattle entry's day count with one derived from the reply's ctime and
    /// redraws it in place.
    /// </summary>
    private void OnActivityDiamond(object data) {
        DiamondBattleInfoValue vo = (DiamondBattleInfoValue)data;
        for (int j = 0; j < list.Count; j++) {
            ActivityValue value = (ActivityValue)list[j];
            if (value.module == "DiamondBattle") {
                value.time = SetDayLeftTime(vo.ctime);
                content.DataProvider.UpdateItem(value);
            }
        }
    }

    /// <summary>
    /// Finds the entry whose module equals the update's name and copies its red dot flag.
    /// </summary>
    private void UpdateRedDot(object data) {
        CityNavigationValue vo = data as CityNavigationValue;
        for (int i = 0; i < list.Count; i++) {
            ActivityValue value = (ActivityValue)list[i];
            if (value.module == vo.name) {
                value.flag = vo.value;
                content.DataProvider.UpdateItem(value);
            }
        }
    }

    /// <summary>
    /// Converts seconds to whole days, rounded up. Time 90000 gives 90000000 / 86400 = 1041.67
    /// after rounding to two places, then 1.04167, which ceils to 2; time 86400 gives exactly 1.
    /// Negative times count as their absolute value.
    /// </summary>
    public static int SetDayLeftTime(int time) {
        decimal sec = time * 1000;
        decimal day = Math.Abs(Math.Round(sec / (86400), 2));
        int centesimal = (int)Math.Ceiling(day / 1000);
        return centesimal;
    }

    /// <summary>
    /// Entry order here is the display order; dir alternates starting at -1, and only the last
    /// entry has isLast set to true.
    /// </summary>
    private ListCollection GetDataProvider() {
        UserValue value = GlobalModel.GetUser();
        ListCollection list = new ListCollection();

        ActivityValue item = new ActivityValue();
        item.dir = -1;
        item.module = "BossBattle";
        // Slot 5 is read here before it is cleared at the end, so the flag keeps its value for
        // this screen.
        item.flag = value.ext_icon[5] == 1;
        list.Add(item);

        item = new ActivityValue();
        item.dir = 1;
        item.time = 7;
        item.module = "DiamondBattle";
        list.Add(item);

        item = new ActivityValue();
        item.dir = -1;
        item.module = "Arena";
        list.Add(item);

        item = new ActivityValue();
        item.dir = 1;
        item.module = "SnatchTreasure";
        item.flag = ModelManager.GetModel<GlobalModel>().CheckTreasureFargmentCompose;
        list.Add(item);

        item = new ActivityValue();
        item.dir = -1;
        item.module = "HellBattle";
        item.flag = value.ext_icon[15] == 1;
        list.Add(item);

        item = new ActivityValue();
        item.dir = 1;
        item.module = "DragonQuest";
        item.flag = value.ext_icon[UserExtIconType.THE_DRAGON_KING] > 0;
        list.Add(item);

        item = new ActivityValue();
        item.dir = -1;
        item.module = "LockDemonTower";
        item.flag = value.ext_icon[4] > 0;
        list.Add(item);

        item = new ActivityValue();
        item.dir = 1;
        item.module = "Copper";
        list.Add(item);

        item = new ActivityValue();
        item.dir = -1;
        item.module = "HeroChallance";
        item.isLast = false;
        list.Add(item);

        item = new ActivityValue();
        item.dir = 1;
        item.module = "Ghost";
        item.flag = value.ext_icon[8] == 1;
        list.Add(item);

        item = new ActivityValue();
        item.dir = -1;
        item.module = "Explore";
        item.flag = value.ext_icon[(int)ADD_ONS.EXPLORE] > 0;
        list.Add(item);

        item = new ActivityValue();
        item.dir = 1;
        item.module = "HeroRank";
        // HeroRank's dot needs both a loaded arena value and at least one remaining fight.
        item.flag = ModelManager.GetModel<HeroRankModel>().OpenEnterArenaListValue != null && ModelManager.GetModel<HeroRankModel>().OpenEnterArenaListValue.otherinfo.fight_num > 0;
        list.Add(item);

        item = new ActivityValue();
        item.dir = -1;
        item.module = "MatchMagical";
        item.flag = value.ext_icon[10] == 1;
        list.Add(item);

        item = new ActivityValue();
        item.dir = 1;
        item.module = "WarFamily";
        list.Add(item);

        item = new ActivityValue();
        item.dir = -1;
        item.module = "AttributeGame";
        item.flag = value.ext_icon[27] == 1;
        list.Add(item);

        item = new ActivityValue();
        item.dir = 1;
        item.module = "TreasureStone";
        item.isLast = true;
        list.Add(item);

        // Slots 7 and 5 are reset on the shared user value after the list is built, so a later
        // call reads them as 0 unless they change in between.
        value.ext_icon[7] = 0;
        value.ext_icon[5] = 0;
        return list;
    }

    private void OnClickTraining(string type, object data) {
        ActivityValue itemValue = data as ActivityValue;
        // Opens the module named by the clicked entry; the event type is not checked.
        ModuleManager.Show(itemValue.module);
    }
}
