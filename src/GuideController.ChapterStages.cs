/*
 * Runs a scripted tutorial as numbered steps, grouped in blocks per stage, where each ActionNNNNN
 * method does one small thing and then leaves something in place to move the guide on. Advancing
 * happens by handing NextAction or OnNextAction to a button click, a one-time model observer, a
 * popup close callback or DelayCallNext, while some steps call NextAction, BackAction or
 * JumpAction directly. Highlight steps share mOverlay, mArrow, mCollider and the reusable HELPER
 * vector. Most blocks end by destroying the guide's own GameObject, which stops the tutorial for
 * that stage.
 */
using System;
using LitJson;
using System.Security.Cryptography;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class GuideController : Controller
{
    #region 通用
    // 點選按鈕
    public void Action20025()
    {
        GameObject obj = GetModuleObject("Dungeon/DungeonMap(Clone)/GoBack");
        // The button's screen rectangle is computed once and passed to both the overlay and the
        // arrow, so the two always mark the same area.
        Rect rect = CalculateBounds(obj.transform);
        mOverlay.Show(rect);

        // HELPER is one shared vector. Most highlight steps overwrite it with Set right before
        // use. Here it becomes (1, 0, 0) and is passed to mArrow.Show together with 100.
        HELPER.Set(1.0f, 0.0f, 0.0f);
        mArrow.Show(rect, HELPER, 100.0f);

        // mCollider is switched off before the click callback is attached. None of the steps here
        // switch it back on.
        mCollider.enabled = false;
        UIButton button = obj.GetComponent<UIButton>();
        // NGUI's oneShot flag is true, so NextAction is removed from the GoBack button's onClick
        // list after it fires once. A second tap does not advance the guide a second time.
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    // 開啟關卡選單
    public void Action20026()
    {
        // Passes 1 and a zero delay value to ShowDungeon. Action24017 passes the same 1 with 0.6f.
        ShowDungeon(1, 0.0f);
    }
    // 點選其他關卡
    public void Action20027()
    {
        // The overlay and arrow from Action20025 are cleared before JumpAction(21000), so the
        // block starting at 21000 opens without a leftover highlight.
        mOverlay.Hide();
        mArrow.Hide();
        JumpAction(21000);
    }
    #endregion

    #region 第一章第1關 戰鬥前
    // 對話前延遲
    public void Action21000()
    {
        // Hands 0.3 seconds to DelayCallNext. No click or observer is set up here, so this step's
        // advance rests on that call alone.
        DelayCallNext(0.3f);
    }
    // 柯克蘭對話(2)
    public void Action21001()
    {
        // CreateTalker takes a numeric dialogue entry; the number is the only thing that differs
        // between the many talker steps below.
        CreateTalker(259);
    }
    // 選擇主角並點選
    public void Action21002()
    {
        // The dialogue from Action21001 is hidden first, so the hero icon is not covered while it
        // is being pointed at.
        HideTalker();
        GameObject obj = GetModuleObject("Dungeon/DungeonMap(Clone)/Reward/HeroIcon");
        // HELPER is passed without a Set just before it, so ShowGuideObject receives whatever
        // direction the last highlight step stored, along with five zero arguments.
        ShowGuideObject(obj, HELPER, 0, 0, 0, 0, 0);
        // NGUI's UIEventListener.Get returns the listener on the icon and adds one if the object
        // has none, so the += below always has a target.
        UIEventListener listener = UIEventListener.Get(obj);
        // ClickRender is attached with +=, so it stays on the icon's onClick after firing. This
        // step does not call NextAction itself.
        listener.onClick += ClickRender;
    }
    // 主角對話(1)
    public void Action21003()
    {
        GameObject obj = GetModuleObject("Dungeon/DungeonMap(Clone)/Reward/HeroIcon");
        UIEventListener listener = UIEventListener.Get(obj);
        listener.onClick -= OnNextAction;
        // The arrow and overlay put up in Action21002 are removed before the hero's dialogue
        // appears.
        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(257);
    }
    // 開場動畫時間
    public void Action21004()
    {
        HideTalker();
        // The dialogue is hidden first, then 0.5 seconds is handed to DelayCallNext.
        DelayCallNext(0.5f);
    }
    // 關閉星星領取介面
    public void Action21005()
    {
        GameObject obj = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonCollectStar(Clone)/Background/Close");
        // Same ShowGuideObject call as Action21002, with the same unset HELPER value and zero
        // arguments.
        ShowGuideObject(obj, HELPER, 0, 0, 0, 0, 0);
        UIButton button = obj.GetComponent<UIButton>();
        // Unlike the other button steps, NextAction is added without the oneShot flag. It
        // therefore stays on the Close button's onClick list after the first click.
        EventDelegate.Add(button.onClick, NextAction);
    }
    // 結尾對話(2)
    public void Action21006()
    {
        // Clears the highlight from Action21005 before the closing dialogue.
        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(258);
    }
    // 設定新手完成
    public void Action21007()
    {
        // Sets is_newer to 1 on the shared user model. This is the only step here that writes to
        // user data, and it runs before the guide removes itself.
        GlobalModel.GetUser().is_newer = 1;
        HideTalker();
        // Unity's Destroy takes effect at the end of the frame, so the Logger.Log call below still
        // runs.
        Destroy(gameObject);
        Logger.Log("新手指導完成!!");
    }
    #endregion

    #region 第1章第2关
    // 等待戰鬥結束
    public void Action23000()
    {
        BattleModel model = GetBattleModel();
        // The observer fires once on "BattleFinish". This step sets up nothing else, so the guide
        // stays idle until the battle model raises that event.
        model.AddOnceObserver("BattleFinish", OnNextAction);
    }
    // 檢查戰鬥結果
    public void Action23001()
    {
        BattleModel model = GetBattleModel();
        // Only BattleResult.Victory continues to the dialogue starting at Action23002. Any other
        // result destroys the guide, and that dialogue is skipped.
        if (model.Result == BattleResult.Victory)
        {
            NextAction();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    // 哈吉對話(2)
    public void Action23002()
    {
        CreateTalker(97);
    }
    // 主角對話(1)
    public void Action23003()
    {
        CreateTalker(98);
    }
    // 哈吉對話(2)
    public void Action23004()
    {
        CreateTalker(99);
    }
    // 哈吉對話(2)
    public void Action23005()
    {
        CreateTalker(100);
    }
    // 哈吉對話(2)
    public void Action23006()
    {
        CreateTalker(101);
    }
    // 對話結束
    public void Action23007()
    {
        HideTalker();
        // HideTalker runs before Destroy, so the last dialogue is closed before the guide object
        // is removed at frame end.
        Destroy(gameObject);
    }
    #endregion

    #region 第1章第9关 (魏蒙之戰)
    // 戰鬥開始並移動到指定位置
    public void Action24000()
    {
        BattleModel battle = GetBattleModel();
        // IsGuide is set to true before the "Initialized" observer is attached. The blocks that
        // hand the battle back set it to false in their last step, but this block never resets it.
        battle.IsGuide = true;
        battle.AddOnceObserver("Initialized", OnNextAction);
    }
    // 移動到下一隊
    public void Action24001()
    {
        BattleModel battle = GetBattleModel();
        // The "MoveFinish" observer is registered before MoveToNext is called, so a finish event
        // raised during the move cannot be missed.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        // Card lists for the player's army and for the next enemy army are both built before the
        // move starts.
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 開戰
    public void Action24002()
    {
        BattleModel battle = GetBattleModel();
        // "CourseFinish" is observed before DoBattle runs, in the same register-then-start order
        // as the move step.
        battle.AddOnceObserver("CourseFinish", OnNextAction);
        battle.DoBattle();
    }
    // 結束
    public void Action24003()
    {
        BattleModel battle = GetBattleModel();
        battle.AddOnceObserver("BattleFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        // ShowReward is called only after the "BattleFinish" observer is in place, so the battle's
        // end advances to the home-screen step.
        ctrl.ShowReward();
    }
    // 開啟首頁並心淲對話(1)
    public void Action24004()
    {
        // Opens the "Main" module and starts dialogue 150 in the same step, so the dialogue
        // appears over the home screen.
        ModuleManager.Show("Main");
        CreateTalker(150);
    }
    // 開啟編隊選單
    public void Action24005()
    {
        HideTalker();
        // ShowNavigation takes a path under AnchorBottom/Navigations. The same helper is used
        // later for the Dungeon and Activity entries.
        ShowNavigation("AnchorBottom/Navigations/Formation");
    }
    // 延遲0.5秒
    public void Action24006()
    {
        // Hands 0.5 seconds to DelayCallNext between opening Formation and highlighting AutoEquip.
        DelayCallNext(0.5f);
    }
    // 按一鍵裝備
    public void Action24007()
    {
        GameObject obj = GetModuleObject("Formation/Lineup/HeroPanel/HeroAttribute/Attribute/AutoEquip");
        Rect rect = CalculateBounds(obj.transform);
        mOverlay.Show(rect);

        HELPER.Set(1.0f, 0.0f, 0.0f);
        // Same highlight pattern as Action20025: direction (1, 0, 0), but with 120 instead of 100.
        mArrow.Show(rect, HELPER, 120.0f);

        mCollider.enabled = false;
        UIButton button = obj.GetComponent<UIButton>();
        // oneShot is set, so the AutoEquip button advances the guide only on its first press.
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    // 等待裝備完成
    public void Action24008()
    {
        FormationModel model = ModelManager.GetModel<FormationModel>();
        // The next advance comes from FormationModel's "SetupItemSucceed" event, not from a click.
        // The guide moves on only when the model raises it.
        model.AddOnceObserver("SetupItemSucceed", OnNextAction);
    }
    // 按指定裝備
    public void Action24009()
    {
        GameObject obj = GetModuleObject("Formation/Lineup/HeroPanel/HeroEquip/Equip1");
        Rect rect = CalculateBounds(obj.transform);
        mOverlay.Show(rect);

        // The direction is set to (-1, 0, 0), the opposite of the (1, 0, 0) used for AutoEquip.
        HELPER.Set(-1.0f, 0.0f, 0.0f);
        mArrow.Show(rect, HELPER, 100.0f);

        mCollider.enabled = false;
        // GetComponent only finds a listener already present on Equip1. It does not add one the
        // way UIEventListener.Get does in Action21002.
        UIEventListener listener = obj.GetComponent<UIEventListener>();
        // ClickRender handles the click here, and nothing in this step calls NextAction.
        listener.onClick += ClickRender;
    }
    // 延遲0.1秒
    public void Action24010()
    {
        // A 0.1 second pause via DelayCallNext before the popup is searched for.
        DelayCallNext(0.1f);
    }
    // 選擇2
    public void Action24011()
    {
        // The search runs under the first NGUI root, UIRoot.list[0]. Either of two popups may be
        // open, so the base popup's ButtonGrid is tried first and the suit popup's Bottom bar
        // second.
        GameObject obj = UnityHelper.GetObject(UIRoot.list[0], "EquipBasePopup(Clone)/ButtonGrid");
        if (obj != null)
        {
            // GetComponentsInChildren returns buttons in hierarchy order, so index 2 is the third
            // UIButton under ButtonGrid. The grid must hold at least three buttons.
            UIButton[] buttons = obj.GetComponentsInChildren<UIButton>();
            Rect rect = CalculateBounds(buttons[2].transform);
            // Shifts the rect's y by half its height before showing it. For a rect 80 high, y
            // moves by 40, so the overlay and arrow use a box offset by half the button.
            rect.y += rect.height / 2.0f;
            mOverlay.Show(rect);

            // Direction (0, -1, 0) with 70 is used by every popup-button step from here on.
            HELPER.Set(0.0f, -1.0f, 0.0f);
            mArrow.Show(rect, HELPER, 70.0f);

            mCollider.enabled = false;
            EventDelegate.Add(buttons[2].onClick, NextAction, true);
        }
        else
        {
            // Fallback for the suit popup. It uses the same third-button index and half-height
            // shift as the base popup.
            obj = UnityHelper.GetObject(UIRoot.list[0], "EquipSuitPopup(Clone)/Border/Bottom");
            if (obj != null)
            {
                UIButton[] buttons = obj.GetComponentsInChildren<UIButton>();
                Rect rect = CalculateBounds(buttons[2].transform);
                rect.y += rect.height / 2.0f;
                mOverlay.Show(rect);

                HELPER.Set(0.0f, -1.0f, 0.0f);
                mArrow.Show(rect, HELPER, 70.0f);

                mCollider.enabled = false;
                EventDelegate.Add(buttons[2].onClick, NextAction, true);
            }
            else
            {
                // When neither popup is found, BackAction is called instead of highlighting
                // anything.
                BackAction();
            }
        }
    }
    // 延遲0.15秒
    public void Action24012()
    {
        // A 0.15 second pause via DelayCallNext before the strengthen popup's buttons are looked
        // up.
        DelayCallNext(0.15f);
    }
    // 強化乙個
    public void Action24013()
    {
        GameObject obj = GetModuleObject("Formation/EquipStrengthenPopup(Clone)/buttonGroup");
        // Index 0 is the first UIButton under buttonGroup in hierarchy order. Action24015 uses
        // index 1 from the same group.
        UIButton[] buttons = obj.GetComponentsInChildren<UIButton>();
        Rect rect = CalculateBounds(buttons[0].transform);
        mOverlay.Show(rect);

        HELPER.Set(0.0f, -1.0f, 0.0f);
        mArrow.Show(rect, HELPER, 70.0f);

        mCollider.enabled = false;
        // oneShot keeps repeated taps on this button from advancing past the following steps.
        EventDelegate.Add(buttons[0].onClick, NextAction, true);
    }
    // 下一步
    public void Action24014()
    {
        // Calls NextAction straight away with no wait, so control passes directly from the first
        // strengthen click to the second.
        NextAction();
    }
    // 強化最高
    public void Action24015()
    {
        GameObject obj = GetModuleObject("Formation/EquipStrengthenPopup(Clone)/buttonGroup");
        UIButton[] buttons = obj.GetComponentsInChildren<UIButton>();
        // Second button in the same group, picked by the same hierarchy order as index 0 in
        // Action24013.
        Rect rect = CalculateBounds(buttons[1].transform);
        mOverlay.Show(rect);

        HELPER.Set(0.0f, -1.0f, 0.0f);
        mArrow.Show(rect, HELPER, 70.0f);

        mCollider.enabled = false;
        // oneShot, as with the first strengthen button, so only the first press advances.
        EventDelegate.Add(buttons[1].onClick, NextAction, true);
    }
    // 開啟關卡選單
    public void Action24016()
    {
        // Opens the Dungeon navigation entry the same way Action24005 opened Formation.
        ShowNavigation("AnchorBottom/Navigations/Dungeon");
    }
    // 開啟第一大關
    public void Action24017()
    {
        // Same ShowDungeon call as Action20026, but with 0.6f instead of 0.0f.
        ShowDungeon(1, 0.6f);
    }
    // 結束
    public void Action24018()
    {
        mOverlay.Hide();
        mArrow.Hide();
        // The last overlay and arrow are hidden before the guide removes itself.
        Destroy(gameObject);
    }
    #endregion

    #region 第1章第10關 (哈吉)
    // 戰鬥開始並移動到指定位置
    public void Action25000()
    {
        BattleModel model = GetBattleModel();
        // Same opening as Action24000: guide mode on, then wait once for "Initialized".
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action25001()
    {
        BattleModel battle = GetBattleModel();
        // Register first, then move, as in Action24001, so "MoveFinish" is caught.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 哈吉 對話
    public void Action25002()
    {
        CreateTalker(109);
    }
    // 主角 對話
    public void Action25003()
    {
        CreateTalker(110);
    }
    // 哈吉 對話
    public void Action25004()
    {
        CreateTalker(111);
    }
    // 哈吉 對話
    public void Action25005()
    {
        CreateTalker(112);
    }
    // 開戰並結束指導
    public void Action25006()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // IsGuide goes back to false before DoBattle, so the battle runs outside guide mode.
        battle.IsGuide = false;
        battle.DoBattle();
        // No observer is attached before Destroy, so nothing in the guide waits for this battle's
        // result.
        Destroy(gameObject);
    }
    #endregion

    #region 第1章第11關 (魏蒙伏兵)
    // 戰鬥開始並移動到指定位置
    public void Action26000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        // Guide mode on and a one-time "Initialized" observer, as in the other battle blocks.
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action26001()
    {
        BattleModel battle = GetBattleModel();
        // The observer is attached before MoveToNext for the same ordering reason as Action24001.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 蒙古兵 對話
    public void Action26002()
    {
        CreateTalker(114);
    }
    // 蒙古兵 對話
    public void Action26003()
    {
        CreateTalker(115);
    }
    // 蒙古兵 對話
    public void Action26004()
    {
        CreateTalker(116);
    }
    // 蒙古兵 對話
    public void Action26005()
    {
        CreateTalker(117);
    }
    // 蒙古兵 對話
    public void Action26006()
    {
        CreateTalker(118);
    }
    // 主角 巴嘎 對話
    public void Action26007()
    {
        CreateTalker(119);
    }
    // 開戰並結束指導
    public void Action26008()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // Clears guide mode, starts the battle and removes the guide, the same ending as
        // Action25006.
        battle.IsGuide = false;
        battle.DoBattle();
        Destroy(gameObject);
    }
    #endregion

    #region 第1章第12關 (蒙古兵)
    // 戰鬥開始並移動到指定位置
    public void Action27000()
    {
        BattleModel model = GetBattleModel();
        // Same battle-block opening: IsGuide true, then a single "Initialized" wait.
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action27001()
    {
        BattleModel battle = GetBattleModel();
        // "MoveFinish" is registered before the move begins.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 哈吉 對話
    public void Action27002()
    {
        CreateTalker(122);
    }
    // 巴嘎 對話
    public void Action27003()
    {
        CreateTalker(123);
    }
    // 哈吉 對話
    public void Action27004()
    {
        CreateTalker(124);
    }
    // 哈吉 對話
    public void Action27005()
    {
        CreateTalker(125);
    }
    // 開戰(預設獲勝)
    public void Action27006()
    {
        HideTalker();

        BattleModel battle = GetBattleModel();
        // Unlike blocks that end at DoBattle, this one keeps the guide alive with IsGuide still
        // true, and waits on "CourseFinish" to continue with rewards and the map.
        battle.AddOnceObserver("CourseFinish", OnNextAction);
        battle.DoBattle();
    }
    // 結束
    public void Action27007()
    {
        BattleModel battle = GetBattleModel();
        // "BattleFinish" is observed before ShowReward, as in Action24003.
        battle.AddOnceObserver("BattleFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.ShowReward();
    }

    // 檢查戰鬥結果
    public void Action27008()
    {
        BattleModel model = GetBattleModel();
        // Same result check as Action23001. A loss destroys the guide before any of the map steps
        // run.
        if (model.Result == BattleResult.Victory)
        {
            NextAction();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    // 延時0.2秒
    public void Action27009()
    {
        // A 0.2 second pause via DelayCallNext before the next-stage alert is looked up.
        DelayCallNext(0.2f);
    }
    // 動態遮罩
    public void Action27010()
    {
        GameObject obj = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonNextAlert(Clone)/StayButton");
        // The alert may not be open. In that case BackAction is called, and the return stops the
        // rest of the step from touching a null object.
        if (obj == null)
        {
            BackAction();
            return;
        }
        UIButton button = obj.GetComponent<UIButton>();
        Rect rect = CalculateBounds(button.transform);
        mOverlay.Show(rect);

        HELPER.Set(0.0f, -1.0f, 0.0f);
        mArrow.Show(rect, HELPER, 70.0f);

        mCollider.enabled = false;
        // oneShot, so the StayButton advances the guide once.
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    // 查看額外獎勵
    public void Action27011()
    {
        // Destroys an open extra-reward popup if there is one, so it does not sit over the GoldBox
        // being highlighted.
        GameObject obj = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonExtraReward(Clone)");
        if (obj != null)
        {
            Destroy(obj);
        }
        obj = GetModuleObject("Dungeon/DungeonMap(Clone)/Reward/GoldBox");
        UIButton button = obj.GetComponent<UIButton>();
        Rect rect = CalculateBounds(button.transform);
        mOverlay.Show(rect);

        HELPER.Set(0.0f, -1.0f, 0.0f);
        mArrow.Show(rect, HELPER, 70.0f);

        mCollider.enabled = false;
        // oneShot; opening the box advances to the dialogue in Action27012.
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    // 哈吉 對話
    public void Action27012()
    {
        // Clears the GoldBox highlight before dialogue 235 is shown.
        mOverlay.Hide();
        mArrow.Hide();
        CreateTalker(235);
    }
    // 哈吉 對話
    public void Action27013()
    {
        CreateTalker(236);
    }
    // 離開畫面
    public void Action27014()
    {
        HideTalker();
        // Dialogue is hidden first, then the box-reward popup's Close button gets the same
        // highlight and one-shot hookup as the other popup buttons.
        GameObject obj = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonBoxReward(Clone)/Background/Close");
        UIButton button = obj.GetComponent<UIButton>();
        Rect rect = CalculateBounds(button.transform);
        mOverlay.Show(rect);

        HELPER.Set(0.0f, -1.0f, 0.0f);
        mArrow.Show(rect, HELPER, 70.0f);

        mCollider.enabled = false;
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    // 拖曳回初始位置
    public void Action27015()
    {
        GameObject obj = GetModuleObject("Dungeon/DungeonMap(Clone)/Map");
        UIPanel panel = obj.GetComponent<UIPanel>();
        // Moves the map panel to a fixed offset derived from Config.RealHeight. With RealHeight
        // 1280, localPosition.y becomes 160.
        panel.transform.localPosition = new Vector3(0.0f, 1440.0f - Config.RealHeight, 0.0f);
        // clipOffset is set to the negative of the position offset, -160 in the same example. This
        // is how NGUI scrolls a clipped panel: position and clip offset change by opposite amounts
        // so the visible window stays put on screen.
        panel.clipOffset = new Vector2(0.0f, - (1440.0f - Config.RealHeight));

        // ShowDungeonNode is called only after the map has been placed. It receives index 0 here,
        // and ShowDungeonNodeFight receives 1 in Action27017.
        ShowDungeonNode(0);
    }
    // 哈吉 對話
    public void Action27016()
    {
        // Clears the node highlight before dialogue 237.
        mOverlay.Hide();
        mArrow.Hide();
        CreateTalker(237);
    }
    // 進入戰鬥
    public void Action27017()
    {
        HideTalker();
        // Dialogue is hidden before ShowDungeonNodeFight(1) is called.
        ShowDungeonNodeFight(1);
    }
    // 結束
    public void Action27018()
    {
        mOverlay.Hide();
        mArrow.Hide();
        // Last step of this block: highlight cleared, then the guide removes itself at frame end.
        Destroy(gameObject);
    }
    #endregion

    #region 第2章第1關 (新月里之戰)
    // 戰鬥開始並移動到指定位置
    public void Action28000()
    {
        BattleModel battle = GetBattleModel();
        // Guide mode on before waiting for "Initialized".
        battle.IsGuide = true;
        battle.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action28001()
    {
        BattleModel battle = GetBattleModel();
        // "MoveFinish" is observed before MoveToNext, as in the other blocks.
        battle.AddOnceObserver("MoveFinish", OnNextAction);
        
        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 哈吉 對話
    public void Action28002()
    {
        CreateTalker(127);
    }
    // 主角 對話
    public void Action28003()
    {
        CreateTalker(128);
    }
    // 開戰並結束指導
    public void Action28004()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // Clears guide mode and starts the battle, then removes the guide without waiting for a
        // result.
        battle.IsGuide = false;
        battle.DoBattle();
        Destroy(gameObject);
    }
    #endregion

    #region 第2章第2關 (獨酋長)
    // 戰鬥開始並移動到指定位置
    public void Action29000()
    {
        BattleModel model = GetBattleModel();
        // Same opening pattern: IsGuide true, one-time "Initialized" observer.
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action29001()
    {
        BattleModel battle = GetBattleModel();
        // Register-then-move, so the move's finish event is caught.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 獨酋長 對話
    public void Action29002()
    {
        CreateTalker(129);
    }
    // 獨眼巴君 對話
    public void Action29003()
    {
        CreateTalker(130);
    }
    // 獨眼眼 對話
    public void Action29004()
    {
        CreateTalker(131);
    }
    // 獨眼 對話
    public void Action29005()
    {
        CreateTalker(132);
    }
    // 瑪宗 對話
    public void Action29006()
    {
        CreateTalker(133);
    }
    // 開戰第一隊(預設獲勝)
    public void Action29007()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // "CourseFinish" is observed before DoBattle. Dialogue 134 and 135 follow once that event
        // fires, with IsGuide still true.
        battle.AddOnceObserver("CourseFinish", OnNextAction);
        battle.DoBattle();
    }
    // 哈吉 對話
    public void Action29008()
    {
        CreateTalker(134);
    }
    // 哈吉 對話
    public void Action29009()
    {
        CreateTalker(135);
    }
    // 結束
    public void Action29010()
    {
        // DestroyImmediate removes the guide at once rather than at frame end. ShowReward then
        // runs with no guide left to react, unlike Action24003 and Action27007, which wait on
        // "BattleFinish".
        DestroyImmediate(gameObject);
        BattleController ctrl = GetBattleController();
        ctrl.ShowReward();
    }
    #endregion

    #region 第2章第3關 (巴君)
    // 戰鬥開始並移動到指定位置
    public void Action30000()
    {
        BattleModel battle = GetBattleModel();
        // Guide mode on, then a single wait for "Initialized".
        battle.IsGuide = true;
        battle.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action30001()
    {
        BattleModel battle = GetBattleModel();
        // Observer attached before the move starts.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 哈吉 對話
    public void Action30002()
    {
        CreateTalker(136);
    }
    // 巴君 對話
    public void Action30003()
    {
        CreateTalker(137);
    }
    // 哈吉 對話
    public void Action30004()
    {
        CreateTalker(138);
    }
    // 巴君 對話
    public void Action30005()
    {
        CreateTalker(139);
    }
    // 哈吉 對話
    public void Action30006()
    {
        CreateTalker(140);
    }
    // 巴君 對話
    public void Action30007()
    {
        CreateTalker(141);
    }
    // 主角 對話
    public void Action30008()
    {
        // Reuses dialogue entry 128, the same one shown in Action28003.
        CreateTalker(128);
    }
    // 開戰並結束指導
    public void Action30009()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // Ends the same way as Action25006: guide mode off, battle started, guide destroyed.
        battle.IsGuide = false;
        battle.DoBattle();
        Destroy(gameObject);
    }
    #endregion

    #region 第2章第4關 (愛美雷)
    // 戰鬥開始並移動到指定位置
    public void Action31000()
    {
        BattleModel battle = GetBattleModel();
        // Same battle-block opening as the blocks above.
        battle.IsGuide = true;
        battle.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action31001()
    {
        BattleModel battle = GetBattleModel();
        // "MoveFinish" is registered before MoveToNext.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 愛美雷 對話
    public void Action31002()
    {
        CreateTalker(168);
    }
    // 米莎朵拉 對話
    public void Action31003()
    {
        CreateTalker(169);
    }
    // 愛美雷 對話
    public void Action31004()
    {
        CreateTalker(170);
    }
    // 米莎朵拉 對話
    public void Action31005()
    {
        CreateTalker(171);
    }
    // 愛美雷 對話
    public void Action31006()
    {
        CreateTalker(172);
    }
    // 米莎朵拉 對話
    public void Action31007()
    {
        CreateTalker(173);
    }
    // 開戰並結束指導
    public void Action31008()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // Guide mode off before DoBattle, then the guide is destroyed with no result check.
        battle.IsGuide = false;
        battle.DoBattle();
        Destroy(gameObject);
    }
    #endregion

    #region 第2章第5關 (愛美雷)
    // 戰鬥開始並移動到指定位置
    public void Action32000()
    {
        BattleModel battle = GetBattleModel();
        // Same opening: IsGuide true and a one-time "Initialized" observer.
        battle.IsGuide = true;
        battle.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action32001()
    {
        BattleModel battle = GetBattleModel();
        // Register-then-move ordering, as in Action24001.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 愛美雷 對話
    public void Action32002()
    {
        CreateTalker(174);
    }
    // 米莎朵拉 對話
    public void Action32003()
    {
        CreateTalker(175);
    }
    // 愛美雷 對話
    public void Action32004()
    {
        CreateTalker(176);
    }
    // 米莎朵拉 對話
    public void Action32005()
    {
        CreateTalker(177);
    }
    // 愛美雷 對話
    public void Action32006()
    {
        CreateTalker(178);
    }
    // 米莎朵拉 對話
    public void Action32007()
    {
        CreateTalker(179);
    }
    // 開戰並結束指導
    public void Action32008()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // Same ending as Action31008.
        battle.IsGuide = false;
        battle.DoBattle();
        Destroy(gameObject);
    }
    #endregion

    #region 第2章第6關 (愛美雷)
    // 戰鬥開始並移動到指定位置
    public void Action33000()
    {
        BattleModel battle = GetBattleModel();
        // Guide mode on before the initialization wait.
        battle.IsGuide = true;
        battle.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action33001()
    {
        BattleModel battle = GetBattleModel();
        // Observer first, then the move.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 前來助陣的士兵 對話
    public void Action33002()
    {
        CreateTalker(180);
    }
    // 哈吉 對話
    public void Action33003()
    {
        CreateTalker(181);
    }
    // 哈吉 對話
    public void Action33004()
    {
        CreateTalker(182);
    }
    // 哈吉 對話
    public void Action33005()
    {
        CreateTalker(183);
    }
    // 開戰並結束指導
    public void Action33006()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // Guide mode off, battle started, guide removed.
        battle.IsGuide = false;
        battle.DoBattle();
        Destroy(gameObject);
    }
    #endregion

    #region 第2章第7關 (丹布喬)
    // 戰鬥開始並移動到指定位置
    public void Action34000()
    {
        BattleModel battle = GetBattleModel();
        // Same battle-block opening.
        battle.IsGuide = true;
        battle.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action34001()
    {
        BattleModel battle = GetBattleModel();
        // "MoveFinish" is registered before MoveToNext.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 小強的媽媽 對話
    public void Action34002()
    {
        CreateTalker(184);
    }
    // 主角 對話
    public void Action34003()
    {
        CreateTalker(185);
    }
    // 丹布喬 對話
    public void Action34004()
    {
        CreateTalker(186);
    }
    // 小強的媽媽 對話
    public void Action34005()
    {
        CreateTalker(187);
    }
    // 主角 對話
    public void Action34006()
    {
        CreateTalker(188);
    }
    // 丹布喬 對話
    public void Action34007()
    {
        CreateTalker(189);
    }
    // 丹布喬 對話
    public void Action34008()
    {
        CreateTalker(190);
    }
    // 主角 對話
    public void Action34009()
    {
        CreateTalker(191);
    }
    // 主角 對話
    public void Action34010()
    {
        CreateTalker(192);
    }
    // 開戰並結束指導
    public void Action34011()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // Ends like the other talk-then-fight blocks: IsGuide false, DoBattle, Destroy.
        battle.IsGuide = false;
        battle.DoBattle();
        Destroy(gameObject);
    }
    #endregion

    #region 第2章第8關 (魏蒙)
    // 戰鬥開始並移動到指定位置
    public void Action35000()
    {
        BattleModel model = GetBattleModel();
        // Guide mode on and a single "Initialized" wait.
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action35001()
    {
        BattleModel battle = GetBattleModel();
        // Observer attached before the move.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 主角 對話
    public void Action35002()
    {
        CreateTalker(193);
    }
    // 主角 對話
    public void Action35003()
    {
        CreateTalker(194);
    }
    // 主角 對話
    public void Action35004()
    {
        CreateTalker(195);
    }
    // 開戰第一隊(預設獲勝)
    public void Action35005()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // Like Action29007, the guide waits on "CourseFinish" and keeps IsGuide true for the
        // dialogue that follows the first fight.
        battle.AddOnceObserver("CourseFinish", OnNextAction);
        battle.DoBattle();
    }
    // 丹布喬 對話
    public void Action35006()
    {
        CreateTalker(196);
    }
    // 主角 對話
    public void Action35007()
    {
        CreateTalker(197);
    }
    // 心淲 對話
    public void Action35008()
    {
        CreateTalker(198);
    }
    // 心淲 對話
    public void Action35009()
    {
        CreateTalker(199);
    }
    // 結束
    public void Action35010()
    {
        // Same immediate removal before ShowReward as Action29010.
        DestroyImmediate(gameObject);
        BattleController ctrl = GetBattleController();
        ctrl.ShowReward();
    }
    #endregion

    #region 第2章第9關 (西拉木倫)
    // 戰鬥開始並移動到指定位置
    public void Action36000()
    {
        BattleModel model = GetBattleModel();
        // Same opening pattern.
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action36001()
    {
        BattleModel battle = GetBattleModel();
        // Register-then-move, so "MoveFinish" is not missed.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 瑪拉納多 對話
    public void Action36002()
    {
        CreateTalker(200);
    }
    // 瑪拉納多 對話
    public void Action36003()
    {
        CreateTalker(201);
    }
    // 瑪拉納多 對話
    public void Action36004()
    {
        CreateTalker(202);
    }
    // 瑪拉納多 對話
    public void Action36005()
    {
        CreateTalker(203);
    }
    // 西拉那布 對話
    public void Action36006()
    {
        CreateTalker(204);
    }
    // 瑪拉納多 對話
    public void Action36007()
    {
        CreateTalker(205);
    }
    // 西拉那布 對話
    public void Action36008()
    {
        CreateTalker(206);
    }
    // 瑪拉納多 對話
    public void Action36009()
    {
        CreateTalker(207);
    }
    // 西拉那布 對話
    public void Action36010()
    {
        CreateTalker(208);
    }
    // 哈吉 對話
    public void Action36011()
    {
        CreateTalker(209);
    }
    // 開戰並結束指導
    public void Action36012()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // Guide mode off, battle started, guide destroyed without waiting.
        battle.IsGuide = false;
        battle.DoBattle();
        Destroy(gameObject);
    }
    #endregion

    #region 第2章第10關 (珊卡布)
    // 戰鬥開始並移動到指定位置
    public void Action37000()
    {
        BattleModel model = GetBattleModel();
        // Guide mode on before the initialization wait.
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    // 移動到第一隊
    public void Action37001()
    {
        BattleModel battle = GetBattleModel();
        // Observer first, then MoveToNext.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 珊卡布 對話
    public void Action37002()
    {
        CreateTalker(210);
    }
    // 主角 對話
    public void Action37003()
    {
        CreateTalker(211);
    }
    // 巴君 對話
    public void Action37004()
    {
        CreateTalker(212);
    }
    // 珊卡布 對話
    public void Action37005()
    {
        CreateTalker(213);
    }
    // 主角 對話
    public void Action37006()
    {
        CreateTalker(214);
    }
    // 巴君 對話
    public void Action37007()
    {
        CreateTalker(215);
    }
    // 珊卡布 對話
    public void Action37008()
    {
        CreateTalker(216);
    }
    // 主角 對話
    public void Action37009()
    {
        CreateTalker(217);
    }
    // 開戰並結束指導
    public void Action37010()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // Same ending as the other talk-then-fight blocks.
        battle.IsGuide = false;
        battle.DoBattle();
        Destroy(gameObject);
    }
    #endregion

    #region 第2章第11關 (珊卡布)
    // 戰鬥開始並移動到指定位置
    public void Action38000()
    {
        BattleModel model = GetBattleModel();
        // Same opening: IsGuide true and a one-time "Initialized" observer.
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    // 開場動畫
    public void Action38001()
    {
        BattleModel battle = GetBattleModel();
        // "MoveFinish" is registered before the move starts.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 珊卡布 對話
    public void Action38002()
    {
        CreateTalker(218);
    }
    // 主角 對話
    public void Action38003()
    {
        CreateTalker(219);
    }
    // 珊卡布 對話
    public void Action38004()
    {
        CreateTalker(220);
    }
    // 主角 對話
    public void Action38005()
    {
        CreateTalker(221);
    }
    // 開戰
    public void Action38006()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // "CourseFinish" is observed before DoBattle so the post-fight dialogue starting at
        // Action38007 can follow.
        battle.AddOnceObserver("CourseFinish", OnNextAction);
        battle.DoBattle();
    }
    // 珊卡布 對話
    public void Action38007()
    {
        CreateTalker(222);
    }
    // 主角 對話
    public void Action38008()
    {
        CreateTalker(223);
    }
    // 對話
    public void Action38009()
    {
        CreateTalker(224);
    }
    // 結束
    public void Action38010()
    {
        // Immediate removal of the guide, then the reward screen, as in Action29010.
        DestroyImmediate(gameObject);
        BattleController ctrl = GetBattleController();
        ctrl.ShowReward();
    }
    #endregion

    #region 第2章第12關 (珊卡布)
    // 戰鬥開始並移動到指定位置
    public void Action39000()
    {
        BattleModel model = GetBattleModel();
        // Same battle-block opening.
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    // 開場動畫
    public void Action39001()
    {
        BattleModel battle = GetBattleModel();
        // Observer attached before MoveToNext.
        battle.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController ctrl = GetBattleController();
        ctrl.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
        ctrl.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
        ctrl.MoveToNext();
    }
    // 蒙古 對話
    public void Action39002()
    {
        CreateTalker(225);
    }
    // 珊卡布 對話
    public void Action39003()
    {
        CreateTalker(226);
    }
    // 巴君 對話
    public void Action39004()
    {
        CreateTalker(227);
    }
    // 哈吉 對話
    public void Action39005()
    {
        CreateTalker(228);
    }
    // 巴君 對話
    public void Action39006()
    {
        CreateTalker(229);
    }
    // 巴君 對話
    public void Action39007()
    {
        CreateTalker(230);
    }
    // 巴君 對話
    public void Action39008()
    {
        CreateTalker(231);
    }
    // 開戰
    public void Action39009()
    {
        HideTalker();
        BattleModel battle = GetBattleModel();
        // The guide stays alive through the fight, waiting on "CourseFinish" for the closing
        // dialogue.
        battle.AddOnceObserver("CourseFinish", OnNextAction);
        battle.DoBattle();
    }
    // 巴君 對話
    public void Action39010()
    {
        CreateTalker(232);
    }
    // 巴君 對話
    public void Action39011()
    {
        CreateTalker(233);
    }
    // 阿林 對話
    public void Action39012()
    {
        CreateTalker(234);
    }
    // 結束
    public void Action39013()
    {
        // Same DestroyImmediate-then-ShowReward ending as Action29010 and Action38010.
        DestroyImmediate(gameObject);
        BattleController ctrl = GetBattleController();
        ctrl.ShowReward();
    }
    #endregion

    #region  活動
    // 轉盤領取
    public void Action50000()
    {
        // Hands mModel.Open to the popup as its data. mPopup and mModel are read without being set
        // in this step, so both must already be assigned.
        mPopup.Data = mModel.Open;
        // onClose is assigned with =, which replaces any earlier close handler. Closing the popup
        // then calls NextAction.
        mPopup.onClose = delegate() 
        {
            NextAction();
        };
    }
    // 點選首頁導航
    public void Action50001()
    {
        // Opens the Activity navigation entry, the same helper used for Formation and Dungeon.
        ShowNavigation("AnchorBottom/Navigations/Activity");
    }
    // 延遲0.6秒
    public void Action50002()
    {
        // A 0.6 second pause via DelayCallNext before the activity render is shown.
        DelayCallNext(0.6f);
    }
    // 顯示奪寶活動
    public void Action50003()
    {
        // ShowActivityRender receives the "SnatchTreasure" key.
        ShowActivityRender("SnatchTreasure");
    }
    // 活動領取3件寶物
    public void Action50004()
    {
        // Clears the highlight left from the activity steps before the wait begins.
        mArrow.Hide();
        mOverlay.Hide();
        SnatchTreasureModel model = ModelManager.GetModel<SnatchTreasureModel>();
        // The guide now waits on SnatchTreasureModel's "get_fragment_list_succeed" event. Nothing
        // in this step triggers that request itself.
        model.AddOnceObserver("get_fragment_list_succeed", OnNextAction);
    }
    #endregion

}
