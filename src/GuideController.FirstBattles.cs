/*
 * Runs a step-by-step guide through scripted battles, a shop hero draw, hero lineup, hero
 * strengthening and a dungeon reward, as a series of numbered ActionNNNNN methods on
 * GuideController. Each step does one of three things: it opens a talker, or it frames a UI object
 * with mOverlay and mArrow and hooks that object's click to NextAction, or it registers a one-time
 * observer on a model so OnNextAction runs when the model raises that event. JumpAction passes the
 * number of another Action method, and BackAction is used when a screen is not where a step
 * expects it. Battle steps share a sequence: set BattleModel.IsGuide, wait for Initialized, lay
 * out cards and call MoveToNext, wait for MoveFinish, show talkers, call DoBattle, then show the
 * reward on CourseFinish and finish on BattleFinish. Observers registered in one step are removed
 * in a later one, so the steps of a chain depend on running in number order.
 */
using UnityEngine;

// 引导
public partial class GuideController : Controller {
	public void Action10101() {
		// Turns on the Foreground mask before the talker opens. Action10102 turns the same object
		// off again, so the two steps bracket the talk.
		GameObject go = GetRootObject("City/AnchorHangUp/Foreground/Mask");
		go.SetActive(true);
		
		CreateTalker(331);
	}
	
	public void Action10102() {
		HideTalker();

		GameObject go = GetRootObject("City/AnchorHangUp/Foreground/Mask");
		go.SetActive(false);

		JumpAction(10103);
	}

	public void Action10103() {
		CreateTalker(332);
	}

	public void Action10104() {
		HideTalker();

		GameObject go = GetRootObject("City/AnchorHangUp/Foreground/Bottom/StartBoss");
		ShowGuideObject(go, HELPER, 0, 0, 0, 0, 0);
		
		UIButton btn = go.GetComponent<UIButton>();
		// NGUI's EventDelegate.Add with oneShot set to true drops NextAction from onClick after
		// the first click. A second press of StartBoss therefore does not advance the guide again.
		EventDelegate.Add(btn.onClick, NextAction, true);
	}

	public void Action10105() {
		// Continues at Action10005, which handles the fight-select popup.
		JumpAction(10005);
	}

	public void Action10005() {
		GameObject go = GetRootObject("City/AnchorHangUp/DungeonFightSelect(Clone)/Start");
		// When the DungeonFightSelect popup is not present, this step is skipped with NextAction
		// instead of waiting. Action13017 calls BackAction in the same case.
		if(go != null) {
			ShowGuideObject(go, HELPER, 0, 0, 0, 0, 0);
			UIEventListener.Get(go).onClick += ClickRender;
		} else {
			NextAction();
		}
	}
	
	public void Action10006() {
		BattleModel model = GetBattleModel();
		model.IsGuide = true;
		// All three once-observers are registered before the battle starts. Action10007 removes
		// Initialized and adds MoveFinish, Action10012 removes CourseFinish, and Action10013
		// removes BattleFinish.
		model.AddOnceObserver("Initialized", OnNextAction);
		model.AddOnceObserver("CourseFinish", OnNextAction);
		model.AddOnceObserver("BattleFinish", OnNextAction);
	}

	public void Action10007() {
		// 挨揍开始，关闭引导遮罩
		mOverlay.Hide();
		mArrow.Hide();

		BattleModel model = GetBattleModel();
		// MoveFinish is registered before MoveToNext, so the observer is already in place when the
		// cards finish moving.
		model.AddOnceObserver("MoveFinish", OnNextAction);
		model.RemoveOnceObserver("Initialized");
		
		BattleController controller = GetBattleController();
		// Cards for the owner's army and for the next enemy army are both created before
		// MoveToNext is called.
		controller.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
		controller.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
		controller.MoveToNext();
	}

	/// <summary>
	/// These CreateTalker steps only open a talker and register nothing in this method. The run
	/// 10008 to 10010 continues at 10200, and the run 10200 to 10204 continues at 10011.
	/// </summary>
	public void Action10008() {
		CreateTalker(40);
	}
	
	public void Action10009() {
		CreateTalker(41);
	}
	
	public void Action10010() {
		JumpAction(10200);
	}

	public void Action10200() {
		CreateTalker(42);
	}
	
	public void Action10201() {
		CreateTalker(264);
	}
	
	public void Action10202() {
		CreateTalker(265);
	}

	public void Action10203() {
		CreateTalker(266);
	}
	
	public void Action10204() {
		JumpAction(10011);
	}
	
	public void Action10011() {
		HideTalker();

		// 挨揍结束，战斗开始
		BattleModel model = GetBattleModel();
		// DoBattle is called before MoveFinish is removed. The CourseFinish and BattleFinish
		// observers from Action10006 stay registered for the later steps.
		model.DoBattle();
		model.RemoveOnceObserver("MoveFinish");
	}
	
	public void Action10012() {
		// 战斗结束，关闭回合监听，显示战斗结束界
		BattleModel model = GetBattleModel();
		// Only BattleFinish is still registered after this line, ahead of the reward screen that
		// ShowReward opens.
		model.RemoveOnceObserver("CourseFinish");
		
		BattleController controller = GetBattleController();
		controller.ShowReward();
	}

	public void Action10013() {
		// 战斗全部结束，显示对白
		BattleModel model = GetBattleModel();
		model.RemoveOnceObserver("BattleFinish");

		mArrow.Hide();
		mOverlay.Hide();

		CreateTalker(321);
	}

	public void Action10014() {
		HideTalker();
		
		JumpAction(11000);
	}

	public void Action11000() {
		ShowNavigation("AnchorBottom/Navigations/Shop");
	}

	public void Action11001() {
		ShopModel model = ModelManager.GetModel<ShopModel>();
		// Unlike the OnNextAction observers, this one jumps straight to 11100 when
		// Tear_package_hero is raised. It ignores the data argument.
		model.AddOnceObserver("Tear_package_hero", delegate(object data) {
			JumpAction(11100);
		});
	}
	
	public void Action11100() {
		DelayCallNext(0.5f);
	}

	public void Action11101() {
		GameObject go = GetModuleObject("Shop/PackageHeroCanvs/CenterCanvas/PackageHero1/Image");
		
		Rect rect = CalculateBounds(go.transform);
		// CalculateBounds gives the image's rect, and the frame is moved 20 units to the right.
		// For example, a rect at x = 100 is framed from x = 120 with its width unchanged.
		rect.x += 20;
		mOverlay.Show(rect);
		
		// HELPER is a shared value, so this step sets it to (0, -1, 0) right before mArrow.Show
		// rather than relying on whatever an earlier step left in it.
		HELPER.Set(0, -1, 0);
		mArrow.Show(rect, HELPER, 70);

		// mCollider is turned off while a single button is framed. Steps that wait on a model
		// event, such as Action12006, Action18010 and Action20022, turn it back on.
		mCollider.enabled = false;
		
		UIButton btn = go.GetComponent<UIButton>();
		EventDelegate.Add(btn.onClick, NextAction, true);
	}

	public void Action11102() {
		ShopModel model = ModelManager.GetModel<ShopModel>();
		// In this step the guide advances on the Show_hero event rather than on the image click
		// hooked in Action11101.
		model.AddOnceObserver("Show_hero", OnNextAction);
	}

	public void Action11103() {
		JumpAction(11003);
	}

	public void Action11003() {
		DelayCallNext(1.2f);
	}

	public void Action11004() {
		GameObject close = GetModuleObject("Shop/ShopHeroShowWin(Clone)/Infomation/Close");
		// If the hero-show window's close button is not active, BackAction is called and nothing
		// is framed. close itself is not null-checked, so GetModuleObject has to find the object
		// here.
		if(!close.activeSelf) {
			BackAction();
			return;
		}

		UIButton btn = close.GetComponent<UIButton>();
		Rect rect = CalculateBounds(btn.transform);
		// The button's own size is replaced by a fixed 120 by 70 frame, while its x and y are
		// kept. A 90 by 40 bound becomes 120 by 70 at the same corner.
		rect.width = 120;
		rect.height = 70;
		mOverlay.Show(rect);
		
		// The close button uses direction (1, 0, 0) with 100, whereas the package image uses (0,
		// -1, 0) with 70.
		HELPER.Set(1, 0, 0);
		mArrow.Show(rect, HELPER, 100);
		
		mCollider.enabled = false;
		
		EventDelegate.Add(btn.onClick, NextAction, true);
	}

	public void Action11005() {
		mOverlay.Hide();
		mArrow.Hide();

		JumpAction(12000);
	}
	
	// 点击上阵图标
	public void Action12000() {
		ShowNavigation("AnchorBottom/Navigations/Formation");
	}
	
	public void Action12001() {
		DelayCallNext(0.1f);
	}
	
	public void Action12002() {
		GameObject go = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
		if(go == null) {
			// 没按出来表示有界面被强制插出栈。
			BackAction();
		} else {
			// This first lineup pass uses ShowFormationHead(1). The later passes in Action17002
			// and Action18002 use 2.
			ShowFormationHead(1);
		}
	}
	
	// 弹出上阵界面等待完成
	public void Action12003() {
		DelayCallNext(0.1f);
	}
	
	// 按照英雄库存选中对应横幡
	public void Action12004() {
		GameObject go = GetModuleObject("Formation/FormationOthersViewPopup(Clone)/HeroStrengthen/Center/Body");
		if(go == null) {
			// 没按出来表示有界面被强制插出栈。
			BackAction();
		} else {
			ShowGuideObject(go, HELPER, 0, 0, 0, 0, 0);
			UIEventListener.Get(go).onClick += ClickRender;
		}
	}
	
	public void Action12005() {
		ShowFormationBackup(0);
	}
	
	public void Action12006() {
		mOverlay.Hide();
		mArrow.Hide();

		// 允许点击上阵
		mCollider.enabled = true;

		// With the overlay and arrow hidden, the guide now waits on FormationModel's
		// LineupHeroSucceed event instead of a framed button click.
		Model model = ModelManager.GetModel<FormationModel>();
		model.AddOnceObserver("LineupHeroSucceed", OnNextAction);
	}
	
	public void Action12007() {
		JumpAction(13000);
	}

	// 第二个英雄点击了上阵
	public void Action13000() {
		// When Formation is already the current module, steps 13000 to 13002 are skipped and the
		// flow resumes at Action13003.
		if(ModuleManager.Current != null && ModuleManager.Current.name == "Formation") {
			JumpAction(13003);
		} else {
			ShowNavigation("AnchorBottom/Navigations/Formation");
		}
	}

	public void Action13001() {
		DelayCallNext(0.1f);
	}

	public void Action13002() {
		GameObject go = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
		if(go == null) {
			// 没按出来表示有界面被强制插出栈。
			BackAction();
		} else {
			ShowFormationHead(1);
		}
	}

	public void Action13003() {
		CreateTalker(318);
	}

	public void Action13004() {
		HideTalker();

		GameObject go = GetModuleObject("Formation/FormationOthersViewPopup(Clone)/HeroStrengthen/Bottom/Once");
		if(go == null) {
			// 没按出来表示有界面被强制插出栈。
			BackAction();
		} else {
			ShowGuideObject(go, HELPER, 0, 0, 0, 0, 0);
			UIEventListener.Get(go).onClick += ClickRender;
		}
	}

	// 第三个英雄点击了挂机
	public void Action13005() {
		ShowNavigation("AnchorBottom/Navigations/HangUp");
	}
	public void Action13006() {
		DelayCallNext(0.1f);
	}

	public void Action13007() {
		GameObject go = GetRootObject("City/AnchorHangUp/Foreground/Bottom/StartBoss");
		if(go == null) {
			// 没按出来表示有界面被强制插出栈。
			BackAction();
		} else {
			ShowGuideObject(go, HELPER, 0, 0, 0, 0, 0);
			UIEventListener.Get(go).onClick += ClickRender;
		}
	}

	public void Action13008() {
		GameObject go = GetRootObject("City/AnchorHangUp/DungeonFightSelect(Clone)/Start");
		// Same fallback as Action10005: if the fight-select popup is absent, the step is skipped
		// with NextAction.
		if(go != null) {
			ShowGuideObject(go, HELPER, 0, 0, 0, 0, 0);
			UIEventListener.Get(go).onClick += ClickRender;
		} else {
			NextAction();
		}
	}

	public void Action13009() {
		// 挨揍开始，关闭引导遮罩
		mArrow.Hide();
		mOverlay.Hide();

		BattleModel model = GetBattleModel();
		// Repeats the battle setup of Action10006, but first hides the overlay and arrow left over
		// from the fight-select highlight.
		model.IsGuide = true;
		model.AddOnceObserver("Initialized", OnNextAction);
		model.AddOnceObserver("CourseFinish", OnNextAction);
		model.AddOnceObserver("BattleFinish", OnNextAction);
	}

	public void Action13010() {
		// 挨揍开始，关闭引导遮罩
		mOverlay.Hide();
		mArrow.Hide();
		
		BattleModel model = GetBattleModel();
		model.AddOnceObserver("MoveFinish", OnNextAction);
		model.RemoveOnceObserver("Initialized");
		
		BattleController controller = GetBattleController();
		controller.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
		controller.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
		controller.MoveToNext();
	}
	
	public void Action13011() {
		JumpAction(13100);
	}
	
	public void Action13100() {
		CreateTalker(43);
	}
	
	public void Action13101() {
		CreateTalker(44);
	}
	
	public void Action13102() {
		CreateTalker(45);
	}

	public void Action13103() {
		HideTalker();
		
		// 挨揍结束，战斗开始
		BattleModel model = GetBattleModel();
		model.DoBattle();
		model.RemoveOnceObserver("MoveFinish");
	}
	
	public void Action13104() {
		JumpAction(13012);
	}

	public void Action13012() {
		// 战斗结束，关闭回合监听，显示战斗结束界
		BattleModel model = GetBattleModel();
		model.RemoveOnceObserver("CourseFinish");
		
		BattleController controller = GetBattleController();
		controller.ShowReward();
	}
	
	public void Action13013() {
		// 战斗全部结束
		BattleModel model = GetBattleModel();
		model.RemoveOnceObserver("BattleFinish");
		
		mArrow.Hide();
		mOverlay.Hide();

		JumpAction(13014);
	}

	public void Action13014() {
		DelayCallNext(0.1f);
	}				
		
	public void Action13015() {
		GameObject go = GetRootObject("City/AnchorHangUp/Foreground/Bottom/StartBoss");
		if(go == null) {
			// 没按出来表示有界面被强制插出栈。
			BackAction();
		} else {
			ShowGuideObject(go, HELPER, 0, 0, 0, 0, 0);
			UIEventListener.Get(go).onClick += ClickRender;
		}
	}
	
	public void Action13016() {
		DelayCallNext(0.1f);
	}
	
	public void Action13017() {
		GameObject go = GetRootObject("City/AnchorHangUp/DungeonFightSelect(Clone)/Start");
		if(go == null) {
			// The fight-select popup is not open yet: step back and look for it again.
			BackAction();
		} else {
			ShowGuideObject(go, HELPER, 0, 0, 0, 0, 0);
			UIEventListener.Get(go).onClick += ClickRender;
		}
	}			

	public void Action13018() {
		// 挨揍开始，关闭引导遮罩
		mOverlay.Hide();
		mArrow.Hide();
		
		BattleModel model = GetBattleModel();
		model.IsGuide = true;
		// This battle registers only Initialized up front. CourseFinish is added in Action13026
		// and BattleFinish in Action13027, each right before DoBattle or ShowReward is called.
		model.AddOnceObserver("Initialized", OnNextAction);
	}
	
	public void Action13019() {
		BattleModel model = GetBattleModel();
		model.AddOnceObserver("MoveFinish", OnNextAction);

		BattleController controller = GetBattleController();
		controller.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
		controller.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
		controller.MoveToNext();
	}
	
	public void Action13020() {
		CreateTalker(46);
	}
	
	public void Action13021() {
		CreateTalker(47);
	}

	public void Action13022() {
		CreateTalker(48);
	}

	public void Action13023() {
		CreateTalker(49);
	}

	public void Action13024() {
		CreateTalker(50);
	}

	public void Action13025() {
		CreateTalker(51);
	}
	
	public void Action13026() {
		HideTalker();

		BattleModel model = GetBattleModel();
		// CourseFinish is registered before DoBattle, so the observer is in place before the
		// battle runs.
		model.AddOnceObserver("CourseFinish", OnNextAction);
		model.DoBattle();
	}

	public void Action13027() {
		HideTalker();
		
		BattleModel model = GetBattleModel();
		model.AddOnceObserver("BattleFinish", OnNextAction);
		
		BattleController controller = GetBattleController();
		controller.ShowReward();
	}

	public void Action13028() {
		BattleModel model = GetBattleModel();
		model.IsGuide = false;
		
		// is_newer is set to 1 on the user before the branch, so both outcomes see the same flag.
		GlobalModel.GetUser().is_newer = 1;
		XmlHero hero = XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);
		// Only a hero of quality 3 takes the popup branch. The popup gets the HeroRelive open
		// condition and NextAction as its close callback, so the guide advances when the popup
		// closes. Any other quality notifies HandUpModel and destroys the guide object.
		if(hero.quality == 3) {
			XmlOpenConditions data = XmlModel.Get<XmlOpenConditions>("HeroRelive");
			mPopup.Data = data;
			mPopup.onClose = NextAction;
		} else {
			HandUpModel someModel = ModelManager.GetModel<HandUpModel>();
			someModel.NotifyAnObserver("On_Show_Guide_HandUp_Fight", null);
			Destroy(gameObject);
		}
	}

	public void Action13029() {
		DelayCallNext(0.1f);
	}
	
	public void Action13030() {
		JumpAction(100001);
	}

	public void Action14000() {
		BattleModel model = GetBattleModel();
		model.IsGuide = true;
		model.AddOnceObserver("Initialized", OnNextAction);
		// 第二步是直接推进度，没有挨揍，不应该监听挨揍开始事件
		model.AddOnceObserver("CourseFinish", OnNextAction);
		model.AddOnceObserver("BattleFinish", OnNextAction);
	}
	
	public void Action14001() {
		BattleModel model = GetBattleModel();
		model.AddOnceObserver("MoveFinish", OnNextAction);
		
		BattleController controller = GetBattleController();
		controller.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
		controller.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
		controller.MoveToNext();
	}
	
	public void Action14002() {
		CreateTalker(52);
	}
	
	public void Action14003() {
		CreateTalker(53);
	}

	public void Action14004() {
		CreateTalker(54);
	}
	
	public void Action14005() {
		CreateTalker(55);
	}
	
	public void Action14006() {
		CreateTalker(56);
	}
	
	public void Action14007() {
		CreateTalker(57);
	}

	public void Action14008() {
		CreateTalker(59);
	}
	
	public void Action14009() {
		CreateTalker(61);
	}
	
	public void Action14010() {
		CreateTalker(62);
	}

	public void Action14011() {
		CreateTalker(64);
	}
	
	public void Action14012() {
		CreateTalker(65);
	}

	public void Action14013() {
		HideTalker();

		BattleModel model = GetBattleModel();
		model.AddOnceObserver("CourseFinish", OnNextAction);
		model.DoBattle();
		// Like Action10011, this step removes MoveFinish after DoBattle. It also adds CourseFinish
		// first, because Action14000 registered one as well.
		model.RemoveOnceObserver("MoveFinish");
	}
	
	public void Action14014() {
		// 战斗结束，关闭回合监听，显示战斗结束界
		BattleModel model = GetBattleModel();
		model.RemoveOnceObserver("CourseFinish");
		
		BattleController controller = GetBattleController();
		controller.ShowReward();
	}
	
	public void Action14015() {
		JumpAction(110001);
	}

	public void Action15000() {
		mOverlay.Hide();
		mArrow.Hide();
		
		BattleModel model = GetBattleModel();
		model.IsGuide = true;
		// Only Initialized is registered here. CourseFinish and BattleFinish are added later, in
		// Action15013 and Action15014.
		model.AddOnceObserver("Initialized", OnNextAction);
	}
	
	public void Action15001() {
		BattleModel model = GetBattleModel();
		model.AddOnceObserver("MoveFinish", OnNextAction);
		
		BattleController controller = GetBattleController();
		controller.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
		controller.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
		controller.MoveToNext();
	}
	
	public void Action15002() {
		CreateTalker(68);
	}
	
	public void Action15003() {
		CreateTalker(69);
	}

	public void Action15004() {
		CreateTalker(70);
	}

	public void Action15005() {
		CreateTalker(71);
	}

	public void Action15006() {
		CreateTalker(72);
	}
	
	public void Action15007() {
		// The talker run continues at Action15013.
		JumpAction(15013);
	}
	
	public void Action15013() {
		HideTalker();
		
		BattleModel model = GetBattleModel();
		model.AddOnceObserver("CourseFinish", OnNextAction);
		model.DoBattle();
	}

	public void Action15014() {
		HideTalker();

		BattleModel model = GetBattleModel();
		model.AddOnceObserver("BattleFinish", OnNextAction);

		BattleController controller = GetBattleController();
		controller.ShowReward();
	}

	public void Action15015() {
		BattleModel model = GetBattleModel();
		// IsGuide is cleared before Destroy, so the battle model is out of guide mode once this
		// guide object is gone.
		model.IsGuide = false;
		Destroy(gameObject);
	}

	public void Action16000() {
		ShowNavigation("AnchorBottom/Navigations/Shop");
	}

	public void Action16001() {
		ShopModel model = ModelManager.GetModel<ShopModel>();
		// Here Tear_package_hero advances with OnNextAction. The earlier shop pass in Action11001
		// jumped to a fixed step instead.
		model.AddOnceObserver("Tear_package_hero", OnNextAction);
	}
	
	public void Action16002() {
		DelayCallNext(0.5f);
	}
	
	public void Action16003() {
		GameObject go = GetModuleObject("Shop/PackageHeroCanvs/CenterCanvas/PackageHero1/Image");
		
		Rect rect = CalculateBounds(go.transform);
		rect.x += 20;
		mOverlay.Show(rect);
		
		HELPER.Set(0, -1, 0);
		mArrow.Show(rect, HELPER, 70);
		
		mCollider.enabled = false;
		
		UIButton btn = go.GetComponent<UIButton>();
		EventDelegate.Add(btn.onClick, NextAction, true);
	}
	
	public void Action16004() {
		ShopModel model = ModelManager.GetModel<ShopModel>();
		model.AddOnceObserver("Show_hero", OnNextAction);
	}

	public void Action16005() {
		DelayCallNext(1.2f);
	}
	
	public void Action16006() {
		GameObject close = GetModuleObject("Shop/ShopHeroShowWin(Clone)/Infomation/Close");
		if(!close.activeSelf) {
			BackAction();
			return;
		}
		
		UIButton btn = close.GetComponent<UIButton>();
		Rect rect = CalculateBounds(btn.transform);
		rect.width = 120;
		rect.height = 70;
		mOverlay.Show(rect);
		
		HELPER.Set(1, 0, 0);
		mArrow.Show(rect, HELPER, 100);
		
		mCollider.enabled = false;
		
		EventDelegate.Add(btn.onClick, NextAction, true);
	}
	
	public void Action16007() {
		mOverlay.Hide();
		mArrow.Hide();
		
		JumpAction(17000);
	}

	// 点击上阵图标
	public void Action17000() {
		ShowNavigation("AnchorBottom/Navigations/Formation");
	}
	
	public void Action17001() {
		DelayCallNext(0.1f);
	}

	public void Action17002() {
		GameObject go = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
		if(go == null) {
			// 没按出来表示有界面被强制插出栈。
			BackAction();
		} else {
			ShowFormationHead(2);
		}
	}

	public void Action17003() {
		GameObject go = GetModuleObject("Formation/Lineup/HeroPanel/HeroBody/Grid");
		// Waits for the hero grid's UICenterOnChild to finish centering. Both the Grid object and
		// its component have to exist for this step to work.
		UICenterOnChild center = go.GetComponent<UICenterOnChild>();
		// next is declared as null first so the anonymous method can refer to itself. It
		// unsubscribes from onFinished before calling NextAction, so only the first centering
		// finish after this step advances the guide.
		SpringPanel.OnFinished next = null;
		next = delegate() {
			center.onFinished -= next;
			NextAction();
		};
		center.onFinished += next;
	}

	public void Action17004() {
		ShowFormationBody(2);
	}

	public void Action17005() {
		ShowFormationBackup(0);
	}
	
	public void Action17006() {
		mOverlay.Hide();
		mArrow.Hide();

		// 允许点击上阵
		mCollider.enabled = true;

		Model model = ModelManager.GetModel<FormationModel>();
		model.AddOnceObserver("LineupHeroSucceed", OnNextAction);
		// A failed lineup drops the pending success observer and destroys the guide object, which
		// ends the guide. On success, Action17007 removes this failure observer instead, so
		// neither observer outlives the step that follows.
		model.AddOnceObserver("LineupHeroFailed", delegate(object data) {
			model.RemoveOnceObserver("LineupHeroSucceed");
			Destroy(gameObject);
		});
	}
	
	public void Action17007() {
		Model model = ModelManager.GetModel<FormationModel>();
		model.RemoveOnceObserver("LineupHeroFailed");
		JumpAction(18000);
	}

	// 进阶的是第三英雄
	public void Action18000() {
		// As in Action13000, the navigation steps are skipped when Formation is already current,
		// and the flow resumes at Action18004.
		if(ModuleManager.Current != null && ModuleManager.Current.name == "Formation") {
			JumpAction(18004);
		} else {
			ShowNavigation("AnchorBottom/Navigations/Formation");
		}
	}
	
	public void Action18001() {
		DelayCallNext(0.1f);
	}
	
	public void Action18002() {
		GameObject go = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
		if(go == null) {
			// 没按出来表示有界面被强制插出栈。
			BackAction();
		} else {
			ShowFormationHead(2);
		}
	}

	public void Action18003() {
		GameObject go = GetModuleObject("Formation/Lineup/HeroPanel/HeroBody/Grid");
		UICenterOnChild center = go.GetComponent<UICenterOnChild>();
		SpringPanel.OnFinished next = null;
		next = delegate() {
			center.onFinished -= next;
			NextAction();
		};
		center.onFinished += next;
	}
	
	public void Action18004() {
		ShowFormationBody(2);
	}

	public void Action18005() {
		DelayCallNext(0.1f);
	}				
		
	public void Action18006() {
		// UIRoot.list is NGUI's list of active roots. The first root is searched for the hero
		// popup's bottom bar, so at least one root has to exist.
		GameObject go = UnityHelper.GetObject(UIRoot.list[0], "HeroPopup(Clone)/Border/Bottom");
		UIButton[] btns = go.GetComponentsInChildren<UIButton>();
		
		// The third button is the target, so at least three are needed. With two or fewer, the
		// flow returns to Action18005, whose short delay comes before this lookup.
		if(btns.Length > 2) {
			Rect rect = CalculateBounds(btns[2].transform);
			// Moving y by half the height shifts the frame by half a button. A button 60 units
			// high at y = 200 is framed from y = 230.
			rect.y += rect.height / 2;
			mOverlay.Show(rect);
			
			HELPER.Set(0, -1, 0);
			mArrow.Show(rect, HELPER, 70);
			
			mCollider.enabled = false;
			
			EventDelegate.Add(btns[2].onClick, NextAction, true);
		} else {
			JumpAction(18005);
		}
	}

	public void Action18007() {
		// Only the arrow is hidden here; the overlay frame from Action18006 stays up while the
		// talker shows.
		mArrow.Hide();
		
		CreateTalker(240);
	}
	
	public void Action18008() {
		HideTalker();

		GameObject go = UnityHelper.GetObject(UIRoot.list[0], "HeroStrengthenPopup(Clone)");
		UIButton btn = UnityHelper.GetButton(go, "Border/Bottom/HeroAutoAdd");
		
		Rect rect = CalculateBounds(btn.transform);
		// The frame is shifted by half the height minus 3 units, so a height of 60 gives y + 27.
		// Action18009 applies the same shift to the HeroStrengthen button.
		rect.y += rect.height / 2 - 3;
		mOverlay.Show(rect);
		
		HELPER.Set(0, -1, 0);
		mArrow.Show(rect, HELPER, 70);
		
		mCollider.enabled = false;
		
		EventDelegate.Add(btn.onClick, NextAction, true);
	}
	
	public void Action18009() {
		GameObject go = UnityHelper.GetObject(UIRoot.list[0], "HeroStrengthenPopup(Clone)");
		UIButton btn = UnityHelper.GetButton(go, "Border/Bottom/HeroStrengthen");
		
		Rect rect = CalculateBounds(btn.transform);
		rect.y += rect.height / 2 - 3;
		mOverlay.Show(rect);
		
		HELPER.Set(0, -1, 0);
		mArrow.Show(rect, HELPER, 70);
		
		mCollider.enabled = false;
		
		EventDelegate.Add(btn.onClick, NextAction, true);
	}

	public void Action18010() {
		mOverlay.Hide();
		mArrow.Hide();
		
		// The collider is turned back on, and the guide now advances on HeroModel's
		// StrengthenSucceed event instead of a click.
		mCollider.enabled = true;

		HeroModel model = ModelManager.GetModel<HeroModel>();
		model.AddOnceObserver("StrengthenSucceed", OnNextAction);
	}

	public void Action18011() {
		// 2 is the longest delay passed to DelayCallNext in these steps; the others range from 0.1
		// to 1.2.
		DelayCallNext(2);
	}
	
	public void Action18012() {
		JumpAction(19000);
	}
	
	public void Action19000() {
		mOverlay.Hide();
		mArrow.Hide();
		
		BattleModel model = GetBattleModel();
		model.IsGuide = true;
		model.AddOnceObserver("Initialized", OnNextAction);
	}
	
	public void Action19001() {
		BattleModel model = GetBattleModel();
		model.AddOnceObserver("MoveFinish", OnNextAction);
		
		BattleController controller = GetBattleController();
		controller.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
		controller.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
		controller.MoveToNext();
	}
	
	public void Action19002() {
		CreateTalker(80);
	}
	
	public void Action19003() {
		CreateTalker(81);
	}
	
	public void Action19004() {
		CreateTalker(82);
	}
	
	public void Action19005() {
		CreateTalker(83);
	}

	public void Action19006() {
		CreateTalker(85);
	}
	
	public void Action19007() {
		CreateTalker(86);
	}
	
	public void Action19008() {
		CreateTalker(87);
	}

	public void Action19009() {
		CreateTalker(88);
	}
	
	public void Action19010() {
		CreateTalker(89);
	}

	public void Action19011() {
		HideTalker();
		
		BattleModel model = GetBattleModel();
		model.AddOnceObserver("CourseFinish", OnNextAction);
		model.DoBattle();
} 
	
	public void Action19012() {
		HideTalker();

		BattleModel model = GetBattleModel();
		model.AddOnceObserver("BattleFinish", OnNextAction);

		BattleController controller = GetBattleController();
		controller.ShowReward();
	}
	
	public void Action19013() {
		BattleModel model = GetBattleModel();
		model.IsGuide = false;
		Destroy(gameObject);
	}
	
	// 副本（赞）
	public void Action20000() {
		// If Dungeon is already the current module, the flow jumps to Action20003, which delays
		// 0.8 before the talkers start. Otherwise it navigates to Dungeon and calls ShowDungeon
		// first.
		if(ModuleManager.Current != null && ModuleManager.Current.name == "Dungeon") {
			JumpAction(20003);
		} else {
			ShowNavigation("AnchorBottom/Navigations/Dungeon");
		}
	}
	
	public void Action20001() {
		ShowDungeon(1, 0.6f);
	}
	
	// 弹出副本界面，等待完成
	public void Action20002() {
		mOverlay.Hide();
		mArrow.Hide();
		
		// Skips Action20003. That delay step is only reached directly from Action20000, when
		// Dungeon was already current.
		JumpAction(20004);
	}
	
	public void Action20003() {
		DelayCallNext(0.8f);
	}
	
	public void Action20004() {
		CreateTalker(80);
	}
	
	public void Action20005() {
		CreateTalker(81);
	}

	public void Action20006() {
		HideTalker();
	
		ShowDungeonNode(5);
	}
	
	public void Action20007() {
		ShowDungeonNodeFight(0);
	}

	public void Action20008() {
		mOverlay.Hide();
		mArrow.Hide();
		
		BattleModel model = GetBattleModel();
		model.IsGuide = true;
		model.AddOnceObserver("Initialized", OnNextAction);
	}
	
	public void Action20009() {
		BattleModel model = GetBattleModel();
		model.AddOnceObserver("MoveFinish", OnNextAction);
		
		BattleController controller = GetBattleController();
		controller.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
		controller.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
		controller.MoveToNext();
	}

	public void Action20010() {
		CreateTalker(82);
	}

	public void Action20011() {
		CreateTalker(83);
	}

	public void Action20012() {
		HideTalker();

		// Between the two talker runs, a battle card is created with the arguments 84 and false.
		CreateBattleCard(84, false);
	}

	public void Action20013() {
		CreateTalker(85);
	}
	
	public void Action20014() {
		CreateTalker(86);
	}
	
	public void Action20015() {
		CreateTalker(87);
	}

	public void Action20016() {
		CreateTalker(88);
	}
	
	public void Action20017() {
		CreateTalker(89);
	}

	public void Action20018() {
		HideTalker();
		
		BattleModel model = GetBattleModel();
		model.AddOnceObserver("CourseFinish", OnNextAction);
		model.DoBattle();
	}
	
	public void Action20019() {
		// There is no HideTalker call here, unlike Action13027; Action20018 has already hidden the
		// talker.
		BattleModel model = GetBattleModel();
		model.AddOnceObserver("BattleFinish", OnNextAction);

		BattleController controller = GetBattleController();
		controller.ShowReward();
	}
	
	public void Action20020() {
		GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/Reward/CopperBox");
		
		Rect rect = CalculateBounds(go.transform);
		// The CopperBox frame is fixed at 80 by 70, starting from the box's own corner.
		rect.width = 80;
		rect.height = 70;
		mOverlay.Show(rect);
		
		HELPER.Set(0, -1, 0);
		mArrow.Show(rect, HELPER, 70);
		
		mCollider.enabled = false;
		
		UIButton btn = go.GetComponent<UIButton>();
		EventDelegate.Add(btn.onClick, NextAction, true);
	}
	
	public void Action20021() {
		GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonBoxReward(Clone)/GetReward");
		
		Rect rect = CalculateBounds(go.transform);
		mOverlay.Show(rect);
		
		HELPER.Set(1, 0, 0);
		mArrow.Show(rect, HELPER, 130);
		
		mCollider.enabled = false;
		
		UIButton btn = go.GetComponent<UIButton>();
		EventDelegate.Add(btn.onClick, NextAction, true);
	}
	
	public void Action20022() {
		mOverlay.Hide();
		mArrow.Hide();

		mCollider.enabled = true;

		DungeonModel model = ModelManager.GetModel<DungeonModel>();
		// DungeonModel's GetDungeonStarReward event is what advances this step. The GetReward
		// click in Action20021 was a one-shot hook to NextAction.
		model.AddOnceObserver("GetDungeonStarReward", OnNextAction);
	}

	public void Action20023() {
		DelayCallNext(0.5f);
	}
	
	public void Action20024() {
		// Frames the Confirm button of the reward popup under the first UIRoot. This step ends
		// with that one-shot click hook.
		GameObject go = UnityHelper.GetObject(UIRoot.list[0], "RewardPopup(Clone)");
		UIButton btn = UnityHelper.GetButton(go, "Popup/Confirm");
		
		Rect rect = CalculateBounds(btn.transform);
		mOverlay.Show(rect);
		
		HELPER.Set(1, 0, 0);
		mArrow.Show(rect, HELPER, 100);
		
		mCollider.enabled = false;
		
		EventDelegate.Add(btn.onClick, NextAction, true);
	}


}
