/*
 * Drives the dungeon screen, which has three tabs: general, elite and activity. A single list view
 * shows whichever dungeon list the model holds for the current tab. Start registers model
 * notifications and tab callbacks, and OnDestroy removes them. Picking a tab either rebinds cached
 * model data or asks the model to load it. The matching result notification then fills the list
 * and may automatically enter a dungeon whose id is pending in the model. List item events go
 * through OnTriggerEvent, which lazily creates child panels (map, elite fight, farm, fight select)
 * under this transform and wires their callbacks back here.
 */
using UnityEngine;

public class DungeonController : MonoBehaviour
{
    public UITexture listBackground;

    public UIToggle tabGeneral;

    public UIToggle tabElite;

    public UIToggle tabActivity;

    public UIPanel scrollView;

    public UIPanel dungeonCountPanel;

    public UILabel dungeonCount;

    public UIButton dungeonEliteAddCount;

    public UISprite eliteRedPoint;

    public UISprite activityRedPoint;

    /// <summary>
    /// The child panels below are created on first use and then reused. Panels destroyed elsewhere
    /// compare equal to null under Unity's overloaded ==, so they are rebuilt the next time they
    /// are needed.
    /// </summary>
    private GameObject dungeonMapGO;

    private GameObject dungeonEliteFightGO;

    private GameObject dungeonFarmFightGO;

    private GameObject dungeonNewFightSelectGO;

    private UIListContent mListContent;

    private DungeonModel mModel;

    private FateModel mFateModel;

    /// <summary>
    /// Index of the last accepted tab: 1 general, 2 elite, 3 activity. It stays 0 until one is
    /// accepted. The level-locked tabs use it to snap the toggles back.
    /// </summary>
    private int _curTabIndex;

    private void Start()
    {
        // Resizes the clip region to the screen height, keeping its x and width. For example, with
        // RealHeight 1136 the height w is 1136 - 390 = 746 and the centre y is -373, so the region
        // spans from 0 down to -746.
        Vector4 vector = new Vector4();
        Vector4 baseClipRegion = this.scrollView.baseClipRegion;
        vector.x = baseClipRegion.x;
        vector.z = baseClipRegion.z;
        vector.w = Config.RealHeight - 420f + 30f;
        vector.y = -vector.w / 2f;
        this.scrollView.baseClipRegion = vector;
        this.listBackground.height = (int)Config.RealHeight;
        this.mListContent = this.scrollView.GetComponentInChildren<UIListContent>();
        // The renderer and event handler must be set before any DataProvider is assigned, because
        // every list item event comes back through OnTriggerEvent.
        this.mListContent.ItemRenderer = AssetManager.LoadAtModule("DungeonsItemRenderer", "Dungeon");
        this.mListContent.eventHandler = new TypeEventHandler(this.OnTriggerEvent);
        this.mModel = ModelManager.GetModel<DungeonModel>();
        this.mFateModel = ModelManager.GetModel<FateModel>();
        this.mModel.AddObserver("GeneralDungeonResult", new NotificationObserver(this.OnGeneralDungeonResult));
        this.mModel.AddObserver("EliteDungeonResult", new NotificationObserver(this.OnEliteDungeonResult));
        this.mModel.AddObserver("GeneralDungeonFightSuccess", new NotificationObserver(this.OnUpdateFightSuccess));
        this.mModel.AddObserver("GeneralDungeonGetBoxRewardSuccess", new NotificationObserver(this.OnUpdateGetBoxRewardSuccess));
        this.mModel.AddObserver("EliteDungeonFightSuccess", new NotificationObserver(this.OnUpdateEliteDungeonFightSuccess));
        this.mModel.AddObserver("EliteDungeonOpen", new NotificationObserver(this.OnUpdateEliteDungeonOpen));
        this.mModel.AddObserver("ActivityDungeonResult", new NotificationObserver(this.OnActivityDungeonResult));
        this.mModel.AddObserver("GetFubenPreBuy", new NotificationObserver(this.OnGetFubenPreBuy));
        this.mModel.AddObserver("GeneralDungeonUpdate", new NotificationObserver(this.OnGeneralDungeonUpdate));
        EventDelegate.Add(this.tabGeneral.onChange, new EventDelegate.Callback(this.OnTabGeneral));
        EventDelegate.Add(this.tabElite.onChange, new EventDelegate.Callback(this.OnTabElite));
        EventDelegate.Add(this.tabActivity.onChange, new EventDelegate.Callback(this.OnTabActivity));
        EventDelegate.Add(this.dungeonEliteAddCount.onClick, new EventDelegate.Callback(this.OnClickEliteAddCount));
        // Loads the activity dungeon data straight away. Its result also sets the activity red
        // point before the activity tab is ever opened.
        this.InitializeData();
    }

    private void OnDestroy()
    {
        if (this.mModel != null)
        {
            this.mModel.RemoveObserver("GeneralDungeonResult", new NotificationObserver(this.OnGeneralDungeonResult));
            this.mModel.RemoveObserver("EliteDungeonResult", new NotificationObserver(this.OnEliteDungeonResult));
            this.mModel.RemoveObserver("GeneralDungeonFightSuccess", new NotificationObserver(this.OnUpdateFightSuccess));
            this.mModel.RemoveObserver("GeneralDungeonGetBoxRewardSuccess", new NotificationObserver(this.OnUpdateGetBoxRewardSuccess));
            this.mModel.RemoveObserver("EliteDungeonFightSuccess", new NotificationObserver(this.OnUpdateEliteDungeonFightSuccess));
            this.mModel.RemoveObserver("EliteDungeonOpen", new NotificationObserver(this.OnUpdateEliteDungeonOpen));
            this.mModel.RemoveObserver("ActivityDungeonResult", new NotificationObserver(this.OnActivityDungeonResult));
            this.mModel.RemoveObserver("GetFubenPreBuy", new NotificationObserver(this.OnGetFubenPreBuy));
            this.mModel.RemoveObserver("GeneralDungeonUpdate", new NotificationObserver(this.OnGeneralDungeonUpdate));
            // Clears the pending auto-open ids so that a later visit to this screen does not jump
            // into a dungeon again.
            this.mModel.OpenID = 0;
            this.mModel.EliteOpenID = 0;
            this.mModel = null;
        }
        if (this.tabGeneral != null)
        {
            EventDelegate.Remove(this.tabGeneral.onChange, new EventDelegate.Callback(this.OnTabGeneral));
        }
        if (this.tabElite != null)
        {
            EventDelegate.Remove(this.tabElite.onChange, new EventDelegate.Callback(this.OnTabElite));
        }
        if (this.tabActivity != null)
        {
            EventDelegate.Remove(this.tabActivity.onChange, new EventDelegate.Callback(this.OnTabActivity));
        }
        if (this.dungeonEliteAddCount != null)
        {
            EventDelegate.Remove(this.dungeonEliteAddCount.onClick, new EventDelegate.Callback(this.OnClickEliteAddCount));
        }
    }

    private void InitializeData()
    {
        this.mModel.DoGetActivityFuben();
    }

    private void OnTabGeneral()
    {
        // onChange fires both when a toggle turns on and when it turns off. The value check makes
        // only the newly selected tab act.
        if (this.tabGeneral.value)
        {
            // Hides any limit shop goods badge, which this class creates under its own transform
            // with exactly this name.
            GameObject @object = UnityHelper.GetObject(base.transform, "LimitShopGoods");
            if (@object != null)
            {
                @object.SetActive(false);
            }
            AudioManager.GetInstance().PlaySound("normal_button");
            this._curTabIndex = 1;
            this.dungeonCountPanel.gameObject.SetActive(false);
            // Data already loaded is shown again through the result handler with animation on.
            // Otherwise the load request's result notification fills the list later.
            if (this.mModel.mGeneralDungeonList.Count > 0)
            {
                this.OnGeneralDungeonResult(true);
            }
            else
            {
                this.mModel.DoInitializeGeneralDungeon();
            }
            this.mModel.mCurDungeonType = 1;
        }
    }

    private void OnTabElite()
    {
        if (this.tabElite.value)
        {
            AudioManager.GetInstance().PlaySound("normal_button");
            // Below level 15 the selection is rejected and the toggle of the previous tab is set
            // back on. With _curTabIndex still 0, no toggle is restored.
            if (GlobalModel.GetUser().level < 15)
            {
                LabelAlert.Show("精英副本需要15級開放！", null);
                if (this._curTabIndex == 1)
                {
                    this.tabGeneral.value = true;
                }
                if (this._curTabIndex == 2)
                {
                    this.tabElite.value = true;
                }
            }
            else
            {
                // Shows limit shop popup type 2. When it closes, CloseLimitShopEventHandler
                // decides whether the small goods badge appears.
                LimitShopPopup.Show(2, new EventHandler(this.CloseLimitShopEventHandler), DungeonModel.isShowingLimitShopGoods);
                this._curTabIndex = 2;
                this.dungeonCountPanel.gameObject.SetActive(true);
                if (this.mModel.mEliteDungeonList.Count > 0)
                {
                    this.SetEliteData(true);
                }
                else
                {
                    this.mModel.DoInitializeEliteDungeon();
                }
                this.mModel.mCurDungeonType = 2;
            }
        }
    }

    private void OnTabActivity()
    {
        if (this.tabActivity.value)
        {
            GameObject @object = UnityHelper.GetObject(base.transform, "LimitShopGoods");
            if (@object != null)
            {
                @object.SetActive(false);
            }
            AudioManager.GetInstance().PlaySound("normal_button");
            // The same level gate as the elite tab, at level 25. Here it restores whichever of the
            // general or elite toggles was active before.
            if (GlobalModel.GetUser().level < 25)
            {
                LabelAlert.Show("活動副本需要25級開放！", null);
                if (this._curTabIndex == 1)
                {
                    this.tabGeneral.value = true;
                }
                else if (this._curTabIndex == 2)
                {
                    this.tabElite.value = true;
                }
            }
            else
            {
                this._curTabIndex = 3;
                this.dungeonCountPanel.gameObject.SetActive(false);
                // The activity list is always requested again rather than reused.
                // OnActivityDungeonResult binds it when the reply arrives.
                this.mModel.DoGetActivityFuben();
                this.mModel.mCurDungeonType = 3;
            }
        }
    }

    private void OnTriggerEvent(string type, object data)
    {
        // The model reference is null only after OnDestroy, or if Start never ran, so list events
        // arriving then produce only an error alert.
        if (this.mModel == null)
        {
            Alert.Show("DungeonController code:120 出錯了!", string.Empty, 1u, null, null);
            return;
        }
        if (type == "EliteDungeon")
        {
            this.EnterEliteDungeon((FubenEliteListVO)data);
        }
        else if (type == "GeneralDungeon")
        {
            FubenDungeonListVO fubenDungeonListVO = (FubenDungeonListVO)data;
            XmlDungeon xmlData = XmlModel.Get<XmlDungeon>(fubenDungeonListVO.dungeon_id);
            // A general dungeon opens only when the server marks it open and the player meets the
            // level limit from its XML row. Otherwise that row's mission_show_name text is shown
            // as the hint.
            if (fubenDungeonListVO.is_open == 1 && GlobalModel.GetUser().level >= xmlData.level_limit1)
            {
                this.mModel.EnterDungeonMap(fubenDungeonListVO);
                this.EnterGeneralDungeon(fubenDungeonListVO);
                // A story popup is shown only on the first visit, when no stars have been earned
                // yet, and only if stories are turned on in Config.
                if (fubenDungeonListVO.cur_star == 0 && Config.IsShowStory)
                {
                    GuideStoryPopup.Show(fubenDungeonListVO.dungeon_id, null);
                }
            }
            else
            {
                LabelAlert.Show(xmlData.mission_show_name, null);
            }
            Logger.Log("進入普通副本：" + xmlData.name);
        }
        else if (type == "ActivityDungeon")
        {
            FubenActivityListVO fubenActivityListVO = (FubenActivityListVO)data;
            GlobalModel model = ModelManager.GetModel<GlobalModel>();
            DirectValue directByID = model.GetDirectByID(12086);
            // Entries with proc above 0 can be entered directly. Activity dungeon 1 uses the farm
            // panel with a fixed id, and every other entry uses the fight select panel.
            if (fubenActivityListVO.proc > 0)
            {
                if (fubenActivityListVO.dungeon_id == 1)
                {
                    this.OpenActivityDungeonFarm(250001);
                }
                else
                {
                    this.OpenActivityDungeon(fubenActivityListVO);
                }
            }
            else if (directByID != null)
            {
                if (directByID.num > 0 && fubenActivityListVO.dungeon_id == 1)
                {
                    this.OpenActivityDungeonFarm(250001);
                }
                else
                {
                    this.BuyActivityDungeonCount(fubenActivityListVO.dungeon_id);
                }
            }
            else
            {
                this.BuyActivityDungeonCount(fubenActivityListVO.dungeon_id);
            }
        }
        else if (type == "ActivityPreBuyType")
        {
            // A pre-buy request from a list item carries the activity dungeon id as a boxed int.
            this.BuyActivityDungeonCount((int)data);
        }
    }

    private void EnterGeneralDungeon(FubenDungeonListVO voData)
    {
        // Creates the map panel once, parented here at the origin with unit scale. Afterwards it
        // is only reactivated.
        if (this.dungeonMapGO == null)
        {
            GameObject original = AssetManager.LoadAtModule("DungeonMap", "Dungeon");
            this.dungeonMapGO = (UnityEngine.Object.Instantiate(original) as GameObject);
            this.dungeonMapGO.transform.parent = base.transform;
            this.dungeonMapGO.transform.localPosition = new Vector3(0f, 0f, 0f);
            this.dungeonMapGO.transform.localScale = Vector3.one;
        }
        else
        {
            this.dungeonMapGO.SetActive(true);
        }
        DungeonMapController component = this.dungeonMapGO.GetComponent<DungeonMapController>();
        // Assigning Data here refreshes the map for the chosen dungeon. The callbacks are then
        // rebound on every entry.
        component.Data = voData;
        component.nextDungeonEventHandler = new EventHandler(this.GoToNextDungeon);
        component.exitDungeonMapEventHandler = new EventHandler(this.ExitDungeonMap);
    }

    private void GoToNextDungeon(object data)
    {
        if (this.dungeonMapGO != null)
        {
            // The field is not cleared. Because Unity's == treats the destroyed object as null,
            // EnterGeneralDungeon instantiates a fresh map for the next dungeon.
            UnityEngine.Object.Destroy(this.dungeonMapGO);
        }
        int dungeonID = (int)data;
        FubenDungeonListVO dungeonData = this.mModel.GetDungeonData(dungeonID);
        if (dungeonData != null)
        {
            // Delaying by 0.2 seconds lets the deferred Destroy finish before NextDungeon builds
            // the new map. If no list entry matches the id, nothing happens.
            UpdateManager.GetInstance().DelayCall(new EventHandler(this.NextDungeon), 0.2f, dungeonData);
        }
    }

    private void NextDungeon(object val)
    {
        // Removes the delayed call before re-entering, so it runs once.
        UpdateManager.GetInstance().RemoveDelayCall(new EventHandler(this.NextDungeon));
        FubenDungeonListVO fubenDungeonListVO = (FubenDungeonListVO)val;
        // Goes back through OnTriggerEvent so that the open and level checks and the story popup
        // apply to the next dungeon too.
        this.OnTriggerEvent("GeneralDungeon", fubenDungeonListVO);
    }

    private void ExitDungeonMap(object data)
    {
        int id = (int)data;
        // Refreshes every list row with this dungeon id, so changes made inside the map, such as
        // stars, show up in the list.
        foreach (FubenDungeonListVO current in this.mModel.mGeneralDungeonList)
        {
            if (current.dungeon_id == id)
            {
                this.mModel.mGeneralDungeonList.UpdateItem(current);
            }
        }
    }

    private void OnGeneralDungeonResult(object data = null)
    {
        // The general dungeon list becomes the shown data. ResetPosition then scrolls it back to
        // the start.
        this.mListContent.DataProvider = this.mModel.mGeneralDungeonList;
        this.mListContent.ResetPosition();
        // A true flag plays a bounce: the list springs 150 units down, then SetPos springs it back
        // up. The bounce is skipped when a switch to the activity tab (TabType 2) is pending. A
        // null flag cannot be unboxed here.
        if ((bool)data && this.mModel.TabType != 2)
        {
            SpringPanel.Begin(this.scrollView.gameObject, new Vector3(0f, this.scrollView.transform.localPosition.y - 150f, 0f), 50f).onFinished = new SpringPanel.OnFinished(this.SetPos);
        }
        // A pending OpenID enters that general dungeon once, and the id is cleared afterwards
        // whether or not a match was found.
        if (this.mModel.OpenID != 0 && this.mModel.mGeneralDungeonList.Count > 0)
        {
            FubenDungeonListVO dungeonData = this.mModel.GetDungeonData(this.mModel.OpenID);
            if (dungeonData != null)
            {
                this.OnTriggerEvent("GeneralDungeon", dungeonData);
            }
            this.mModel.OpenID = 0;
        }
        // A pending elite id forces the elite tab. SetEliteData then finds and enters that elite
        // dungeon.
        if (this.mModel.EliteOpenID != 0)
        {
            this.tabElite.value = true;
            this.OnTabElite();
        }
        // TabType is a one-shot request to switch tabs: 1 selects elite and 2 selects activity. It
        // is reset to 0 so later results do not switch tabs again.
        if (this.mModel.TabType == 1)
        {
            this.tabElite.value = true;
            this.OnTabElite();
        }
        else if (this.mModel.TabType == 2)
        {
            this.tabActivity.value = true;
            this.OnTabActivity();
        }
        this.mModel.TabType = 0;
    }

    private void OnGeneralDungeonUpdate(object data)
    {
        // Works the same way as ExitDungeonMap: every list row whose id matches the notified id is
        // redrawn.
        int id = (int)data;
        foreach (FubenDungeonListVO current in this.mModel.mGeneralDungeonList)
        {
            if (current.dungeon_id == id)
            {
                this.mModel.mGeneralDungeonList.UpdateItem(current);
            }
        }
    }

    private void EnterEliteDungeon(FubenEliteListVO data)
    {
        FubenEliteListVO fubenEliteListVO = data;
        XmlEliteDungeon xmlEliteDungeon = XmlModel.Get<XmlEliteDungeon>(fubenEliteListVO.elite_id);
        // Mirrors the elite count label, where index 0 is the number used and index 1 the daily
        // limit. An open dungeon with no attempts left does nothing here.
        if (fubenEliteListVO.is_open == 1)
        {
            if (this.mModel.mEliteCount[0] < this.mModel.mEliteCount[1])
            {
                this.mModel.EnterDungeonEliteFight(fubenEliteListVO);
                if (this.dungeonEliteFightGO == null)
                {
                    GameObject original = AssetManager.LoadAtModule("DungeonEliteFight", "Dungeon");
                    this.dungeonEliteFightGO = (UnityEngine.Object.Instantiate(original) as GameObject);
                    this.dungeonEliteFightGO.transform.parent = base.transform;
                    this.dungeonEliteFightGO.transform.localPosition = new Vector3(0f, 0f, 0f);
                    this.dungeonEliteFightGO.transform.localScale = Vector3.one;
                }
                DungeonEliteFightController component = this.dungeonEliteFightGO.GetComponent<DungeonEliteFightController>();
                component.Data = fubenEliteListVO;
            }
        }
        else if (xmlEliteDungeon.open_mission_id > 0)
        {
            foreach (FubenDungeonListVO current in this.mModel.mGeneralDungeonList)
            {
                if (current.dungeon_id == xmlEliteDungeon.open_mission_id - 1)
                {
                    if (this.mModel.isNormalDungeonPass(current.npc_info))
                    {
                        LabelAlert.Show("開啟條件：通關" + XmlModel.Get<XmlEliteDungeon>(xmlEliteDungeon.before_eliteid).name, null);
                    }
                    else
                    {
                        LabelAlert.Show("開啟條件：通關" + XmlModel.Get<XmlDungeon>(xmlEliteDungeon.open_mission_id - 1).name, null);
                    }
                    break;
                }
            }
        }
        else
        {
            LabelAlert.Show("該副本未達到開放條件！", null);
        }
        Logger.Log("進入精英副本：" + xmlEliteDungeon.name);
    }

    private void OnEliteDungeonResult(object data)
    {
        // An elite result rebinds the list only while the elite tab is selected, and without the
        // bounce. The red point is updated either way.
        if (this.tabElite.value && this.mModel.mEliteDungeonList.Count > 0)
        {
            this.SetEliteData(false);
        }
        this.checkEliteRedPoint();
    }

    private void SetPos()
    {
        // The second half of the bounce, moving the list back up 150 units with a softer spring
        // strength of 10.
        SpringPanel.Begin(this.scrollView.gameObject, new Vector3(0f, this.scrollView.transform.localPosition.y + 150f, 0f), 10f);
    }

    private void SetEliteData(bool isAnimate = true)
    {
        this.mListContent.DataProvider = this.mModel.mEliteDungeonList;
        this.mListContent.ResetPosition();
        if (isAnimate)
        {
            SpringPanel.Begin(this.scrollView.gameObject, new Vector3(0f, this.scrollView.transform.localPosition.y - 150f, 0f), 50f).onFinished = new SpringPanel.OnFinished(this.SetPos);
        }
        if (this.mModel.mEliteCount != null)
        {
            // Shows the attempts left as limit minus used. For example, a limit of 3 with 1 used
            // displays 2.
            this.dungeonCount.text = "今日剩餘[00ff00]" + (this.mModel.mEliteCount[1] - this.mModel.mEliteCount[0]) + "[ffffff]次";
        }
        // Looks for the pending EliteOpenID in the list and enters it. The alert appears only
        // after the last entry fails to match. The id is always cleared, so the search happens at
        // most once.
        if (this.mModel.EliteOpenID != 0 && this.mModel.mEliteDungeonList.Count > 0)
        {
            int count = this.mModel.mEliteDungeonList.Count;
            int i;
            for (i = 0; i < count; i++)
            {
                FubenEliteListVO fubenEliteListVO = (FubenEliteListVO)this.mModel.mEliteDungeonList[i];
                if (fubenEliteListVO.elite_id == this.mModel.EliteOpenID)
                {
                    this.EnterEliteDungeon(fubenEliteListVO);
                    break;
                }
                if (i == count - 1)
                {
                    LabelAlert.Show("該副本暫未開啟！", null);
                }
            }
            this.mModel.EliteOpenID = 0;
        }
    }

    private void OpenActivityDungeonFarm(int dungeonId)
    {
        // Built once and then reactivated, like the map. This panel has no position set, so it
        // keeps the prefab's local position.
        if (this.dungeonFarmFightGO == null)
        {
            GameObject original = AssetManager.LoadAtModule("DungeonFarmFight", "Dungeon");
            this.dungeonFarmFightGO = (UnityEngine.Object.Instantiate(original) as GameObject);
            this.dungeonFarmFightGO.transform.parent = base.transform;
            this.dungeonFarmFightGO.transform.localScale = Vector3.one;
        }
        else
        {
            this.dungeonFarmFightGO.SetActive(true);
        }
        DungeonFarmFight component = this.dungeonFarmFightGO.GetComponent<DungeonFarmFight>();
        // The callback is set before DungeonId, so the panel already has its handler by the time
        // its data changes.
        component.eventHandler = new EventHandler(this.FightActivityDungeonFarm);
        component.DungeonId = dungeonId;
    }

    private void OpenActivityDungeon(FubenActivityListVO vo)
    {
        if (this.dungeonNewFightSelectGO == null)
        {
            GameObject original = AssetManager.LoadAtModule("DungeonNewFightSelect", "Dungeon");
            this.dungeonNewFightSelectGO = (UnityEngine.Object.Instantiate(original) as GameObject);
            this.dungeonNewFightSelectGO.transform.parent = base.transform;
            this.dungeonNewFightSelectGO.transform.localScale = Vector3.one;
        }
        else
        {
            this.dungeonNewFightSelectGO.SetActive(true);
        }
        DungeonNewFightSelect component = this.dungeonNewFightSelectGO.GetComponent<DungeonNewFightSelect>();
        component.eventHandler = new EventHandler(this.FightActivityDungeon);
        component.Data = vo;
    }

    private void FightActivityDungeonFarm(object data)
    {
        // The farm panel passes back the id to challenge as a boxed int.
        this.mModel.DoChallengeActivityNpc((int)data);
    }

    private void FightActivityDungeon(object data)
    {
        XmlActivityDungeon xmlActivityDungeon = data as XmlActivityDungeon;
        // The chosen XML row is mapped back to its list entry through new_type. That entry's proc
        // decides between challenging by the XML id and buying more attempts.
        FubenActivityListVO activityDungeonDataByType = this.mModel.GetActivityDungeonDataByType(xmlActivityDungeon.new_type);
        if (activityDungeonDataByType.proc > 0)
        {
            this.mModel.DoChallengeActivityNpc(xmlActivityDungeon.id);
        }
        else
        {
            this.BuyActivityDungeonCount(activityDungeonDataByType.dungeon_id);
        }
    }

    private void OnClickEliteAddCount()
    {
        if (this.mModel != null)
        {
            // Attempts can be bought only once the remaining attempts reach 0. While some remain,
            // a reminder is shown. At 0, nothing else happens here.
            if (this.mModel.mEliteCount[1] - this.mModel.mEliteCount[0] > 0)
            {
                LabelAlert.Show("請使用完剩餘次數再選擇購買！", null);
            }
        }
        else
        {
            Alert.Show("DungeonController code:217 出錯了！", string.Empty, 1u, null, null);
        }
    }

    private void BuyActivityDungeonCount(int activityDungeonId)
    {
        // The id is stored on the model before the request is sent. The reply arrives as
        // GetFubenPreBuy and is handled by OnGetFubenPreBuy.
        this.mModel.mCurBuyActivityDungeonId = activityDungeonId;
        this.mModel.DoPreBuyFuben(activityDungeonId);
    }

    private void GeneralTween()
    {
        // Starts the list at y -200 and chains springs through -400, -290, -310 and -295, ending
        // at -300. Each step begins in the previous step's onFinished, which gives a settling
        // overshoot.
        this.scrollView.clipOffset = new Vector2(0f, -100f);
        this.scrollView.transform.localPosition = new Vector3(0f, -200f, 0f);
        SpringPanel.Begin(this.scrollView.gameObject, new Vector3(0f, -400f, 0f), 30f).onFinished = new SpringPanel.OnFinished(this.ScrollViewTween1);
    }

    private void ScrollViewTween1()
    {
        SpringPanel.Begin(this.scrollView.gameObject, new Vector3(0f, -290f, 0f), 40f).onFinished = new SpringPanel.OnFinished(this.ScrollViewTween2);
    }

    private void ScrollViewTween2()
    {
        SpringPanel.Begin(this.scrollView.gameObject, new Vector3(0f, -310f, 0f), 50f).onFinished = new SpringPanel.OnFinished(this.ScrollViewTween3);
    }

    private void ScrollViewTween3()
    {
        SpringPanel.Begin(this.scrollView.gameObject, new Vector3(0f, -295f, 0f), 50f).onFinished = new SpringPanel.OnFinished(this.ScrollViewTween4);
    }

    private void ScrollViewTween4()
    {
        SpringPanel.Begin(this.scrollView.gameObject, new Vector3(0f, -300f, 0f), 50f);
    }

    private void OnUpdateFightSuccess(object data)
    {
        // After a general fight is won, the map reopens on the model's current dungeon so its
        // progress is shown.
        this.EnterGeneralDungeon(this.mModel.mCurDungeonVO);
        this.mFateModel.isAfterBattle = true;
        XmlOpenConditions xmlData = XmlModel.Get<XmlOpenConditions>("Fate");
        // The fate list is requested only when the user's level reaches the open_point in the
        // "Fate" open-conditions row.
        if (GlobalModel.GetUser().level >= xmlData.open_point)
        {
            this.mFateModel.DoGetFateList();
        }
    }

    private void OnUpdateGetBoxRewardSuccess(object data)
    {
        // Reassigning Data redraws the map with the updated box state. This assumes the map panel
        // exists, since rewards are claimed from inside it.
        DungeonMapController component = this.dungeonMapGO.GetComponent<DungeonMapController>();
        component.Data = this.mModel.mCurDungeonVO;
    }

    private void OnUpdateEliteDungeonFightSuccess(object data)
    {
        LimitShopPopup.Show(2, new EventHandler(this.CloseLimitShopEventHandler), DungeonModel.isShowingLimitShopGoods);
        if (this.dungeonEliteFightGO != null)
        {
            // The field is cleared after Destroy, so the next elite entry builds a new fight
            // panel.
            UnityEngine.Object.Destroy(this.dungeonEliteFightGO);
            this.dungeonEliteFightGO = null;
        }
        if (this.mModel.mEliteCount != null)
        {
            this.dungeonCount.text = "今日剩餘[00ff00]" + (this.mModel.mEliteCount[1] - this.mModel.mEliteCount[0]) + "[ffffff]次";
        }
        this.checkEliteRedPoint();
    }

    private void OnUpdateEliteDungeonOpen(object data)
    {
        if (this.mModel.mEliteDungeonList.Count != 0)
        {
            // Rebinds the list only when the elite list has entries. Unlike SetEliteData, it
            // leaves the scroll position and count label alone.
            this.mListContent.DataProvider = this.mModel.mEliteDungeonList;
        }
    }

    private void OnActivityDungeonResult(object data)
    {
        if (this.mModel.mActivityDungeonList.Count != 0)
        {
            this.mListContent.DataProvider = this.mModel.mActivityDungeonList;
            if ((bool)data)
            {
                // Moves the list down 300 units. SetPos then brings it back up by 150.
                SpringPanel.Begin(this.scrollView.gameObject, new Vector3(0f, this.scrollView.transform.localPosition.y - 300f, 0f), 50f).onFinished = new SpringPanel.OnFinished(this.SetPos);
            }
        }
        this.checkActivityRedPoint();
    }

    private void OnGetFubenPreBuy(object data)
    {
        if (this.mModel.mFubenPreBuyData != null)
        {
            // Purchase type 3 is passed to the gold buy window. The close handler sends the
            // purchase only on confirmation.
            GoldBuyWin.Show(this.mModel.mFubenPreBuyData, 3u, null, new CloseEventHandler(this.onCloseGoldBuyWinHandler));
        }
        else
        {
            Alert.Show("DungeonController code:274 出錯了！", string.Empty, 1u, null, null);
        }
    }

    private void onCloseGoldBuyWinHandler(uint detail)
    {
        // A detail of 1 is the confirming choice. The purchase uses the type from the pre-buy data
        // that is still stored on the model.
        if (detail == 1u)
        {
            this.mModel.DoBuyFuben(this.mModel.mFubenPreBuyData.type);
            Logger.Log("確定購買副本次數！類型：" + this.mModel.mFubenPreBuyData.type);
        }
    }

    private void checkActivityRedPoint()
    {
        bool flag = false;
        if (this.mModel.mActivityDungeonList.Count != 0)
        {
            // The red point is lit when any activity dungeon is both unlocked for the user's level
            // and has attempts left (proc above 0). Entries with no XML row are skipped.
            foreach (FubenActivityListVO fubenActivityListVO in this.mModel.mActivityDungeonList)
            {
                XmlActivityDungeon xmlActivityDungeon = XmlModel.Get<XmlActivityDungeon>(fubenActivityListVO.dungeon_id);
                if (xmlActivityDungeon != null && GlobalModel.GetUser().level >= xmlActivityDungeon.open_lv && fubenActivityListVO.proc > 0)
                {
                    flag = true;
                }
            }
        }
        this.activityRedPoint.gameObject.SetActive(flag);
        this.checkRedPoint();
    }

    private void checkEliteRedPoint()
    {
        bool flag = false;
        // Lit whenever any elite attempts remain, for example a limit of 3 with 3 used gives 0 and
        // no point.
        if (this.mModel.mEliteCount[1] - this.mModel.mEliteCount[0] > 0)
        {
            flag = true;
        }
        this.eliteRedPoint.gameObject.SetActive(flag);
        this.checkRedPoint();
    }

    private void checkRedPoint()
    {
        // The navigation flag is only ever removed here, once both red points are hidden. It is
        // never added.
        if (!this.eliteRedPoint.gameObject.activeSelf && !this.activityRedPoint.gameObject.activeSelf)
        {
            NavigationHelper.RemoveFlag("Dungeon");
        }
    }

    private void OnTowerLimitShopGoodsCancelResult(object data)
    {
        GameObject @object = UnityHelper.GetObject(base.transform, "LimitShopGoods");
        // The goods badge is hidden when either coldtime or buyid is not positive. Otherwise it is
        // created or refreshed and shown.
        if ((data as LimitShopValue).coldtime <= 0 || (data as LimitShopValue).buyid <= 0)
        {
            if (@object != null)
            {
                @object.SetActive(false);
            }
        }
        else
        {
            if (@object == null)
            {
                GameObject original = AssetManager.LoadAtControls("LimitShopGoods");
                GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
                gameObject.transform.parent = base.transform;
                gameObject.transform.localScale = Vector3.one;
                // The badge is named "LimitShopGoods" so that the tab handlers and later calls
                // find it with the same name lookup.
                gameObject.transform.localPosition = new Vector3(240f, -375f, 0f);
                gameObject.name = "LimitShopGoods";
                UILimitShopGoods component = gameObject.GetComponent<UILimitShopGoods>();
                component.Data = (data as LimitShopValue);
                component.eventHandler = new TypeEventHandler(this.LimitShopEventHandler);
                // Records in the model's static flag that the badge is showing. This flag is the
                // third argument of later LimitShopPopup.Show calls.
                DungeonModel.isShowingLimitShopGoods = true;
            }
            else
            {
                UILimitShopGoods component2 = @object.GetComponent<UILimitShopGoods>();
                component2.Data = (data as LimitShopValue);
                @object.SetActive(true);
            }
        }
    }

    private void CloseLimitShopEventHandler(object data)
    {
        this.OnTowerLimitShopGoodsCancelResult(data);
    }

    private void LimitShopEventHandler(string type, object data)
    {
        // Tapping the badge reopens the popup. The event data is converted to the popup type, and
        // false is passed as the showing flag.
        LimitShopPopup.Show(System.Convert.ToInt32(data), new EventHandler(this.CloseLimitShopEventHandler), false);
    }
}
