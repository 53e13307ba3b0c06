/*
 * Runs a scripted tutorial as numbered steps, each a public ActionNNNNNN method, grouped in
 * regions by the feature being introduced. Most steps find a UI object by its hierarchy path,
 * highlight it with ShowGuideObject and the shared HELPER value, and attach ClickRender,
 * OnNextAction or NextAction so that a click or a popup close moves the flow on. When a target is
 * missing, the step calls BackAction; JumpAction moves to a step by number, sometimes out of
 * numeric order. Several steps register once-observers on a model, and a later step or the failure
 * handler removes whichever one did not fire. Steps that call Destroy or DestroyObject on
 * gameObject end the guide.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 新手引导
/// </summary>
public partial class GuideController : Controller
{
	#region Boss挑战
	/// <summary>
	/// 点击英雄详细信息中的好感度
	/// </summary>
	public void Action120013()
	{
		// A lineup of three or more heroes skips the affection steps and jumps to 120020. With two
		// or fewer heroes the affection body is highlighted: for example, Count 3 jumps and Count
		// 2 continues.
		GlobalModel global = ModelManager.GetModel<GlobalModel>();
		List<HeroValue> heroes = global.GetLineupHeroes();
		if (heroes.Count > 2)
		{
			JumpAction(120020);
			return;
		}
		// The "(Clone)" segment is the runtime name of an instantiated popup, so this lookup fails
		// while that popup is not open, and BackAction is taken.
		GameObject obj = GetModuleObject("Formation/FormationOthersViewPopup(Clone)/HeroStrengthen/Center/Body");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		// The handler is added with +=, so a click on the highlighted body is forwarded to
		// ClickRender.
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 点击好感度升级界面
	/// </summary>
	public void Action120014()
	{
		DelayCallNext(0.3f);
	}
	/// <summary>
	/// 选择一个英雄上阵
	/// </summary>
	public void Action120015()
	{
		GameObject obj = GetModuleObject("Formation/Backup/ScrollPanel/ListContent");
		UIListContent list = obj.GetComponent<UIListContent>();
		// The backup list decides the path. With at least one entry, the renderer's Lineup button
		// is highlighted and its click calls OnNextAction. With no entries the guide object is
		// destroyed and the tutorial stops here.
		if (list != null && list.DataProvider.Count > 0)
		{
			GameObject item = GetModuleObject("Formation/Backup/ScrollPanel/ListContent/FormationBackupHeroItemRenderer(Clone)/Lineup");
			// Even with a non-empty list, a renderer button that cannot be found falls back to
			// BackAction.
			if (item == null)
			{
				BackAction();
				return;
			}
			ShowGuideObject(item, HELPER, 0, 0);
			UIEventListener.Get(item).onClick += OnNextAction;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	/// <summary>
	/// 点击上阵, 监听上阵成功
	/// </summary>
	public void Action120016()
	{
		// While the lineup request is pending, the overlay and arrow are hidden and mCollider is
		// enabled, so the flow waits on the model rather than on a click.
		mOverlay.Hide();
		mArrow.Hide();
		mCollider.enabled = true;
		// Only one of the two once-observers should drive the flow. Success calls OnNextAction.
		// The failure handler first removes the pending success observer and then destroys the
		// guide, so no stale success callback stays registered.
		ModelManager.GetModel<FormationModel>().AddOnceObserver("LineupHeroSucceed", OnNextAction);
		ModelManager.GetModel<FormationModel>().AddOnceObserver("LineupHeroFailed", delegate {
			ModelManager.GetModel<FormationModel>().RemoveOnceObserver("LineupHeroSucceed");
			Destroy(gameObject);
		});
	}
	/// <summary>
	/// 回到养成界面.  跳过上阵不成功的情况
	/// </summary>
	public void Action120017()
	{
		// Reaching this step means success fired, so the failure observer left over from 120016 is
		// removed.
		ModelManager.GetModel<FormationModel>().RemoveOnceObserver("LineupHeroFailed");
		// If Formation is already the current module, the navigation hint is not needed and the
		// flow jumps to 120020; otherwise the Formation navigation button is shown.
		if (ModuleManager.Current != null && ModuleManager.Current.name == "Formation")
		{
			JumpAction(120020);
		}
		else
		{
			ShowNavigation("AnchorBottom/Navigations/Formation");
		}
	}
	/// <summary>
	/// 点击好感度升级界面
	/// </summary>
	public void Action120018()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 点击上阵中的英雄头像
	/// </summary>
	public void Action120019()
	{
		GameObject obj = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
		// Only the presence of the lineup head list is checked here; ShowFormationHead does the
		// highlighting.
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowFormationHead(1);
	}
	/// <summary>
	/// 点击左下角的"我还是自己来"
	/// </summary>
	public void Action120020()
	{
		// This step only opens a talker; HideTalker in 120021 closes it.
		mArrow.Hide();
		CreateTalker(315);
	}
	/// <summary>
	/// 点击数据中的"更多"
	/// </summary>
	public void Action120021()
	{
		HideTalker();
		GameObject obj = GetModuleObject("Formation/FormationOthersViewPopup(Clone)/HeroStrengthen/Bottom/More");
		ShowGuideObject(obj, HELPER, 0, 0);
		// StrengthenSucceed calls OnNextAction. StrengthenFailed removes that exact handler and
		// jumps to 120032, which skips the remaining strengthen and relive steps.
		ModelManager.GetModel<HeroModel>().AddOnceObserver("StrengthenSucceed", OnNextAction);
		ModelManager.GetModel<HeroModel>().AddOnceObserver("StrengthenFailed", delegate {
			ModelManager.GetModel<HeroModel>().RemoveOnceObserver("StrengthenSucceed", OnNextAction);
			JumpAction(120032);
		});
	}
	/// <summary>
	/// 专属突破完成
	/// </summary>
	public void Action120022()
	{
		// Success has been reported, so the failure observer from 120021 is cleared before moving
		// on.
		ModelManager.GetModel<HeroModel>().RemoveOnceObserver("StrengthenFailed");
		NextAction();
	}
	/// <summary>
	/// 选择一个珍稀的英雄上阵
	/// </summary>
	public void Action120023()
	{
		mArrow.Hide();
		// Paired with 120024, which closes this talker with HideTalker.
		CreateTalker(316);
	}
	/// <summary>
	/// 选择一个珍稀的英雄上阵
	/// </summary>
	public void Action120024()
	{
		HideTalker();
		GameObject obj = GetModuleObject("Formation/Lineup/HeroPanel/TabPanel/Grid/Toggle2");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 点击好感度升级界面
	/// </summary>
	public void Action120025()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 选择一个英雄上阵
	/// </summary>
	public void Action120026()
	{
		// The Relive button lives inside the same FormationOthersViewPopup instance as the
		// affection view, so it is found only while that popup is open.
		GameObject obj = GetModuleObject("Formation/FormationOthersViewPopup(Clone)/HeroRelive/Bottom/Relive");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 监听复活成功
	/// </summary>
	public void Action120027()
	{
		// As in 120016, the guide waits here for a model event, with the collider enabled and the
		// visual hints hidden, instead of waiting for a click.
		mCollider.enabled = true;
		mOverlay.Hide();
		mArrow.Hide();
		ModelManager.GetModel<HeroModel>().AddOnceObserver("ReliveSucceed", OnNextAction);
	}
	/// <summary>
	/// 点击好感度升级界面
	/// </summary>
	public void Action120028()
	{
		// The relive observer is removed and the flow continues at 120100. Step 120102 later jumps
		// back to 120029, so the 1201xx steps run between 120028 and 120029.
		ModelManager.GetModel<HeroModel>().RemoveOnceObserver("ReliveSucceed");
		JumpAction(120100);
	}
	/// <summary>
	/// 挂机
	/// </summary>
	public void Action120100()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 点击复活成功界面
	/// </summary>
	public void Action120101()
	{
		// The success popup is searched under the first entry of UIRoot.list, not through
		// GetModuleObject or GetRootObject.
		GameObject obj = UnityHelper.GetObject(UIRoot.list[0], "HeroReliveSuccPopup(Clone)");
		if (obj == null)
		{
			BackAction();
			return;
		}
		// mCollider is turned off here, whereas 120016 and 120027 turn it on while waiting for
		// model events. No ShowGuideObject call is made; the whole popup object receives
		// ClickRender.
		mCollider.enabled = false;
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 点击左下角的"我还是自己来"
	/// </summary>
	public void Action120102()
	{
		// Returns to the main numbering after the 1201xx detour.
		JumpAction(120029);
	}
	/// <summary>
	/// 左下角对白"先去打点怪练手吧"
	/// </summary>
	public void Action120029()
	{
		mArrow.Hide();
		CreateTalker(317);
	}
	/// <summary>
	/// 新手引导 指向挂机界面的练级按钮
	/// </summary>
	public void Action120030()
	{
		// Closes the talker opened in 120029 before pointing at the hang-up navigation button.
		HideTalker();
		ShowNavigation("AnchorBottom/Navigations/HangUp");
	}
	/// <summary>
	/// 挂机
	/// </summary>
	public void Action120031()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 进入悟空的试炼
	/// </summary>
	public void Action120032()
	{
		// The same StartBoss path is reused by 120040 and 150024.
		GameObject obj = GetRootObject("City/AnchorHangUp/Foreground/Bottom/StartBoss");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 开始
	/// </summary>
	public void Action120033()
	{
		GameObject btn = GetRootObject("City/AnchorHangUp/DungeonFightSelect(Clone)/Start");
		ShowGuideObject(btn, HELPER, 0, 0);
		BattleModel battle = GetBattleModel();
		// IsGuide stays true from here until 120203 resets it, which spans the whole scripted
		// battle.
		battle.IsGuide = true;
		// Three once-observers split up the battle. Initialized jumps to 120200, CourseFinish
		// calls OnNextAction, and BattleFinish jumps to 120203. They are removed again in 120200,
		// 120202 and 120203 respectively.
		battle.AddOnceObserver("Initialized", delegate {
			JumpAction(120200);
		});
		battle.AddOnceObserver("CourseFinish", OnNextAction);
		battle.AddOnceObserver("BattleFinish", delegate {
			JumpAction(120203);
		});
	}
	/// <summary>
	/// 恭喜您！迈出了成长的第一步
	/// </summary>
	public void Action120034()
	{
		mArrow.Hide();
		mOverlay.Hide();
		CreateTalker(257);
	}
	/// <summary>
	/// 战斗开始
	/// </summary>
	public void Action120200()
	{
		mArrow.Hide();
		mOverlay.Hide();
		BattleModel battle = GetBattleModel();
		// Clears the Initialized observer from 120033 and registers MoveFinish, which calls
		// OnNextAction when the move started below finishes.
		battle.RemoveOnceObserver("Initialized");
		battle.AddOnceObserver("MoveFinish", OnNextAction);
		BattleController controller = GetBattleController();
		// Card lists for the owner army and for the next enemy army are both created before
		// MoveToNext is called.
		controller.CreateListCard(battle.GetOwnerArmy(), BattleDirection.Owner);
		controller.CreateListCard(battle.GetNextEnemyArmy(), BattleDirection.Enemy);
		controller.MoveToNext();
	}
	/// <summary>
	/// 开打
	/// </summary>
	public void Action120201()
	{
		BattleModel battle = GetBattleModel();
		// DoBattle starts before the MoveFinish observer from 120200 is removed.
		battle.DoBattle();
		battle.RemoveOnceObserver("MoveFinish");
	}
	/// <summary>
	/// 显示奖励
	/// </summary>
	public void Action120202()
	{
		BattleModel battle = GetBattleModel();
		// Drops the CourseFinish observer from 120033, then triggers the reward display directly
		// on the battle controller.
		battle.RemoveOnceObserver("CourseFinish");
		BattleController controller = GetBattleController();
		controller.ShowReward();
	}
	/// <summary>
	/// 打赢加载完成
	/// </summary>
	public void Action120203()
	{
		BattleModel battle = GetBattleModel();
		// Ends the guide mode that 120033 set on the battle model and removes the last of its
		// battle observers before jumping to the talker step 120034.
		battle.IsGuide = false;
		battle.RemoveOnceObserver("BattleFinish");
		JumpAction(120034);
	}
	/// <summary>
	/// 自动收集星星
	/// </summary>
	public void Action120035()
	{
		// Closes the talker from 120034 and highlights the star collection button in the hang-up
		// foreground.
		HideTalker();
		GameObject obj = GetRootObject("City/AnchorHangUp/Foreground/Top/CollectStarButton");
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 停顿一下
	/// </summary>
	public void Action120036()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 关闭
	/// </summary>
	public void Action120037()
	{
		// The close button belongs to the DungeonCollectStar popup instance, so it is found only
		// while that popup is open.
		GameObject obj = GetRootObject("City/AnchorHangUp/DungeonCollectStar(Clone)/Background/Close");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 恭喜你！角色获得了自动收集星星的能力
	/// </summary>
	public void Action120038()
	{
		mArrow.Hide();
		mOverlay.Hide();
		CreateTalker(258);
	}
	/// <summary>
	/// 再挑战一把
	/// </summary>
	public void Action120039()
	{
		HideTalker();
		// Closes the talker opened in 120038, then pauses before the second boss attempt.
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 进入悟空的试炼
	/// </summary>
	public void Action120040()
	{
		// Same StartBoss target as 120032, but this pass neither sets IsGuide nor registers battle
		// observers. The following step, 120041, ends the guide.
		GameObject obj = GetRootObject("City/AnchorHangUp/Foreground/Bottom/StartBoss");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 结束, 以后模块位置会重新开放
	/// </summary>
	public void Action120041()
	{
		// This step ends the guide with DestroyObject, whereas the other regions use Destroy.
		DestroyObject(gameObject);
	}
	#endregion

	#region 英雄开方
	/// <summary>
	/// 打开你的英雄界面击侠客进入
	/// </summary>
	public void Action130000()
	{
		// The step waits on the popup: the popup receives the model's Open data, and NextAction
		// becomes its close callback, so closing it advances the guide. Most later regions open
		// the same way.
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	/// <summary>
	/// 点击养成按钮
	/// </summary>
	public void Action130001()
	{
		ShowNavigation("AnchorBottom/Navigations/Formation");
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action130002()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 把五色晶塔拖到上阵英雄位置
	/// </summary>
	public void Action130003()
	{
		GameObject obj = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
		if (obj == null)
		{
			BackAction();
			return;
		}
		// Same head-list check as 120019.
		ShowFormationHead(1);
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action130004()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 英雄选项卡
	/// </summary>
	public void Action130005()
	{
		// The Toggle3 path is also targeted by 150002.
		GameObject obj = GetModuleObject("Formation/Lineup/HeroPanel/TabPanel/Grid/Toggle3");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action130006()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 一键穿戴
	/// </summary>
	public void Action130007()
	{
		GameObject obj = GetModuleObject("Formation/Lineup/HeroPanel/HeroAttribute/Attribute/AutoEquip");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 点击侠客进入
	/// </summary>
	public void Action130008()
	{
		mArrow.Hide();
		// The talker opened here is closed by HideTalker in 130009.
		CreateTalker(319);
	}
	/// <summary>
	/// 点击侠客进入
	/// </summary>
	public void Action130009()
	{
		HideTalker();
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 点击一笑开方
	/// </summary>
	public void Action130010()
	{
		GameObject obj = GetModuleObject("Formation/Lineup/HeroPanel/HeroAttribute/Attribute/OneKeyIntensify");
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 点击侠客进入
	/// </summary>
	public void Action130011()
	{
		// Destroying the guide object ends the hero region.
		Destroy(gameObject);
	}
	#endregion

	#region 宝物
	/// <summary>
	/// 打开你的装备界面交给狄仁杰
	/// </summary>
	public void Action140000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	/// <summary>
	/// 点击养成按钮
	/// </summary>
	public void Action140001()
	{
		// The HangUp navigation is shown because the BecomeStrong button used in 140003 sits under
		// the hang-up foreground.
		ShowNavigation("AnchorBottom/Navigations/HangUp");
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action140002()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 变强按钮
	/// </summary>
	public void Action140003()
	{
		GameObject gameObj = GetRootObject("City/AnchorHangUp/Foreground/Top/BecomeStrong");
		if (gameObj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(gameObj, HELPER, 0, 0);
		UIEventListener.Get(gameObj).onClick += ClickRender;
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action140004()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action140005()
	{
		mArrow.Hide();
		mOverlay.Hide();
		// The talker opened here is closed by HideTalker in 140006.
		CreateTalker(323);
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action140006()
	{
		HideTalker();
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 装备选项卡
	/// </summary>
	public void Action140007()
	{
		GameObject gameObj = GetModuleObject("BecomeStrong/Canvas/Top/Tab");
		// The tab's toggles are collected in hierarchy order, and the target is the second one, at
		// index 1. An empty array falls back to BackAction.
		UIToggle[] toggles = gameObj.GetComponentsInChildren<UIToggle>();
		if (toggles.Length == 0)
		{
			BackAction();
			return;
		}
		// NGUI's oneShot argument is true, so NextAction is detached after the first onChange; the
		// tab advances the guide once, not on every later toggle.
		EventDelegate.Add(toggles[1].onChange, NextAction, true);
		// HELPER is set to (0, -1, 0), and the offset 70 is passed only here; every other call in
		// the region uses (0, 0).
		HELPER.Set(0, -1f, 0);
		ShowGuideObject(toggles[1].gameObject, HELPER, 70, 0);
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action140008()
	{
		mArrow.Hide();
		mOverlay.Hide();
		CreateTalker(324);
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action140009()
	{
		// Destroying the guide after the 140008 talker ends the treasure region.
		Destroy(gameObject);
	}
	#endregion

	#region 出城
	/// <summary>
	/// 打开你的英雄界面击侠客进入
	/// </summary>
	public void Action149999()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	/// <summary>
	/// 点击养成按钮
	/// </summary>
	public void Action150000()
	{
		ShowNavigation("AnchorBottom/Navigations/Formation");
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action150001()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 装备选项卡
	/// </summary>
	public void Action150002()
	{
		GameObject obj = GetModuleObject("Formation/Lineup/HeroPanel/TabPanel/Grid/Toggle3");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action150003()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 点击镶嵌图标
	/// </summary>
	public void Action150004()
	{
		// The Equip5 cell must exist; its Icon child then decides whether the guide goes on.
		GameObject cell = GetModuleObject("Formation/Lineup/HeroPanel/HeroEquip/Equip5");
		if (cell == null)
		{
			BackAction();
			return;
		}
		GameObject item = GetModuleObject("Formation/Lineup/HeroPanel/HeroEquip/Equip5/Icon");
		// If the Icon child is already active, the rest of the region is skipped by destroying the
		// guide. With the icon inactive, the empty cell is highlighted.
		if (item.activeSelf)
		{
			Destroy(gameObject);
			return;
		}
		ShowGuideObject(cell, HELPER, 0, 0);
		UIEventListener.Get(cell).onClick += ClickRender;
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action150005()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 选择一个宝物镶嵌
	/// </summary>
	public void Action150006()
	{
		GameObject obj = GetModuleObject("Formation/Backup/ScrollPanel/ListContent");
		UIListContent list = obj.GetComponent<UIListContent>();
		// Same empty-list rule as 120015, applied here to the treasure renderer's Setup button.
		if (list != null && list.DataProvider.Count > 0)
		{
			GameObject item = GetModuleObject("Formation/Backup/ScrollPanel/ListContent/FormationBackupTreasureItemRenderer(Clone)/Setup");
			if (item == null)
			{
				BackAction();
				return;
			}
			ShowGuideObject(item, HELPER, 0, 0);
			UIEventListener.Get(item).onClick += OnNextAction;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action150007()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action150008()
	{
		mArrow.Hide();
		mOverlay.Hide();
		// The talker opened here is closed by HideTalker in 150009.
		CreateTalker(326);
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action150009()
	{
		HideTalker();
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 用二师兄升级天书
	/// </summary>
	public void Action150010()
	{
		// Targets the same Equip5 cell as 150004, reached again after the talker, this time
		// without the icon check.
		GameObject cell = GetModuleObject("Formation/Lineup/HeroPanel/HeroEquip/Equip5");
		if (cell == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(cell, HELPER, 0, 0);
		UIEventListener.Get(cell).onClick += ClickRender;
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action150011()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 选择一键镶嵌后会弹出提示
	/// </summary>
	public void Action150012()
	{
		GameObject obj = GetRootObject("TreasureUnionPopup(Clone)/Border/Bottom");
		int idx = 0;
		// Counts children until the third one (idx 2), and that child's "Button" becomes the
		// target. For example, with children A, B, C and D under Bottom, C is used. With fewer
		// than three children the loop ends without highlighting anything or attaching a handler.
		foreach (Transform it in obj.transform)
		{
			if (idx == 2)
			{
				GameObject parent = it.gameObject;
				GameObject gameObj = UnityHelper.GetObject(parent, "Button");
				ShowGuideObject(gameObj, HELPER, -1, 0, 40);
				UIButton btn = gameObj.GetComponent<UIButton>();
				// NGUI one-shot delegate: NextAction runs on the first click only.
				EventDelegate.Add(btn.onClick, NextAction, true);
				break;
			}
			++idx;
		}
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action150013()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 选择二师兄升级
	/// </summary>
	public void Action150014()
	{
		GameObject obj = GetRootObject("EquipPromotePopup(Clone)/TreasureStrengthenView/Content/Material");
		int idx = 0;
		// The loop stops at the first child (idx 0), so only that material slot is highlighted. An
		// empty Material node leaves the step without a target.
		foreach (Transform it in obj.transform)
		{
			if (idx == 0)
			{
				GameObject gameObj = it.gameObject;
				ShowGuideObject(gameObj, HELPER, 0, 0);
				UIEventListener.Get(gameObj).onClick += ClickRender;
				break;
			}
			++idx;
		}
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action150015()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 进入材料选择界面
	/// </summary>
	public void Action150016()
	{
		GameObject obj = GetRootObject("StrengthenMaterialPopup(Clone)/Content/ListContent");
		int idx = 0;
		// Same first-child pattern: the CheckBox inside the first list row's renderer is targeted.
		foreach (Transform it in obj.transform)
		{
			if (idx == 0)
			{
				GameObject parent = it.gameObject;
				GameObject gameObj = UnityHelper.GetObject(parent, "BagTreasureSellRenderer(Clone)/CheckBox");
				ShowGuideObject(gameObj, HELPER, -1, 0);
				UIEventListener.Get(gameObj).onClick += ClickRender;
				break;
			}
			++idx;
		}
	}
	/// <summary>
	/// 选择放心镯，让他变身
	/// </summary>
	public void Action150017()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 点击'确认'
	/// </summary>
	public void Action150018()
	{
		GameObject gameObj = GetRootObject("StrengthenMaterialPopup(Clone)/Bottom/Confirm");
		ShowGuideObject(gameObj, HELPER, 0, 0);
		UIEventListener.Get(gameObj).onClick += ClickRender;
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action150019()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 点击'变身'
	/// </summary>
	public void Action150020()
	{
		GameObject gameObj = GetRootObject("EquipPromotePopup(Clone)/TreasureStrengthenView/Border/Bottom/Strengthen");
		ShowGuideObject(gameObj, HELPER, -1, 0, 20);
		UIEventListener.Get(gameObj).onClick += ClickRender;
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action150021()
	{
		mArrow.Hide();
		mOverlay.Hide();
		// The talker opened here is closed in 150022, which also shows the HangUp navigation.
		CreateTalker(327);
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action150022()
	{
		HideTalker();
		ShowNavigation("AnchorBottom/Navigations/HangUp");
	}
	/// <summary>
	/// 等0.1秒
	/// </summary>
	public void Action150023()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 进入悟空试炼
	/// </summary>
	public void Action150024()
	{
		// Third use of the StartBoss target; 150025 ends the guide right after it.
		GameObject obj = GetRootObject("City/AnchorHangUp/Foreground/Bottom/StartBoss");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 开始战斗
	/// </summary>
	public void Action150025()
	{
		Destroy(gameObject);
	}
	#endregion

	#region 扫荡
	/// <summary>
	/// 清理界面
	/// </summary>
	public void Action160000()
	{
		// CleanTranform runs before the pause. This region opens without the popup used at the
		// start of most other regions.
		CleanTranform();
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action160001()
	{
		CreateTalker(328);
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action160002()
	{
		HideTalker();
		ShowNavigation("AnchorBottom/Navigations/HangUp");
	}
	/// <summary>
	/// 等0.1秒
	/// </summary>
	public void Action160003()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 点击扫荡按钮
	/// </summary>
	public void Action160004()
	{
		// The sweep button sits in the same hang-up foreground bottom bar as StartBoss.
		GameObject obj = GetRootObject("City/AnchorHangUp/Foreground/Bottom/FastHangUp");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action160005()
	{
		mArrow.Hide();
		mOverlay.Hide();
		CreateTalker(329);
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action160006()
	{
		// Closes talker 329 and targets the Confirm button of the fast hang-up popup.
		HideTalker();
		GameObject obj = GetRootObject("HandUpFastHangUpPopup(Clone)/Bottom/Confirm");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	/// <summary>
	/// 结束
	/// </summary>
	public void Action160007()
	{
		mArrow.Hide();
		mOverlay.Hide();
		// The hints are hidden before the guide object is destroyed, ending the sweep region.
		Destroy(gameObject);
	}
	#endregion

	#region 商店
	/// <summary>
	/// 面板提示
	/// </summary>
	public void Action170000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	/// <summary>
	/// 点击养成按钮
	/// </summary>
	public void Action170001()
	{
		ShowNavigation("AnchorBottom/Navigations/HangUp");
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action170002()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 点击商店按钮
	/// </summary>
	public void Action170003()
	{
		// The shop button sits in the hang-up foreground top bar, next to the BecomeStrong button
		// used in 140003.
		GameObject gameObj = GetRootObject("City/AnchorHangUp/Foreground/Top/ShopSale");
		if (gameObj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(gameObj, HELPER, 0, 0);
		UIEventListener.Get(gameObj).onClick += ClickRender;
	}
	/// <summary>
	/// 对侠客进入讲话
	/// </summary>
	public void Action170004()
	{
		mArrow.Hide();
		mOverlay.Hide();
		Destroy(gameObject);
	}
	#endregion

	#region 龙宫寻宝
	/// <summary>
	/// 弹出界面
	/// </summary>
	public void Action180000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	/// <summary>
	/// 点击活动按钮
	/// </summary>
	public void Action180001()
	{
		// Jumping to 180003 bypasses the 0.1 s pause in 180002.
		JumpAction(180003);
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action180002()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 点击活动按钮
	/// </summary>
	public void Action180003()
	{
		ShowNavigation("AnchorBottom/Navigations/Activity");
	}
	/// <summary>
	/// 停顿0.6秒按钮
	/// </summary>
	public void Action180004()
	{
		// This 0.6 s pause is longer than the usual 0.1 s and comes before the activity list is
		// measured and scrolled.
		DelayCallNext(0.6f);
	}
	/// <summary>
	/// 找到龙宫寻宝的位置2
	/// </summary>
	public void Action180005()
	{
		// NEED = 242 + 6 * 132 = 1034 units.
		const int NUM = 6;
		const int NEED = 242 + NUM * 132;
		// RealHeight is truncated to int before the comparison. For example, 900 gives an offsetY
		// of 134, 1033.9 becomes 1033 and gives 1, and 1034 or more leaves the scroll view
		// untouched.
		int off = (int)Config.RealHeight;
		if (off < NEED)
		{
			float offsetY = NEED - off;
			GameObject obj = GetModuleObject("Activity/ScrollView");
			UIScrollView view = obj.GetComponent<UIScrollView>();
			UIListContent list = obj.GetComponentInChildren<UIListContent>();
			// ClearAnimate runs on the list before the relative move.
			list.ClearAnimate();
			view.MoveRelative(new Vector3(0, offsetY, 0));
		}
		// ShowActivityRender runs whether or not the list was scrolled.
		ShowActivityRender("DragonQuest");
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action180006()
	{
		mArrow.Hide();
		mOverlay.Hide();
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 进入龙宫寻宝
	/// </summary>
	public void Action180007()
	{
		// The DragonQuest boss body is found under AnchorModule, so it exists only once that
		// module is open.
		GameObject gameObj = GetRootObject("City/AnchorModule/DragonQuest/Boss/Body");
		if (gameObj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(gameObj, HELPER, 0, 0);
		UIEventListener.Get(gameObj).onClick += ClickRender;
	}
	/// <summary>
	/// 结束
	/// </summary>
	public void Action180008()
	{
		mArrow.Hide();
		mOverlay.Hide();
		Destroy(gameObject);
	}
	#endregion

	#region 一炷任香
	/// <summary>
	/// 弹框
	/// </summary>
	public void Action190000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	/// <summary>
	/// 跳过找不到一炷任香的情况
	/// </summary>
	public void Action190001()
	{
		// Jumps to 190003, bypassing the 0.1 s pause in 190002.
		JumpAction(190003);
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action190002()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 活动选项卡
	/// </summary>
	public void Action190003()
	{
		ShowNavigation("AnchorBottom/Navigations/Activity");
	}
	/// <summary>
	/// 停顿
	/// </summary>
	public void Action190004()
	{
		DelayCallNext(0.5f);
	}
	/// <summary>
	/// 找到一炷任香的位置
	/// </summary>
	public void Action190005()
	{
		// Same scroll rule as 180005, with NUM 9: NEED = 242 + 9 * 132 = 1430, so a RealHeight of
		// 1280 scrolls by 150.
		const int NUM = 9;
		const int NEED = 242 + NUM * 132;
		int off = (int)Config.RealHeight;
		if (off < NEED)
		{
			float offsetY = NEED - off;
			GameObject obj = GetModuleObject("Activity/ScrollView");
			UIScrollView view = obj.GetComponent<UIScrollView>();
			UIListContent list = obj.GetComponentInChildren<UIListContent>();
			list.ClearAnimate();
			view.MoveRelative(new Vector3(0, offsetY, 0));
		}
		ShowActivityRender("HeroChallance");
	}
	/// <summary>
	/// 结束
	/// </summary>
	public void Action190006()
	{
		mOverlay.Hide();
		mArrow.Hide();
		Destroy(gameObject);
	}
	#endregion

	#region 开启普通招募
	/// <summary>
	/// 弹框
	/// </summary>
	public void Action200000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	/// <summary>
	/// 玩家选项卡
	/// </summary>
	public void Action200001()
	{
		ShowNavigation("AnchorBottom/Navigations/Main");
	}
	/// <summary>
	/// 跳到提示
	/// </summary>
	public void Action200002()
	{
		// Continues at step 59006, a number outside the 1xxxxx and 2xxxxx ranges used by these
		// regions.
		JumpAction(59006);
	}
	#endregion

	#region 开启精英模式
	/// <summary>
	/// 弹框
	/// </summary>
	public void Action210000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	/// <summary>
	/// 点击挂机按钮
	/// </summary>
	public void Action210001()
	{
		ShowNavigation("AnchorBottom/Navigations/HangUp");
	}
	/// <summary>
	/// 停顿
	/// </summary>
	public void Action210002()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 找到挂机界面的精英模式
	/// </summary>
	public void Action210003()
	{
		// The Dungeon button sits in the same hang-up foreground bottom bar as StartBoss and
		// FastHangUp.
		GameObject obj = GetRootObject("City/AnchorHangUp/Foreground/Bottom/Dungeon");
		if (obj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(obj, HELPER, 0, 0);
		UIEventListener.Get(obj).onClick += ClickRender;
	}
	#endregion

	#region 解锁天书
	/// <summary>
	/// 打开你的英雄界面击侠客进入
	/// </summary>
	public void Action230000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	/// <summary>
	/// 点击养成按钮
	/// </summary>
	public void Action230001()
	{
		ShowNavigation("AnchorBottom/Navigations/Formation");
	}
	/// <summary>
	/// 停顿0.5秒
	/// </summary>
	public void Action230002()
	{
		DelayCallNext(0.5f);
	}
	/// <summary>
	/// 找到解锁天书的位置
	/// </summary>
	public void Action230003()
	{
		string fmt = "Formation/Lineup/HeroPanel/TabPanel";
		GameObject obj = GetModuleObject(fmt);
		UIScrollView view = obj.GetComponent<UIScrollView>();
		// The tab panel is scrolled 190 units left from its current position before Toggle5 is
		// looked up and highlighted. Because the move is relative, running this step again shifts
		// the panel further.
		view.MoveRelative(new Vector3(-190, 0, 0));
		GameObject gameObj = GetModuleObject("Formation/Lineup/HeroPanel/TabPanel/Grid/Toggle5");
		ShowGuideObject(gameObj, HELPER, 0, 0);
		UIEventListener.Get(gameObj).onClick += ClickRender;
	}
	/// <summary>
	/// 停顿0.5秒
	/// </summary>
	public void Action230004()
	{
		// Only the hints are hidden; the guide then waits 0.5 s for the stone view to appear.
		mArrow.Hide();
		mOverlay.Hide();
		DelayCallNext(0.5f);
	}
	/// <summary>
	/// 点击材料兑换
	/// </summary>
	public void Action230005()
	{
		// BtnShop lies inside the stone module of the FormationOthersViewPopup instance.
		GameObject gameObj = GetModuleObject("Formation/FormationOthersViewPopup(Clone)/HeroStone/StoneModule(Clone)/Insert/Bottom/BtnShop");
		if (gameObj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(gameObj, HELPER, 0, 0);
		UIEventListener.Get(gameObj).onClick += ClickRender;
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action230006()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 选择50个重油大侠返璞归真丹去兑换
	/// </summary>
	public void Action230007()
	{
		// The target is the Exchange button of the shop row that matches this path.
		GameObject gameObj = GetModuleObject("Formation/FormationOthersViewPopup(Clone)/HeroStone/StoneModule(Clone)/ExploreShop(Clone)/ScrollView/Layout/ExploreShopRender(Clone)/Exchange");
		if (gameObj == null)
		{
			BackAction();
			return;
		}
		ShowGuideObject(gameObj, HELPER, 0, 0);
		UIEventListener.Get(gameObj).onClick += ClickRender;
	}
	/// <summary>
	/// 停顿0.1秒
	/// </summary>
	public void Action230008()
	{
		DelayCallNext(0.1f);
	}
	/// <summary>
	/// 点击确认
	/// </summary>
	public void Action230009()
	{
		GameObject gameObj = GetModuleObject("Formation/FormationOthersViewPopup(Clone)/HeroStone/StoneModule(Clone)/ExploreExchange(Clone)/Confirm");
		ShowGuideObject(gameObj, HELPER, 0, 0);
		// The lambda captures this model instance, so the same instance removes ExchangeSucceed.
		// ExchangeSucceed advances through OnNextAction; EXCHANGE_FAILED removes it, hides the
		// arrow and overlay, and destroys the guide.
		ExploreModel model = ModelManager.GetModel<ExploreModel>();
		model.AddOnceObserver("ExchangeSucceed", OnNextAction);
		model.AddOnceObserver("EXCHANGE_FAILED", delegate {
			model.RemoveOnceObserver("ExchangeSucceed");
			mArrow.Hide();
			mOverlay.Hide();
			Destroy(gameObject);
		});
	}
	/// <summary>
	/// 停顿0.5秒
	/// </summary>
	public void Action230010()
	{
		// Only the arrow is hidden; the overlay stays during the 0.5 s pause.
		mArrow.Hide();
		DelayCallNext(0.5f);
	}
	/// <summary>
	/// 找到解锁天书的位置
	/// </summary>
	public void Action230011()
	{
		GameObject gameObj = GetRootObject("ExploreStonePopup(Clone)/Popup/Confirm");
		if (gameObj == null)
		{
			BackAction();
			return;
		}
		// Once the stone popup's Confirm button has been found, the EXCHANGE_FAILED observer from
		// 230009 is cleared.
		ExploreModel model = ModelManager.GetModel<ExploreModel>();
		model.RemoveOnceObserver("EXCHANGE_FAILED");
		ShowGuideObject(gameObj, HELPER, 0, 0);
		UIEventListener.Get(gameObj).onClick += ClickRender;
	}
	#endregion	
}
