/*
 * Scripted tutorial steps for feature openings, boss chests and chest round limits, written as
 * public ActionNNNNN methods on the partial GuideController. A step usually does one thing: it
 * opens a navigation entry, waits through DelayCallNext, shows a talker by number, fills mPopup
 * and sets its onClose to NextAction, or highlights a UI object with ShowGuideObject and hooks
 * NextAction or ClickRender to its click or toggle change. Some steps wait for a model event
 * instead, through AddOnceObserver with OnNextAction. JumpAction redirects a chain, for example
 * into detours such as 67100–67103 and back, and BackAction is taken when a looked-up object or
 * component list is missing or empty. The shared HELPER vector is set by some steps and passed
 * unchanged by others, and most chains end with Destroy(gameObject).
 */
using UnityEngine;

public partial class GuideController : Controller
{
    #region 功能开口

    /// <summary>
    /// 65101–65103 open the Activity navigation, wait through DelayCallNext and then jump to 65003
    /// through JumpAction.
    /// </summary>
    public void Action65101()
    {
        ShowNavigation("AnchorBottom/Navigations/Activity");
    }

    public void Action65102()
    {
        DelayCallNext(0.5f);
    }

    public void Action65103()
    {
        JumpAction(65003);
    }

    public void Action65002()
    {

    }

    /// <summary>
    /// Scrolls the Activity list only when the screen is shorter than the computed height, then
    /// shows the "Copper" entry through ShowActivityRender.
    /// </summary>
    public void Action65003()
    {
        int index = 8;
        // With index 8 the threshold is 242 + 8 * 132 = 1298; at a RealHeight of 1136 the list
        // moves by 162 along y, and at 1298 or more it does not move at all.
        int height = 242 + index * 132;
        if (Config.RealHeight < height)
        {
            float offset = height - Config.RealHeight;
            GameObject behind = GetModuleObject("Activity/ScrollView");
            UIScrollView scrollView = behind.GetComponent<UIScrollView>();
            UIListContent content = behind.GetComponentInChildren<UIListContent>();
            // ClearAnimate runs before MoveRelative in every scroll step of this file except the
            // Training one in 66003.
            content.ClearAnimate();
            // The vector has x and z at 0, so MoveRelative shifts the scroll view only vertically,
            // by the offset.
            scrollView.MoveRelative(new Vector3(0, offset));
        }
        ShowActivityRender("Copper");
    }


    public void Action65004()
    {
        mOverlay.Hide();
        CreateTalker(158);
    }

    public void Action65005()
    {
        // Ends the chain: the talker is hidden first, then the controller's GameObject is
        // destroyed, which Unity carries out at the end of the frame.
        HideTalker();
        Destroy(gameObject);
    }


    // 战斗知识点开启
    public void Action66000()
    {
        // The popup takes its data from mModel.Open, and its onClose calls NextAction, so the
        // chain waits here until the player closes the popup.
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    public void Action66001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    public void Action66002()
    {
        DelayCallNext(0.5f);
    }

    public void Action66003()
    {
        // Training uses a fixed threshold of 1056 instead of the index formula; at a RealHeight of
        // 960 the list moves by 96.
        if (Config.RealHeight < 1056)
        {
            float offset = 1056 - Config.RealHeight;
            GameObject behind = GetModuleObject("Training/ScrollView");
            UIScrollView scrollView = behind.GetComponent<UIScrollView>();
            scrollView.MoveRelative(new Vector3(0, offset));
        }

        ShowTrainingRender("Fighting");
    }

    public void Action66004()
    {
        // FightButton is highlighted at size 120 with HELPER set to (0, -1, 0), and NextAction is
        // attached to its onClick, so a tap on it advances the guide.
        GameObject target = GetModuleObject("Fighting/BackgroundOne/FightButton");
        HELPER.Set(0, -1, 0);
        ShowGuideObject(target, HELPER, 120);
        UIButton button = target.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action66005()
    {
        mArrow.Hide();
        CreateTalker(162);
    }

    public void Action66006()
    {
        HideTalker();
        Destroy(gameObject);
    }

    // 斗魂知识点开启
    public void Action67000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 67100–67103 form a detour: 67001 jumps in, the detour opens Main and then the Hero sub
    /// navigation, and 67103 jumps back to 67002.
    /// </summary>
    public void Action67001()
    {
        JumpAction(67100);
    }

    public void Action67100()
    {
        ShowNavigation("AnchorBottom/Navigations/Main");
    }

    public void Action67101()
    {
        DelayCallNext(0.1f);
    }

    public void Action67102()
    {
        ShowNavigation("AnchorBottom/SubNavigations/Hero");
    }

    public void Action67103()
    {
        JumpAction(67002);
    }

    public void Action67002()
    {
        DelayCallNext(0.5f);
    }

    public void Action67003()
    {
        GameObject hero = GetModuleObject("Hero");
        UIToggle[] toggles = hero.GetComponentsInChildren<UIToggle>();

        // When the Hero module has no UIToggle children, BackAction is taken and the rest of the
        // step is skipped.
        if (toggles.Length == 0)
        {
            BackAction();
            return;
        }

        // The third toggle (index 2) moves the guide on through onChange rather than through a
        // click.
        EventDelegate.Add(toggles[2].onChange, NextAction, true);
        HELPER.Set(0, -1, 0);
        ShowGuideObject(toggles[2].gameObject, HELPER, 70);
    }

    public void Action67004()
    {
        // Passes straight through to the next step without waiting for input.
        NextAction();
    }

    public void Action67005()
    {
        mArrow.Hide();
        CreateTalker(163);
    }

    public void Action67006()
    {
        HideTalker();
        Destroy(gameObject);
    }

    // 策略知识点开启
    public void Action68000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// This chain uses the same detour shape as 67001: 68100–68103 open Main and the Tactics sub
    /// navigation, then 68103 jumps to 68002.
    /// </summary>
    public void Action68001()
    {
        JumpAction(68100);
    }

    public void Action68100()
    {
        ShowNavigation("AnchorBottom/Navigations/Main");
    }

    public void Action68101()
    {
        DelayCallNext(0.1f);
    }

    public void Action68102()
    {
        ShowNavigation("AnchorBottom/SubNavigations/Tactics");
    }

    public void Action68103()
    {
        JumpAction(68002);
    }

    public void Action68002()
    {
        // 68002, the target of 68103's jump, starts with talker 159 instead of a delay.
        mArrow.Hide();
        CreateTalker(159);
    }

    public void Action68003()
    {
        // 68003 hides the talker and advances at once, and 68004 advances again, so neither step
        // waits for input.
        HideTalker();
        NextAction();
    }

    public void Action68004()
    {
        NextAction();
    }

    public void Action68005()
    {
        GameObject target = GetModuleObject("Tactics/Menu/Tab/TabStrengthen");
        // HELPER is set to (0, 1, 0) here, the opposite y sign from most steps in this file; 78003
        // also uses it.
        HELPER.Set(0, 1, 0);
        ShowGuideObject(target, HELPER, 70);
        UIToggle toggle = target.GetComponent<UIToggle>();
        EventDelegate.Add(toggle.onChange, NextAction, true);
    }

    public void Action68006()
    {
        DelayCallNext(0.1f);
    }

    public void Action68007()
    {
        GameObject target = GetModuleObject("Tactics/Strengthen/Bottom/Fragment/Confirm");
        HELPER.Set(0, -1, 0);
        ShowGuideObject(target, HELPER, 60);
        UIButton button = target.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action68008()
    {
        DelayCallNext(0.1f);
    }

    public void Action68009()
    {
        // The path runs through a cloned TacticsUseFragmentPopup, which this step expects to exist
        // after the Confirm tap of 68007 and the delay of 68008.
        GameObject target = GetModuleObject("Tactics/Strengthen/Center/TacticsUseFragmentPopup(Clone)/Confirm");
        HELPER.Set(0, -1, 0);
        ShowGuideObject(target, HELPER, 80);
        UIButton button = target.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }


    public void Action68010()
    {
        // Arrow and overlay are hidden, then the step waits for TacticsModel's "StrengthenSucceed"
        // event; OnNextAction is registered once for it.
        mArrow.Hide();
        mOverlay.Hide();

        TacticsModel tacticsModel = ModelManager.GetModel<TacticsModel>();
        tacticsModel.AddOnceObserver("StrengthenSucceed", OnNextAction);
    }

    public void Action68011()
    {
        CreateTalker(160);
    }

    public void Action68012()
    {
        HideTalker();
        // Leaves the 680xx chain for 68200, which shows the "ActivityDungeon4" open conditions;
        // 68201 then destroys the guide.
        JumpAction(68200);
    }

    public void Action68200()
    {
        XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("ActivityDungeon4");
        mPopup.Data = conditions;
        mPopup.onClose = NextAction;
    }

    public void Action68201()
    {
        Destroy(gameObject);
    }

    // 虚无之境开启
    public void Action68013()
    {
        // The Explore chain starts with talker 161 after hiding the arrow; 68014 then hides the
        // talker and opens the Activity navigation.
        mArrow.Hide();
        
        CreateTalker(161);
    }

    public void Action68014()
    {
        HideTalker();
        ShowNavigation("AnchorBottom/Navigations/Activity");
    }

    public void Action68015()
    {
        DelayCallNext(0.5f);
    }

    public void Action68016()
    {
        int index = 13;
        // Index 13 gives 242 + 13 * 132 = 1958; a RealHeight of 1280 moves the list by 678.
        int height = 242 + index * 132;
        if (Config.RealHeight < height)
        {
            float offset = height - Config.RealHeight;
            GameObject behind = GetModuleObject("Activity/ScrollView");
            UIScrollView scrollView = behind.GetComponent<UIScrollView>();
            UIListContent content = behind.GetComponentInChildren<UIListContent>();
            content.ClearAnimate();
            scrollView.MoveRelative(new Vector3(0, offset));
        }
        ShowActivityRender("Explore");
    }

    public void Action68017()
    {
        mArrow.Hide();
        mOverlay.Hide();

        ExploreModel model = ModelManager.GetModel<ExploreModel>();
        // Waits for ExploreModel's "InitSucceed" event rather than a click before going on.
        model.AddOnceObserver("InitSucceed", OnNextAction);
    }

    public void Action68018()
    {
        GameObject target = GetModuleObject("Explore/Content/ScrollView/Layout");
        // Takes the second UIDragScrollView (index 1) under Layout and highlights its GameObject
        // at size 120 with a y offset of -85.
        UIDragScrollView[] scrolls = target.GetComponentsInChildren<UIDragScrollView>();
        HELPER.Set(0, -1, 0);
        ShowGuideObject(scrolls[1].gameObject, HELPER, 120, 0, -85);
        // Disabling the UIDragScrollView stops drags on this item from moving the scroll view; its
        // click goes to ClickRender through UIEventListener.
        scrolls[1].enabled = false;
        UIEventListener.Get(scrolls[1].gameObject).onClick += ClickRender;
    }

    public void Action68019()
    {
        mArrow.Hide();
        CreateTalker(164);
    }

    public void Action68020()
    {
        HideTalker();
        Destroy(gameObject);
    }

    // 强拆知识点
    public void Action69000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// Same detour shape again: 69100–69103 open Main and the Equip sub navigation, then jump back
    /// to 69002.
    /// </summary>
    public void Action69001()
    {
        JumpAction(69100);
    }

    public void Action69100()
    {
        ShowNavigation("AnchorBottom/Navigations/Main");
    }

    public void Action69101()
    {
        DelayCallNext(0.1f);
    }

    public void Action69102()
    {
        ShowNavigation("AnchorBottom/SubNavigations/Equip");
    }

    public void Action69103()
    {
        JumpAction(69002);
    }

    public void Action69002()
    {
        // Equip waits 0.3 here, while the matching detour returns in 67002 and 74002 wait 0.5.
        DelayCallNext(0.3f);
    }

    public void Action69003()
    {
        GameObject equip = GetModuleObject("Equip/Menu/Tab");
        UIToggle[] toggles = equip.GetComponentsInChildren<UIToggle>();

        // An Equip tab with no UIToggle children sends the guide back; otherwise the third toggle
        // (index 2) is used.
        if (toggles.Length == 0)
        {
            BackAction();
            return;
        }

        EventDelegate.Add(toggles[2].onChange, NextAction, true);
        HELPER.Set(0, -1, 0);
        ShowGuideObject(toggles[2].gameObject, HELPER, 70);
    }

    public void Action69004()
    {
        mArrow.Hide();
        CreateTalker(165);
    }

    public void Action69005()
    {
        HideTalker();
        // Instead of ending, this chain goes on to 71000, which shows the "TreasureCollect" open
        // conditions.
        JumpAction(71000);
    }

    // 地狱战开启
    public void Action70000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    public void Action70001()
    {
        ShowNavigation("AnchorBottom/Navigations/Activity");
    }

    public void Action70002()
    {
        DelayCallNext(0.5f);
    }

    public void Action70003()
    {
        int index = 5;
        // Index 5 gives 242 + 5 * 132 = 902, so only screens shorter than 902 scroll; at a
        // RealHeight of 800 the offset is 102.
        int height = 242 + index * 132;
        if (Config.RealHeight < height)
        {
            float offset = height - Config.RealHeight;
            GameObject behind = GetModuleObject("Activity/ScrollView");
            UIScrollView scrollView = behind.GetComponent<UIScrollView>();
            UIListContent content = behind.GetComponentInChildren<UIListContent>();
            content.ClearAnimate();
            scrollView.MoveRelative(new Vector3(0, offset));
        }
        ShowActivityRender("HellBattle");
    }

    public void Action70004()
    {
        mArrow.Hide();
        CreateTalker(166);
    }

    public void Action70005()
    {
        HideTalker();
        // Jumps to 70006, the next id, through JumpAction instead of NextAction.
        JumpAction(70006);
    }

    public void Action70006()
    {
        DelayCallNext(0.5f);
    }

    public void Action70007()
    {
        GameObject HellStore = GetModuleObject("HellBattle/HellBattleNormal/Border/HellStore");
        // When the HellStore button cannot be found, the guide steps back. This step passes HELPER
        // without setting it, so HELPER keeps the last value an earlier step gave it.
        if (HellStore == null)
        {
            BackAction();
            return;
        }
        ShowGuideObject(HellStore, HELPER, 0);
        UIButton button = HellStore.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action70008()
    {
        DelayCallNext(0.2f);
    }

    public void Action70009()
    {
        GameObject tab = GetModuleObject("HellStoreNew/TabBackground/Grid");
        UIToggle[] toggles = tab.GetComponentsInChildren<UIToggle>();

        if (toggles.Length == 0)
        {
            BackAction();
            return;
        }
        // The fourth tab (index 3) of the store grid is the one that advances the guide.
        EventDelegate.Add(toggles[3].onChange, NextAction, true);
        HELPER.Set(0, -1, 0);
        ShowGuideObject(toggles[3].gameObject, HELPER, 70);
    }

    public void Action70010()
    {
        DelayCallNext(0.1f);
    }

    public void Action70011()
    {
        // The path reaches the Use button of a cloned HellStoreExchangeItemRenderer; a missing
        // button sends the guide back.
        GameObject use = GetModuleObject("HellStoreNew/ScrollView/ListContent/HellStoreExchangeItemRenderer(Clone)/Use");
        if (use == null)
        {
            BackAction();
            return;
        }
        ShowGuideObject(use, HELPER, 0);
        UIButton button = use.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action70012()
    {
        // Ends without a talker: arrow and overlay are hidden before the GameObject is destroyed.
        mArrow.Hide();
        mOverlay.Hide();
        Destroy(gameObject);
    }

    // 锦囊开启
    public void Action71000()
    {
        // This chain reads its popup data from XmlModel under "TreasureCollect" instead of using
        // mModel.Open.
        mPopup.Data = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
        mPopup.onClose = NextAction;
    }

    public void Action71001()
    {
        ShowNavigation("AnchorBottom/SubNavigations/Bag");
    }

    public void Action71002()
    {
        DelayCallNext(0.3f);
    }

    public void Action71003()
    {
        GameObject bag = GetModuleObject("Bag/Menu/Tab");
        UIToggle[] toggles = bag.GetComponentsInChildren<UIToggle>();

        if (toggles.Length == 0)
        {
            BackAction();
            return;
        }

        // The third Bag tab (index 2) advances the guide through onChange once it is highlighted
        // at size 70.
        EventDelegate.Add(toggles[2].onChange, NextAction, true);
        HELPER.Set(0, -1, 0);
        ShowGuideObject(toggles[2].gameObject, HELPER, 70);
    }

    public void Action71004()
    {
        mArrow.Hide();
        CreateTalker(167);
    }

    public void Action71005()
    {
        HideTalker();
        Destroy(gameObject);
    }

    // 远征功能开启
    public void Action72000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    public void Action72001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    public void Action72002()
    {
        DelayCallNext(0.5f);
    }

    public void Action72003()
    {
        // Expedition uses the fixed threshold 1021 and, unlike 66003, clears the content animation
        // first; at a RealHeight of 960 the offset is 61.
        if (Config.RealHeight < 1021)
        {
            float offset = 1021 - Config.RealHeight;
            GameObject behind = GetModuleObject("Training/ScrollView");
            UIScrollView scrollView = behind.GetComponent<UIScrollView>();
            UIListContent content = behind.GetComponentInChildren<UIListContent>();
            content.ClearAnimate();
            scrollView.MoveRelative(new Vector3(0, offset));
        }

        ShowTrainingRender("Expedition");
    }

    public void Action72004()
    {
        mArrow.Hide();
        CreateTalker(244);
    }

    public void Action72005()
    {
        HideTalker();
        Destroy(gameObject);
    }

    // 联动开启
    public void Action73000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    public void Action73100()
    {
        ShowNavigation("AnchorBottom/Navigations/Main");
    }

    public void Action73101()
    {
        DelayCallNext(0.1f);
    }

    public void Action73102()
    {
        ShowNavigation("AnchorBottom/SubNavigations/Linkage");
    }

    public void Action73103()
    {
        JumpAction(73002);
    }

    /// <summary>
    /// 73001 jumps into the 73100–73103 detour, which opens Main and the Linkage sub navigation and
    /// then jumps to 73002.
    /// </summary>
    public void Action73001()
    {
        JumpAction(73100);
    }

    public void Action73002()
    {
        LinkageModel linkageModel = ModelManager.GetModel<LinkageModel>();
        // Waits for LinkageModel's "InitSucced" event, registered once, before talker 241 in
        // 73003.
        linkageModel.AddOnceObserver("InitSucced", OnNextAction);
    }

    public void Action73003()
    {
        CreateTalker(241);
    }

    public void Action73004()
    {
        HideTalker();

        GameObject linkageTab = GetModuleObject("Linkage/Top/Style1/Tab");
        // The second ToggleTabController (index 1) is highlighted, and its UIToggle's onChange
        // advances the guide.
        ToggleTabController[] toggleTabs = linkageTab.GetComponentsInChildren<ToggleTabController>();
        ShowGuideObject(toggleTabs[1].gameObject, HELPER, 0);
        UIToggle toggle = toggleTabs[1].GetComponent<UIToggle>();
        EventDelegate.Add(toggle.onChange, NextAction, true);
    }

    public void Action73005()
    {
        DelayCallNext(0.1f);
    }

    public void Action73006()
    {
        GameObject items = GetModuleObject("Linkage/Strengthen/ScrollView/Layout");
        UILinkageStrengthenRender[] renders = items.GetComponentsInChildren<UILinkageStrengthenRender>();
        // If there is no UILinkageStrengthenRender under Layout, the guide steps back; otherwise
        // the "Button" of the first render is highlighted.
        if (renders.Length == 0)
        {
            BackAction();
            return;
        }

        UIButton button = UnityHelper.GetButton(renders[0], "Button");

        ShowGuideObject(button.gameObject, HELPER, 0);
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action73007()
    {
        mArrow.Hide();
        CreateTalker(242);
    }

    public void Action73008()
    {
        HideTalker();
        // Targets the Close button of the cloned LinkageStrengthenPopup that the button of 73006
        // is expected to have opened.
        GameObject target = GetModuleObject("Linkage/LinkageStrengthenPopup(Clone)/Close");
        ShowGuideObject(target, HELPER, 0);
        UIButton button = target.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action73009()
    {
        mArrow.Hide();
        // Hides the arrow and moves on at once to talker 243.
        NextAction();
    }

    public void Action73010()
    {
        CreateTalker(243);
    }

    public void Action73011()
    {
        HideTalker();
        Destroy(gameObject);
    }

    // 英雄折磨开启
    public void Action73012()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    public void Action73013()
    {
        DelayCallNext(0.2f);
    }

    public void Action73014()
    {
        // This chain shows two popups in turn: first the mModel.Open data, then, after a delay,
        // the "ActivityDungeon1" conditions, whose onClose again calls NextAction.
        XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("ActivityDungeon1");
        mPopup.Data = conditions;
        mPopup.onClose = NextAction;
    }

    public void Action73015()
    {
        Destroy(gameObject);
    }

    // 巨龙功能开启
    public void Action74000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    public void Action74001()
    {
        JumpAction(74100);
    }

    public void Action74100()
    {
        ShowNavigation("AnchorBottom/Navigations/Main");
    }

    public void Action74101()
    {
        DelayCallNext(0.1f);
    }

    public void Action74102()
    {
        // The Dragon sub navigation is looked up under AnchorTop, while the other sub navigations
        // in this file are under AnchorBottom.
        ShowNavigation("AnchorTop/SubNavigations/Dragon");
    }

    public void ction74103()
    {
        JumpAction(74002);
    }

    public void Action74002()
    {
        DelayCallNext(0.5f);
    }

    public void Action74003()
    {
        GameObject target = GetModuleObject("Dragon/Border/BtnForge");
        ShowGuideObject(target, HELPER, 0);
        UIButton button = target.GetComponent<UIButton>();
        // The last argument true registers the handler as one-shot, so it does not stay on the
        // forge button after the guide moves on.
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action74004()
    {
        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(260);
    }

    public void Action74005()
    {
        HideTalker();
        // This popup shows the open conditions for "DiamondBattle" rather than mModel.Open.
        XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("DiamondBattle");
        mPopup.Data = conditions;
        mPopup.onClose = NextAction;
    }

    public void Action74006()
    {
        Destroy(gameObject);
    }

    // 首领功能开启
    public void Action75000()
    {
        // The boss chain opens with three talker steps in a row (301–303), and each of these steps
        // only calls CreateTalker.
        CreateTalker(301);
    }

    public void Action75001()
    {
        CreateTalker(302);
    }

    public void Action75002()
    {
        CreateTalker(303);
    }

    public void Action75003()
    {
        HideTalker();
        GameObject target = GetModuleObject("CityBoss/Bottom/FightBoss");
        ShowGuideObject(target, HELPER, 0);
        UIButton button = target.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action75004()
    {
        mArrow.Hide();
        mOverlay.Hide();
        BattleModel model = GetBattleModel();
        // Arrow and overlay are hidden, and the chain resumes only after the battle model raises
        // "BattleFinish".
        model.AddOnceObserver("BattleFinish", OnNextAction);
    }

    public void Action75005()
    {
        CreateTalker(304);
    }

    public void Action75006()
    {
        CreateTalker(305);
    }

    public void Action75007()
    {
        HideTalker();
        // 75007–75009 highlight the three Tips parts of the cloned CityBossPuzzle in order, each
        // wiring ClickRender with += on UIEventListener rather than through EventDelegate.
        GameObject target = GetModuleObject("CityBoss/Center/CityBossPuzzle(Clone)/Tips/Part1");
        ShowGuideObject(target, HELPER, 0);
        UIEventListener.Get(target).onClick += ClickRender;
    }

    public void Action75008()
    {
        GameObject target = GetModuleObject("CityBoss/Center/CityBossPuzzle(Clone)/Tips/Part2");
        ShowGuideObject(target, HELPER, 0);
        UIEventListener.Get(target).onClick += ClickRender;
    }

    public void Action75009()
    {
        GameObject target = GetModuleObject("CityBoss/Center/CityBossPuzzle(Clone)/Tips/Part3");
        ShowGuideObject(target, HELPER, 0);
        UIEventListener.Get(target).onClick += ClickRender;
    }

    public void Action75010()
    {
        // The puzzle's Close button ends the Tips walk-through by calling NextAction once.
        GameObject target = GetModuleObject("CityBoss/Center/CityBossPuzzle(Clone)/Close");
        ShowGuideObject(target, HELPER, 0);
        UIButton button = target.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action75011()
    {
        mArrow.Hide();
        CreateTalker(306);
    }

    public void Action75012()
    {
        CreateTalker(307);
    }

    public void Action75013()
    {
        CreateTalker(308);
    }

    public void Action75014()
    {
        HideTalker();
        Destroy(gameObject);
    }

    // 阵法功能开启
    public void Action78000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    public void Action78001()
    {
        Destroy(gameObject);
    }

    public void Action78002()
    {
        DelayCallNext(0.5f);
    }

    public void Action78003()
    {
        string path = "Formation/Lineup/HeadPanel/Partner";
        GameObject target = GetModuleObject(path);
        HELPER.Set(0, 1, 0);
        // Size 64 with explicit x and y offsets of 0; HELPER is (0, 1, 0) here and (0, -1, 0) in
        // 78005.
        ShowGuideObject(target, HELPER, 64, 0, 0);
        UIButton button = target.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }


    public void Action78004()
    {
        DelayCallNext(0.5f);
    }

    public void Action78005()
    {
        string path = "Formation/Lineup/FormationPartner/Buttons/ToAttribute";
        GameObject target = GetModuleObject(path);
        HELPER.Set(0, -1, 0);
        ShowGuideObject(target, HELPER, 64, 0, 0);
        UIButton button = target.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action78006()
    {
        mArrow.Hide();
        CreateTalker(310);
    }

    public void Action78007()
    {
        HideTalker();
        Destroy(gameObject);
    }

    // 聚宝盆
    public void Action79000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    public void Action79001()
    {
        ShowNavigation("AnchorBottom/Navigations/Activity");
    }

    public void Action79002()
    {
        DelayCallNext(0.5f);
    }

    public void Action79003()
    {
        int index = 16;
        // Index 16 gives 242 + 16 * 132 = 2354, the largest threshold in this file; a RealHeight
        // of 1334 moves the list by 1020.
        int height = 242 + index * 132;
        if (Config.RealHeight < height)
        {
            float offset = height - Config.RealHeight;
            GameObject behind = GetModuleObject("Activity/ScrollView");
            UIScrollView scrollView = behind.GetComponent<UIScrollView>();
            UIListContent content = behind.GetComponentInChildren<UIListContent>();
            content.ClearAnimate();
            scrollView.MoveRelative(new Vector3(0, offset));
        }
        ShowActivityRender("TreasureStone");
    }

    public void Action79004()
    {
        mArrow.Hide();
        CreateTalker(309);
    }

    public void Action79005()
    {
        HideTalker();
        Destroy(gameObject);
    }

    // 自动聚灵

    public void Action100000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    public void Action100001()
    {
        ShowNavigation("AnchorBottom/Navigations/Formation");
    }

    public void Action100002()
    {
        DelayCallNext(0.1f);
    }

    public void Action100003()
    {
        GameObject relive = GetModuleObject("Formation/Lineup/HeroPanel/TabPanel/Grid/Toggle2");
        // Toggle2 is found by its path; if it is missing the guide steps back, otherwise
        // ClickRender handles its click.
        if (relive == null)
        {
            BackAction();
            return;
        }
        ShowGuideObject(relive, HELPER, 0);
        UIEventListener.Get(relive).onClick += ClickRender;
    }

    public void Action100004()
    {
        DelayCallNext(0.1f);
    }

    public void Action100005()
    {
        // The Relive button lives inside a cloned FormationOthersViewPopup; if that button is
        // absent the guide steps back.
        GameObject reliveBtn = GetModuleObject("Formation/FormationOthersViewPopup(Clone)/HeroRelive/Bottom/Relive");
        if (reliveBtn == null)
        {
            BackAction();
            return;
        }
        ShowGuideObject(reliveBtn, HELPER, 0);
        UIEventListener.Get(reliveBtn).onClick += ClickRender;
    }

    public void Action100006()
    {
        // mCollider is enabled while the chain waits for "ReliveSucceed" and the talker that
        // follows, and 100009 disables it again before hooking the success popup.
        mCollider.enabled = true;
        mOverlay.Hide();
        mArrow.Hide();
        HeroModel heroModel = ModelManager.GetModel<HeroModel>();
        heroModel.AddOnceObserver("ReliveSucceed", OnNextAction);
    }

    public void Action100007()
    {
        // The longest wait in this file, 1.5, sits between the relive result and talker 238.
        DelayCallNext(1.5f);
    }

    public void Action100008()
    {
        CreateTalker(238);
    }

    public void Action100009()
    {
        HideTalker();
        mCollider.enabled = false;
        // The success popup is searched by name under the first entry of UIRoot.list rather than
        // through GetModuleObject; if it is absent the guide steps back.
        GameObject target = UnityHelper.GetObject(UIRoot.list[0], "HeroReliveSuccPopup(Clone)");
        if (target == null)
        {
            BackAction();
            return;
        }
        UIEventListener.Get(target).onClick += ClickRender;
    }

    public void Action100010()
    {
        DelayCallNext(0.1f);
    }

    public void Action100011()
    {
        ShowNavigation("AnchorBottom/Navigations/HangUp");
    }

    public void Action100012()
    {
        DelayCallNext(0.1f);
    }

    public void Action100013()
    {
        HandUpModel model = ModelManager.GetModel<HandUpModel>();
        // Hands off to the hang-up module by notifying "On_Show_Guide_HandUp_Fight" on
        // HandUpModel, then destroys the guide.
        model.NotifyAnObserver("On_Show_Guide_HandUp_Fight");
        Destroy(gameObject);
    }
    #endregion


    #region BOSS宝箱

    public void Action110000()
    {
        // The BOSS chest chain waits for "BattleFinish" first; arrow and overlay are hidden only
        // afterwards, in 110001, before talker 312.
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("BattleFinish", OnNextAction);
    }

    public void Action110001()
    {
        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(312);
    }

    public void Action110002()
    {
        HideTalker();
        DelayCallNext(0.1f);
    }

    public void Action110003()
    {
        // The Box is looked up with GetRootObject under City/AnchorHangUp; if it is missing the
        // guide steps back, otherwise it is highlighted with yOffset -20.
        GameObject target = GetRootObject("City/AnchorHangUp/Foreground/Center/Box");
        if (target == null)
        {
            BackAction();
        }
        else
        {
            ShowGuideObject(target, HELPER, 0, yOffset: -20);
            UIEventListener.Get(target).onClick += ClickRender;
        }

    }

    public void Action110004()
    {
        // Highlights GetReward on the cloned HandUpBoxRewardPopup; ClickRender takes its click.
        GameObject target = GetRootObject("HandUpBoxRewardPopup(Clone)/Bottom/GetReward");
        ShowGuideObject(target, HELPER, 0);
        UIEventListener.Get(target).onClick += ClickRender;
    }

    public void Action110005()
    {
        DelayCallNext(0.5f);
    }

    public void Action110006()
    {
        GameObject target = GetRootObject("RewardPopup(Clone)/Popup/Confirm");
        // The final Confirm is shown at size 75 with HELPER (0, -1, 0), and its onClick calls
        // NextAction once on the way to 110007, which destroys the guide.
        HELPER.Set(0, -1, 0);
        ShowGuideObject(target, HELPER, 75);
        UIButton button = target.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action110007()
    {
        Destroy(gameObject);
    }
    #endregion

    #region 宝箱回合限制
    public void Action120000()
    {
        // The round-limit chain repeats the BOSS chest flow with talkers 313 and 314 added, then
        // goes on to the Formation navigation.
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("BattleFinish", OnNextAction);
    }

    public void Action120001()
    {
        DelayCallNext(0.1f);
    }

    public void Action120002()
    {
        CreateTalker(313);
    }
    public void Action120003()
    {
        HideTalker();
        // The same Box as in 110003, but highlighted without the -20 y offset.
        GameObject target = GetRootObject("City/AnchorHangUp/Foreground/Center/Box");
        if (target == null)
        {
            BackAction();
        }
        else
        {
            ShowGuideObject(target, HELPER, 0);
            UIEventListener.Get(target).onClick += ClickRender;
        }

    }

    public void Action120004()
    {
        DelayCallNext(0.3f);
    }

    public void Action120005()
    {
        mArrow.Hide();
        CreateTalker(314);
    }

    public void Action120006()
    {
        HideTalker();
        GameObject target = GetRootObject("HandUpBoxRewardPopup(Clone)/Bottom/GetReward");
        ShowGuideObject(target, HELPER, 0);
        UIEventListener.Get(target).onClick += ClickRender;
    }

    public void Action120007()
    {
        DelayCallNext(0.5f);
    }

    public void Action120008()
    {
        GameObject target = GetRootObject("RewardPopup(Clone)/Popup/Confirm");
        HELPER.Set(0, -1, 0);
        ShowGuideObject(target, HELPER, 75);
        UIButton button = target.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    public void Action120009()
    {
        ShowNavigation("AnchorBottom/Navigations/Formation");
    }

    public void Action120010()
    {
        DelayCallNext(0.1f);
    }

    public void Action120011()
    {
        // ListContent is looked up only to test that it exists: when it is present
        // ShowFormationHead(2) takes over, and when it is absent the guide steps back.
        GameObject target = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
        if (target == null)
        {
            BackAction();
        }
        else
        {
            ShowFormationHead(2);
        }
    }

    public void Action120012()
    {
        DelayCallNext(0.1f);
    }

    
    #endregion

}
