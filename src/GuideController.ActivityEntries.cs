using UnityEngine;

public partial class GuideController : Controller
{
		/// <summary>
		/// 引导 刷装备.点ui第一个装备
		/// </summary>
		public void Action50005() {
				// Relies on the first grid entry, Body0, existing; without it GetComponent runs on
				// a missing object.
				GameObject weaponItem = GetModuleObject("SnatchTreasure/Treasure/TreasureBody/Grid/Body0");
				UIItemRenderer renderer = weaponItem.GetComponent<UIItemRenderer>();
				// The renderer's validate callback advances the step. 50006 clears it again so a
				// later validate does not advance twice.
				renderer.onValidate = NextAction;
		}
		
		/// <summary>
		/// 引导 刷装备，
		/// 这是判断是否够合成，如果够合成就跳过下面2个步骤，直接跳到合成
		/// 如果不够合成，就指引 刷碎片2
		/// </summary>
		public void Action50006() {
				// If every fragment of the first entry is already owned, the fragment-farming
				// steps are skipped and the guide jumps to compose (50013).
				SnatchTreasureModel	model = ModelManager.GetModel<SnatchTreasureModel>();
				// Any null along this chain, or an empty fragment list, falls through to the
				// farming guide below.
				if(model != null && model.snatchTreasureValue != null && model.snatchTreasureValue.fragment != null && model.snatchTreasureValue.fragment.Count > 0 &&
						model.snatchTreasureValue.fragment[0].frag != null){
						int num = 0;
						// Counts the pieces with a quantity above zero. For example, 3 of 4 owned
						// gives num 3, which is not equal to 4, so farming continues.
						for(int i = 0; i < model.snatchTreasureValue.fragment[0].frag.Count; i++){
								if(model.snatchTreasureValue.fragment[0].frag[i].num > 0){
										num++;
								}
						}
						// An empty frag list gives 0 == 0, which also jumps to compose.
						if(num == model.snatchTreasureValue.fragment[0].frag.Count){
				        GetModuleObject("SnatchTreasure/Treasure/TreasureBody/Grid/Body0").GetComponent<UIItemRenderer>().onValidate = null;
				        JumpAction(50013);
				        return;
						}
				}
				
				GameObject weaponItem = GetModuleObject("SnatchTreasure/Treasure/TreasureBody/Grid/Body0");
				UIItemRenderer renderer = weaponItem.GetComponent<UIItemRenderer>();
				// Detach the callback set in 50005 so validating Body0 again does not call
				// NextAction a second time.
				renderer.onValidate = null;
				GameObject target = UnityHelper.GetObject(weaponItem, "frag2");
				HELPER.Set(0, -1, 0);
				ShowGuideObject(target, HELPER, 80f);
				// Dragging is turned off on the highlighted fragment so the list cannot scroll it
				// away from the arrow. It is not turned back on here.
				UIDragScrollView dsv = target.GetComponent<UIDragScrollView>();
				dsv.enabled = false;
				
				// ClickRender advances the step on the tap. It is added with +=, so entering this
				// step twice adds a second handler.
				UIEventListener.Get(target).onClick += ClickRender;
		}
		
		/// <summary>
		/// 引导 刷碎片2. 点开始
		/// </summary>
		public void Action50007() {
				// Overlay and arrow are hidden while waiting for the server list, so nothing
				// blocks input in the meantime.
				mOverlay.Hide();
				mArrow.Hide();
				
				SnatchTreasureModel model = ModelManager.GetModel<SnatchTreasureModel>();
				// A one-shot observer. If the list arrives before this line runs, the guide waits
				// for the next "get_indiana_list_succeed".
				model.AddOnceObserver("get_indiana_list_succeed",OnNextAction);
		}
		
		/// <summary>
		/// 引导 刷碎片2。 等刷完了入口，出现扩散手势
		/// </summary>
		public void Action50008() {
				// Short delay so the enemy list built from the reply exists before 50009 looks up
				// its path.
				DelayCallNext(0.3f);
		}
		
		/// <summary>
		/// 引导 刷碎片2。 点刷
		/// </summary>
		public void Action50009() {
		      // Points at the first cloned enemy row. The path only matches while the clone keeps
		      // its "(Clone)" suffix.
		      string path = "SnatchTreasure/Enemy/ScrollView/ListContent/SnatchTreasureEnemyItemRenderer(Clone)/Snatch";
		      GameObject target = GetModuleObject(path);
		      HELPER.Set(0, -1, 0);
		      ShowGuideObject(target, HELPER, 75);
		      UIButton button = target.GetComponent<UIButton>();
		      // The true flag makes the handler one-shot, so it is removed after the first click.
		      EventDelegate.Add(button.onClick,NextAction, true);
		}
		
		/// <summary>
		/// 引导 刷碎片2。 等战斗结束,进入背包
		/// </summary>
		public void Action50010() {
				mOverlay.Hide();
				mArrow.Hide();
				
				BattleModel model = ModelManager.GetModel<BattleModel>();
				// Advances only when the battle model posts "ShowReward"; nothing else moves this
				// step on.
				model.AddOnceObserver("ShowReward", OnNextAction);
		}
		
		/// <summary>
		/// 引导 刷碎片2。点第2个碎片
		/// </summary>
		public void Action50011() {
				GameObject root = GetRootObject("Battle/BattleDragFinish(Clone)/Victory/Items");
				UIBattleDrawItemRender[] renders = root.GetComponentsInChildren<UIBattleDrawItemRender>();
				HELPER.Set(0, -1, 0);
				// Highlights the second reward item. The victory list must hold at least two
				// entries or renders[1] throws.
				ShowGuideObject(renders[1].gameObject, HELPER, 110f);
				
				UIEventListener.Get(renders[1].gameObject).onClick += ClickRender;
		}
		
		/// <summary>
		/// 引导 刷碎片2。 确认
		/// </summary>
		public void Action50012() {
				GameObject target = GetRootObject("Battle/BattleDragFinish(Clone)/Button/Confirm");
				HELPER.Set(0, -1, 0);
				ShowGuideObject(target, HELPER, 60);
				UIButton button = target.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, NextAction, true);
		}
		
		/// <summary>
		/// 引导 刷碎片2。 点合成
		/// </summary>
		public void Action50013() {
				GameObject target = GetModuleObject("SnatchTreasure/Treasure/Bottom/Compose");
				HELPER.Set(0, -1, 0);
				ShowGuideObject(target, HELPER, 75);
				UIButton button = target.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, NextAction, true);
		}
		
		/// <summary>
		/// 引导 刷碎片2。 等合成成功
		/// </summary>
		public void Action50014() {
				mOverlay.Hide();
				mArrow.Hide();
				
				SnatchTreasureModel model = ModelManager.GetModel<SnatchTreasureModel>();
				model.AddOnceObserver("fragment_synthesis_succeed",OnNextAction);
		}
		
		/// <summary>
		/// 引导 刷碎片2。 等动画结束
		/// </summary>
		public void Action50015() {
				// Waits out the compose animation before pointing at the popup button, which is
				// found by path in 50016.
				DelayCallNext(2.5f);
		}
		
		/// <summary>
		/// 引导 刷碎片2。点确定
		/// </summary>
		public void Action50016() {
		    string path = "TreasureUnionPopup(Clone)/Border/Bottom/PopupBtnItemRenderer(Clone)/Button";
				GameObject target = GetRootObject(path);
				HELPER.Set(0, -1, 0);
				// The extra trailing arguments shift the highlight for this button. They are used
				// only here and in 58007.
				ShowGuideObject(target, HELPER, 70f,0,35);
				UIButton button = target.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, NextAction, true);
		}

		/// <summary>
		/// 引导 穿装备50017. 等消息
		/// </summary>
		public void Action50017() {
				mOverlay.Hide();
				mArrow.Hide();
				CreateTalker(325);
		}
		
	 	/// <summary>
	 	/// 引导 穿装备50018. 等消息
	 	/// </summary>
	 	public void Action50018() {
	 			HideTalker();
	 			// Leaves this chain by jumping to step 150000.
	 			JumpAction(150000);
	 	}
		
		/// <summary>
		/// 引导 弹出 日河活动界面51000
		/// </summary>
		public void Action51000() {
				// The popup is shown with the model's Open data. Closing it is what moves to the
				// next step.
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
		}
		
		/// <summary>
		/// 引导 日河活动界面51001
		/// </summary>
		public void Action51001() {
				MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
				// Set before navigating so the activity screen opens on the Sign module instead of
				// its default.
				model.defaultModule = "Sign";
				ShowNavigation("AnchorTop/SubNavigations/MoreActivity");
		}
		
		/// <summary>
		/// 引导 51002
		/// </summary>
		public void Action51002() {
				SignModel model = ModelManager.GetModel<SignModel>();
				// Waits for the sign-in info reply so the gift list exists before 51003 reads its
				// first row.
				model.AddOnceObserver("SinginInfoResult",OnNextAction);
		}
		
		/// <summary>
		/// 引导 日河活动界面51003
		/// </summary>
		public void Action51003() {
				string path = "MoreActivity/Sign/LevelGiftModule(Clone)/Popup/ScrollView/ListContent/LevleGiftItemRenderer(Clone)";
				GameObject target = GetModuleObject(path);
				GameObject target2 = UnityHelper.GetObject(target, "BtnReward");
				// The drag component is read from the row, not from the button, so the whole row
				// stops scrolling while it is highlighted.
				UIDragScrollView dsv = target.GetComponent<UIDragScrollView>();
				HELPER.Set(0, -1, 0);
				ShowGuideObject(target2, HELPER, 75f);
				dsv.enabled = false;
				UIButton button = target2.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, NextAction, true);
		}
		
		/// <summary>
		/// 引导 领取了日河奖励 51004
		/// </summary>
		public void Action51004() {
				mOverlay.Hide();
				mArrow.Hide();
				
				SignModel model = ModelManager.GetModel<SignModel>();
				model.AddOnceObserver("SigninAwardResult",OnNextAction);
		}
		
		/// <summary>
		/// 引导 领取了日河奖励 51005
		/// </summary>
		public void Action51005() {
				// Gives the reward popup time to appear before 51006 looks up its Confirm button.
				DelayCallNext(0.5f);
		}
		
		/// <summary>
		/// 引导 点确认 回来 51006
		/// </summary>
		public void Action51006() {
				GameObject target = GetRootObject("RewardPopup(Clone)/Popup/Confirm");
				HELPER.Set(0, -1, 0);
				ShowGuideObject(target, HELPER, 75f);
				UIButton button = target.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, NextAction, true);
		}
		
		/// <summary>
		/// 引导 弹出提示说去战斗 51007
		/// </summary>
		public void Action51007() {
				mOverlay.Hide();
				mArrow.Hide();
				CreateTalker(151);
		}
		
		/// <summary>
		/// 引导 点确定继续战斗 51008
		/// </summary>
		public void Action51008() {
				HideTalker();
				// Destroying this object ends the guide; no further step runs.
				Destroy(gameObject);
		}
		
		/// <summary>
		/// 引导 弹出 竞技场活动界面52000
		/// </summary>
		public void Action52000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
		}
		
		/// <summary>
		/// 引导 点击底部导航 52001
		/// </summary>
		public void Action52001() {
				ShowNavigation("AnchorBottom/Navigations/Activity");
		}
		
		/// <summary>
		/// 引导 52002
		/// </summary>
		public void Action52002() {
				DelayCallNext(0.3f);
		}
		
		/// <summary>
		/// 引导 活动节点 52003
		/// </summary>
		public void Action52003() {
				// Highlights the activity entry named "Arena".
				ShowActivityRender("Arena");
		}

		/// <summary>
		/// 引导 arena页面覆盖 52004
		/// </summary>
		public void Action52004() {
				mArrow.Hide();
				mOverlay.Hide();
				CreateTalker(145);
		}
		
		/// <summary>
		/// 引导 52005
		/// </summary>
		public void Action52005() {
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击兑换榜Tab 52006
		/// </summary>
		public void Action52006() {
				HideTalker();
				
				GameObject grid = GetModuleObject("Arena/TabBackground/Grid");
				int index = 0;
				// Picks the third tab (index 2). If the grid has fewer than three children,
				// nothing is shown and the step never advances.
				foreach(Transform tran in grid.transform) {
						if(index == 2) {
								GameObject target = tran.gameObject;
								ShowGuideObject(target, HELPER, 0);
								UIEventListener.Get(target).onClick += ClickRender;
								break;
						}
						index++;
				}
		}
		
		/// <summary>
		/// 引导 52007
		/// </summary>
		public void Action52007() {
				DelayCallNext(0.3f);
		}
		
		/// <summary>
		/// 引导 覆盖 52008
		/// </summary>
		public void Action52008() {
				mArrow.Hide();
				mOverlay.Hide();
				DelayCallNext(0.3f);
		}
		
		/// <summary>
		/// 引导 点击免费兑换 52009
		/// </summary>
		public void Action52009() {
				GameObject target = GetModuleObject("Arena/ScrollView/ListContent");
				UIArenaExchangeItemRenderer[] renderers = target.GetComponentsInChildren<UIArenaExchangeItemRenderer>();
				// No exchange rows means there is nothing to point at, so the whole guide ends
				// instead of stalling.
				if(renderers != null && renderers.Length > 0){
						GameObject target2 = UnityHelper.GetObject(renderers[0].gameObject, "Use");
						HELPER.Set(0, -1, 0);
						ShowGuideObject(target2, HELPER, 60f);
						UIButton button = target2.GetComponent<UIButton>();
						EventDelegate.Add(button.onClick, NextAction, true);
				}
				else{
						Destroy(gameObject);	
				}
		}
		
		/// <summary>
		/// 引导 52010
		/// </summary>
		public void Action52010() {
				DelayCallNext(0.5f);
		}
		
		/// <summary>
		/// 引导 点确定 52011
		/// </summary>
		public void Action52011() {
				GameObject target = GetRootObject("RewardPopup(Clone)/Popup/Confirm");
				// When no reward popup opened, its confirm step is skipped by jumping straight to
				// 52012.
				if (target == null) {
						JumpAction(52012);
				} else {
						HELPER.Set(0, -1, 0);
						ShowGuideObject(target, HELPER, 75f);
						UIButton button = target.GetComponent<UIButton>();
						EventDelegate.Add(button.onClick, NextAction, true);
				}
				
				
		}
		
		/// <summary>
		/// 引导 52012
		/// </summary>
		public void Action52012() {
				mOverlay.Hide();
				mArrow.Hide();
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击砍价榜Tab 52013
		/// </summary>
		public void Action52013() {
				GameObject grid = GetModuleObject("Arena/TabBackground/Grid");
				int index = 0;
				foreach(Transform tran in grid.transform) {
						// Index 0 is the first tab, so this goes back to the leftmost tab after
						// the exchange step.
						if(index == 0) {
								GameObject target = tran.gameObject;
								ShowGuideObject(target, HELPER, 0);
								UIEventListener.Get(target).onClick += ClickRender;
								break;
						}
						index++;
				}
		}
		
		/// <summary>
		/// 引导 52014
		/// </summary>
		public void Action52014() {
				HideTalker();
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 弹出 只有砍价榜跟挑战榜是开启的  快点打掉别人 52015
		/// </summary>
		public void Action52015() {
				CreateTalker(320);
		}
		
		/// <summary>
		/// 引导 52016
		/// </summary>
		public void Action52016() {
				HideTalker();
				DelayCallNext(0.5f);
		}
		
		/// <summary>
		/// 引导 点挑战按钮 52017
		/// </summary>
		public void Action52017() {
				GameObject target = GetModuleObject("Arena/ScrollView/ListContent");
				int index = 0;
				foreach(Transform tran in target.transform) {
						// Uses the second row (index 1), which skips the first row of the list.
						// With fewer than two rows, nothing is shown.
						if(index == 1) {
								GameObject target2 = UnityHelper.GetObject(tran.gameObject, "dareBtn");
								// The arrow size is 0 here and the dare button is offset by -60
								// and -32.5.
								ShowGuideObject(target2, HELPER, 0, -60, -32.5f);
								UIEventListener.Get(target2).onClick += ClickRender;
								break;
						}
						index++;
				}
		}

		/// <summary>
		/// 引导 52018
		/// </summary>
		public void Action52018() {
				mArrow.Hide();
				mOverlay.Hide();
				Destroy(gameObject);
		}
		
		/// <summary>
		/// 引导 弹出 副本活动界面53000
		/// </summary>
		public void Action53000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
		}
		
		/// <summary>
		/// 引导 点击底部导航 53001
		/// </summary>
		public void Action53001() {
				ShowNavigation("AnchorBottom/Navigations/Dungeon");
		}
		
		/// <summary>
		/// 引导 53002
		/// </summary>
		public void Action53002() {
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击精英副本 53003
		/// </summary>
		public void Action53003() {
				GameObject target = GetModuleObject("Dungeon/TabElite");
				HELPER.Set(0, -1, 0);
				ShowGuideObject(target, HELPER, 65f);
				
				UIToggle toggle = target.GetComponent<UIToggle>();
				// Toggle onChange advances once and is then removed by the true flag.
				EventDelegate.Add(toggle.onChange, NextAction, true);
		}
		
		/// <summary>
		/// 引导 53004
		/// </summary>
		public void Action53004() {
				DungeonModel model = ModelManager.GetModel<DungeonModel>();
				// If elite dungeons are already loaded, advance at once. Otherwise wait for the
				// reply, since a one-shot observer would never fire for data that has already
				// arrived.
				if(model.mEliteDungeonList.Count > 0) {
						NextAction();
				} else {
						model.AddOnceObserver("EliteDungeonResult", OnNextAction);
				}
		}
	 
		/// <summary>
		/// 引导 53005
		/// </summary>
		public void Action53005() {
				DelayCallNext(0.3f);
		}
		
		/// <summary>
		/// 引导 执行动作: 显示精英副本 得到哪个显示哪个
		/// 53006: 只显示一个副本
		/// </summary>
		public void Action53006() {
				// Shows one dungeon entry after a 0.3 s delay, whichever one was received.
				ShowDungeon(1, 0.3f);
		}
		
		/// <summary>
		/// 引导 53007
		/// </summary>
		public void Action53007() {
				mOverlay.Hide();
				mArrow.Hide();
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击打开 53008
		/// </summary>
		public void Action53008() {
				GameObject target = GetModuleObject("Dungeon/DungeonEliteFight(Clone)/Fight");
				// The arrow direction differs from the usual (0, -1, 0) for this button.
				HELPER.Set(1, 0, 0);
				ShowGuideObject(target, HELPER, 130f);
				
				UIButton button = target.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, NextAction, true);
		}
		
		/// <summary>
		/// 引导 53009
		/// </summary>
		public void Action53009() {
				Destroy(gameObject);
		}
		
		/// <summary>
		/// 引导 弹出 龙炉活动界面54000
		/// </summary>
		public void Action54000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
		}
		
		/// <summary>
		/// 引导 点击底部导航 54001
		/// </summary>
		public void Action54001() {
				ShowNavigation("AnchorBottom/SubNavigations/Dragon");
		}
		
		/// <summary>
		/// 引导 54002
		/// </summary>
		public void Action54002() {
				DelayCallNext(0.3f);
		}
		
		/// <summary>
		/// 引导 手模弹出 圣水龙即将出世！赶快收集第三阶龙裔吧！54003
		/// </summary>
		public void Action54003() {
				CreateTalker(146);
		}
		
		/// <summary>
		/// 引导 点击兑换圣水龙鳞 54004
		/// </summary>
		public void Action54004() {
				HideTalker();
				GameObject target = GetModuleObject("Dragon/DragonSmelt/Border/BtnShop");
				HELPER.Set(1, 0, 0);
				ShowGuideObject(target, HELPER, 80f);
				
				UIButton button = target.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, NextAction, true);
		}
		
		/// <summary>
		/// 引导 铺玻璃 手指 弹出兑换龙鳞对话即可54005
		/// </summary>
		public void Action54005() {
				mArrow.Hide();
				mOverlay.Hide();
				CreateTalker(147);
		}
		
		/// <summary>
		/// 引导 点击关闭 54006
		/// </summary>
		public void Action54006() {
				HideTalker();
				Destroy(gameObject);
		}
		
		/// <summary>
		/// 引导 弹出 命运宝珠活动界面55000
		/// </summary>
		public void Action55000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
		}
		
		/// <summary>
		/// 引导 点击底部主界面导航 55001
		/// </summary>
		public void Action55001() {
				ShowNavigation("AnchorBottom/Navigations/Main");
		}
		
		/// <summary>
		/// 引导 55002
		/// </summary>
		public void Action55002() {
				DelayCallNext(0.5f);
		}
		
		/// <summary>
		/// 引导 点击底部主界面-阵型导航 55003
	 	/// </summary>
	 	public void Action55003() {
			ShowNavigation("AnchorBottom/Navigations/Formation");
	 	}
	 	
		/// <summary>
		/// 引导 55004
	 	/// </summary>
	 	public void Action55004() {
	 			DelayCallNext(0.1f);
	 	}
	 	
		/// <summary>
		/// 引导 切换到主将 55005
	 	/// </summary>
	 	public void Action55005() {
	 			GameObject grid = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
	 			// If the formation head list is not open yet, step back one action and retry from
	 			// the navigation.
	 			if(grid == null) {
	 					BackAction();
	 					return;
	 			}
	 			
	 			// Selects the formation head at index 1.
	 			ShowFormationHead(1);
	 	}
	 	
		/// <summary>
		/// 引导 55006
	 	/// </summary>
	 	public void Action55006() {
	 			DelayCallNext(0.1f);
	 	}
	 	
		/// <summary>
		/// 引导 点击装 命运宝珠 55007
	 	/// </summary>
	 	public void Action55007() {
				string scrollPath = "Formation/Lineup/HeroPanel/TabPanel";
				GameObject scrollView = GetModuleObject(scrollPath);
				// The scroll view is fetched but not moved here, unlike in 61007.
				UIScrollView tabScroll = scrollView.GetComponent<UIScrollView>();
				GameObject target = GetModuleObject("Formation/Lineup/HeroPanel/TabPanel/Grid/Toggle4");
				// If Toggle4 is missing, step back instead of highlighting nothing.
				if(target == null) {
						BackAction();
						return;
				}
				
				ShowGuideObject(target, HELPER, 0);
				
				UIEventListener.Get(target).onClick += ClickRender;
	 	}
	 	
		/// <summary>
		/// 引导 55008
	 	/// </summary>
	 	public void Action55008() {
	 			mArrow.Hide();
	 			CreateTalker(152);
	 	}
	 	
		/// <summary>
		/// 引导 55009 点击关闭 55009
	 	/// </summary>
	 	public void Action55009() {
	 			HideTalker();
	 			Destroy(gameObject);
	 	}
	 	
		/// <summary>
		///  引导 弹出 黑暗囚笼入口56000
	 	/// </summary>
	 	public void Action56000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
	 	}
		
		/// <summary>
		/// 引导 点击底部导航 56001
	 	/// </summary>
	 	public void Action56001() {
				ShowNavigation("AnchorBottom/Navigations/Main");
	 	}
	 	
		/// <summary>
		/// 引导 56002
		/// </summary>
		public void Action56002() {
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击底部二级导航主界面导航之命脉56003
	 	/// </summary>
	 	public void Action56003() {
				ShowNavigation("AnchorBottom/SubNavigations/Fate");
	 	}
	 	
		/// <summary>
		/// 引导 覆盖 56004
		/// </summary>
		public void Action56004() {
				mArrow.Hide();
				FateModel model = ModelManager.GetModel<FateModel>();
				// One-shot wait for the fate list. The arrow is hidden but the overlay stays on.
				model.AddOnceObserver("get_fate_list_succeed",OnNextAction);
		}
		
		/// <summary>
		/// 引导 56005
		/// </summary>
		public void Action56005() {
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击风之印 56006
	 	/// </summary>
	 	public void Action56006() {
	 			string path = "Fate/FatePanel/FateMain/FateBall";
	 			GameObject target = GetModuleObject(path);
	 			UIFateBallItemRenderer[] renderers = target.GetComponentsInChildren<UIFateBallItemRenderer>();
	 			HELPER.Set(0, -1, 0);
				// Index 3 is the fourth fate ball, so at least four renderers must exist.
				ShowGuideObject(renderers[3].gameObject, HELPER, 130f);		//从第4个往下
				UIEventListener.Get(renderers[3].gameObject).onClick += ClickRender;	
	 	}
	 	
		/// <summary>
		/// 引导 覆盖 56007
		/// </summary>
		public void Action56007() {
				mArrow.Hide();
				mOverlay.Hide();
				FateModel model = ModelManager.GetModel<FateModel>();
				// Moves on only after the server confirms the level-up.
				model.AddOnceObserver("up_fate_level_succeed",OnNextAction);
		}
		
		/// <summary>
		/// 引导 点击任意地方 56008
	 	/// </summary>
	 	public void Action56008() {
	 			GameObject target = GetModuleObject("Fate/Attribute/Background");
				HELPER.Set(0, -1, 0);
				ShowGuideObject(target, HELPER, 120f);
				// AddClick means a tap anywhere advances, not only a tap on the highlighted
				// background.
				AddClick(NextAction);
	 	}
	 	
		/// <summary>
		/// 引导 56009
		/// </summary>
		public void Action56009() {
				mArrow.Hide();
				mOverlay.Hide();
				CreateTalker(148);
		}
		
		/// <summary>
		/// 引导 点击关闭 
	 	/// </summary>
	 	public void Action56010() {
				HideTalker();
				Destroy(gameObject);
	 	}
	 	
		/// <summary>
		/// 引导 弹出 离线活动界面57000
		/// </summary>
		public void Action57000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
		}
		
		/// <summary>
		/// 引导 点击底部离线导航57001
	 	/// </summary>
	 	public void Action57001() {
				ShowNavigation("AnchorBottom/Navigations/HangUp");
	 	}
	 	
		/// <summary>
		/// 引导 57002
		/// </summary>
		public void Action57002() {
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击离线副本57003
	 	/// </summary>
	 	public void Action57003() {
	 			GameObject target = GetRootObject("City/AnchorHangUp/Foreground/Bottom/Dungeon");
	 			// If the hang-up dungeon button is absent, go back one step rather than fail.
	 			if(target == null) {
	 					BackAction();
	 					return;
	 			}
	 			ShowGuideObject(target, HELPER, 0f);
				UIEventListener.Get(target).onClick += ClickRender;
	 	}
	 	
		/// <summary>
		/// 引导 57004
	 	/// </summary>
	 	public void Action57004() {
	 		DungeonModel model = ModelManager.GetModel<DungeonModel>();
	 		// Same check as 53004, using the activity dungeon list and its own reply event.
	 		if(model.mActivityDungeonList.Count > 0) {
	 			NextAction();
	 		} else {
	 			model.AddOnceObserver("ActivityDungeonResult", OnNextAction);
	 		}
	 	}
	 	
		/// <summary>
		/// 引导 57005
	 	/// </summary>
	 	public void Action57005() {
	 		DelayCallNext(0.3f);
	 	}
	 	
		/// <summary>
		/// 引导 点击立即开打返回战斗的界面57006
	 	/// </summary>
	 	public void Action57006() {
	 		mArrow.Hide();
	 		mOverlay.Hide();
	 		CreateTalker(330);
	 	}

		/// <summary>
		/// 引导 57007 点击关闭
		/// </summary>
		public void Action57007() {
				HideTalker();
				Destroy(gameObject);
		}
		
		/// <summary>
		///  引导 弹出 破封魔塔活动界面58000
		/// </summary>
		public void Action58000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
		}
		
		/// <summary>
		/// 引导 点击底部主界面导航 58001
		/// </summary>
		public void Action58001() {
				ShowNavigation("AnchorBottom/Navigations/Main");
		}
		
		/// <summary>
		/// 引导 58002
		/// </summary>
		public void Action58002() {
				DelayCallNext(0.3f);
		}
		
		/// <summary>
		/// 引导 点击底部二级导航-活动 58003
		/// </summary>
		public void Action58003() {
				ShowNavigation("AnchorBottom/Navigations/Activity");
		}
		
		/// <summary>
		/// 引导 点击活动 58004
		/// </summary>
		public void Action58004() {
				ShowActivityRender("LockDemonTower");
		}
		
		/// <summary>
		/// 引导 覆盖 58005
		/// </summary>
		public void Action58005() {
				mArrow.Hide();
				mOverlay.Hide();
				LockDemonTowerModel model = ModelManager.GetModel<LockDemonTowerModel>();
				model.AddOnceObserver("GetTowerList",OnNextAction);
		}
		
		/// <summary>
		/// 引导 58006
		/// </summary>
		public void Action58006() {
				DelayCallNext(0.5f);
		}
		
	 	/// <summary>
	 	/// 引导 点击正在挑战的魔将 58007
	 	/// </summary>
	 	public void Action58007() {
	 			string path = "LockDemonTower/Background/TowerTiEffect/BossHalfBodyRender/Body";
	 			GameObject target = GetModuleObject(path);
				HELPER.Set(0, -1, 0);		
				// Uses the extended overload with extra offset and size arguments for the boss
				// body.
				ShowGuideObject(target, HELPER, 160f, 0, 100, -200, -200);
				UIButton button = target.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick,NextAction, true);
	 	}
		
		/// <summary>
		/// 引导 谎言协议，会自动点左下角返回
		/// 给玩家一个光圈导航指引。（这类点击不会自动返回的，玩家点击确定之后，可以自动返回！）58008
		/// </summary>
		public void Action58008() {
				mArrow.Hide();
				mOverlay.Hide();
				Destroy(gameObject);
		}
		
		/// <summary>
		/// 引导 弹出 撞蛋蛋活动界面59000
		/// </summary>
		public void Action59000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
		}

		/// <summary>
		/// 引导 点击直接跳转撞蛋蛋59001
		/// </summary>
		public void Action59001() {
				// Skips 59100 and 59101 and goes straight to the activity navigation. 59103 then
				// jumps back into 59002.
				JumpAction(59102);
		}

		/// <summary>
		/// 然后 点击底部主界面导航59100
		/// </summary>
		public void Action59100() {
				ShowNavigation("AnchorBottom/Navigations/Main");
	 	}
	 	
		/// <summary>
		/// 引导 59101
		/// </summary>
		public void Action59101() {
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击底部二级导航-活动59102
		/// </summary>
		public void Action59102() {
				ShowNavigation("AnchorBottom/Navigations/Activity");
		}
		
	 	/// <summary>
	 	/// 引导 跳到59002
	 	/// </summary>
	 	public void Action59103() {
				// Returns to the 59002 chain after the navigation detour.
				JumpAction(59002);
	 	}

		/// <summary>
		/// 引导 59002
		/// </summary>
		public void Action59002() {
				DelayCallNext(1f);
		}
		
		/// <summary>
		/// 引导 出现蛋蛋59003
		/// </summary>
		public void Action59003() {
				// Puts the target entry in view. Height is 242 plus 132 per row: 13 rows give 242
				// + 1716 = 1958.
				int num = 13;
				int height = 242 + num * 132;
				// On a screen with a real height of 1136, the list is moved by 1958 - 1136 = 822.
				// On screens at least 1958 tall, nothing moves.
				if(Config.RealHeight < height){
						float dis = height - Config.RealHeight; 
						GameObject go = GetModuleObject("Activity/ScrollView");
        		UIScrollView scroll = go.GetComponent<UIScrollView>();
        		UIListContent content = go.GetComponentInChildren<UIListContent>();
        		// The list's entry animation is cleared before the move so it cannot override the
        		// new scroll position.
        		content.ClearAnimate();
        		scroll.MoveRelative(new Vector3(0, dis, 0));
				}
				// Highlights the "MatchMagical" entry after any scroll.
				ShowActivityRender("MatchMagical");
		}
		
		/// <summary>
		/// 引导 哥跟盆友没断，左右晃动蛋蛋（注意不要让撞击动画覆盖蛋蛋，自己调一下）59004
		/// </summary>
		public void Action59004() {
				mArrow.Hide();
				mOverlay.Hide();
				CreateTalker(153);
		}

		/// <summary>
		/// 引导 关闭弹框 59005
		/// </summary>
		public void Action59005() {
				HideTalker();
				Destroy(gameObject);
	 	}
	 	
		/// <summary>
		/// 引导 点击维他命导航项59006
		/// </summary>
		public void Action59006() {
				ShowNavigation("AnchorBottom/SubNavigations/Bag");
		}
		
		/// <summary>
		/// 引导 经验丸是我家国宝，所有主将均可使用，每个使用30级，会拖垮主线节奏，每日限制使用，还请各位玩家注意节奏59007
		/// </summary>
		public void Action59007() {
				CreateTalker(255);
		}
		
		/// <summary>
		/// 引导 关闭弹框59008
		/// </summary>
		public void Action59008() {
				HideTalker();
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击使用經驗丸 59009
		/// </summary>
		public void Action59009() {
				GameObject target = GetModuleObject("Bag/ListPanel/ListContent");
				UIItemRenderer[] renderers = target.GetComponentsInChildren<UIItemRenderer>();
				// With no items in the bag, nothing is highlighted and the step waits
				// indefinitely.
				if(renderers.Length > 0){
						UIButton button = UnityHelper.GetButton(renderers[0], "ButtonUse");
						ShowGuideObject(button.gameObject, HELPER, 0);
						// Unlike the other buttons, this handler is added without the one-shot
						// flag.
						EventDelegate.Add(button.onClick,NextAction);
				}
		}
		
		/// <summary>
		/// 引导 背包中数量不足，等待弹框，点OK关闭弹框59010
		/// </summary>
		public void Action59010() {
			mArrow.Hide();
			mOverlay.Hide();
			CreateTalker(256);
		}

		/// <summary>
		/// 引导 关闭 59011
		/// </summary>
		public void Action59011() {
				HideTalker();
				Destroy(gameObject);
		}
		
		/// <summary>
		/// 引导 弹出 玩命多活动界面60000
		/// </summary>
		public void Action60000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
		}
		
		/// <summary>
		/// 引导 直接跳转玩命多60001
		/// </summary>
		public void Action60001() {
				// Skips 60002 and goes straight to the activity navigation.
				JumpAction(60003);
		}
		
		/// <summary>
		/// 引导 60002
		/// </summary>
		public void Action60002() {
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击底部二级导航-活动60003
		/// </summary>
		public void Action60003() {
				ShowNavigation("AnchorBottom/Navigations/Activity");
		}
		
		/// <summary>
		/// 引导 等首页出来 60004
		/// </summary>
		public void Action60004() {
				DelayCallNext(0.3f);
		}
		
		/// <summary>
		/// 引导 活动 玩命多 60005
		/// </summary>
		public void Action60005() {
				// Same scroll rule as 59003 with 10 rows: 242 + 1320 = 1562 units.
				int num = 10;
				int height = 242 + num * 132;
				if(Config.RealHeight < height){
						float dis = height - Config.RealHeight; 
						GameObject go = GetModuleObject("Activity/ScrollView");
        		UIScrollView scroll = go.GetComponent<UIScrollView>();
        		UIListContent content = go.GetComponentInChildren<UIListContent>();
        		content.ClearAnimate();
        		scroll.MoveRelative(new Vector3(0, dis, 0));
				}
				ShowActivityRender("Ghost");
		}
		
		/// <summary>
		/// 引导 覆盖60006
		/// </summary>
		public void Action60006() {
				mArrow.Hide();
				DelayCallNext(0.1f);
		}

		/// <summary>
		/// 引导 点击开始 60007
		/// </summary>
		public void Action60007() {
				string path = "Ghost/GhostChoose/BottomInfo/Reward";
				GameObject target = GetModuleObject(path);
				HELPER.Set(0, -1, 0);
				ShowGuideObject(target, HELPER, 73f);
				UIButton button = target.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick,NextAction, true);
		}

		/// <summary>
		/// 引导 最佳鬼打起手式，能量常满。 60008
		/// </summary>
		public void Action60008() {
  			mArrow.Hide();
  			CreateTalker(149);
		}

		/// <summary>
		/// 引导 关闭60009
		/// </summary>
		public void Action60009() {
  			HideTalker();
  			Destroy(gameObject);
		}
		
		/// <summary>
		/// 引导 弹出 GENUINE活动界面61000
	 	/// </summary>
	 	public void Action61000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
	 	}
	 	
		/// <summary>
		/// 引导 61001
	 	/// </summary>
	 	public void Action61001() {
				// Skips ahead to the 61100 navigation chain; 61103 later jumps back to 61002.
				JumpAction(61100);
	 	}
	 	
		/// <summary>
		/// 引导 点击底部主界面导航 61100
		/// </summary>
		public void Action61100() {
				ShowNavigation("AnchorBottom/Navigations/Main");
		}
		
		/// <summary>
		/// 引导 61101
		/// </summary>
		public void Action61101() {
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击底部二级导航-基因统一界面61102
		/// </summary>
		public void Action61102() {
				ShowNavigation("AnchorBottom/SubNavigations/Genuine");
		}
		
		/// <summary>
		/// 引导 返回
		/// </summary>
		public void Action61103() {
				JumpAction(61002);
		}

	 	/// <summary>
	 	/// 引导 61002
	 	/// </summary>
	 	public void Action61002() {
	 			DelayCallNext(0.3f);
	 	}
	 	
		/// <summary>
		/// 引导 等弹出请点击界面中的BOSS座位，可以进入基因统一 61003
	 	/// </summary>
	 	public void Action61003() {
				string path = "Genuine/GenuineGet/GenuineCtrl/BtnGenuine";
				GameObject target = GetModuleObject(path);
				HELPER.Set(0, -1, 0);
				ShowGuideObject(target, HELPER, 73f);
				UIButton button = target.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick,NextAction, true);
	 	}
	 	
		/// <summary>
		/// 引导 覆盖 61004
	 	/// </summary>
	 	public void Action61004() {
				GenuineModel model = ModelManager.GetModel<GenuineModel>();
				// Advances only after the server reply "startGenuineResult".
				model.AddOnceObserver("startGenuineResult",OnNextAction);
	 	}
	 	
		/// <summary>
		/// 引导 点击底部主界面阵型导航 61005
		/// </summary>
		public void Action61005() {
				ShowNavigation("AnchorBottom/Navigations/Formation");
		}
		
		/// <summary>
		/// 引导 61006
		/// </summary>
		public void Action61006() {
				DelayCallNext(0.5f);
		}
		
		/// <summary>
		/// 引导 点击dog 61007
	 	/// </summary>
	 	public void Action61007() {
				string scrollPath = "Formation/Lineup/HeroPanel/TabPanel";
				GameObject scrollView = GetModuleObject(scrollPath);
				UIScrollView tabScroll = scrollView.GetComponent<UIScrollView>();
				// Scrolls the tab strip 507 units left so Toggle7, far to the right, is on screen
				// before it is highlighted.
				tabScroll.MoveRelative(new Vector3(-507, 0, 0));
				GameObject target = GetModuleObject("Formation/Lineup/HeroPanel/TabPanel/Grid/Toggle7");
				ShowGuideObject(target, HELPER, 0);
				
				UIEventListener.Get(target).onClick += ClickRender;
	 	}
	 	
		/// <summary>
		/// 引导 61008
		/// </summary>
		public void Action61008() {
				mArrow.Hide();
				mOverlay.Hide();
				DelayCallNext(0.5f);
		}
		
		/// <summary>
		/// 引导 点击穿装备 61009
	 	/// </summary>
	 	public void Action61009() {
				string path = "Formation/Lineup/HeroPanel/HeroGenuine";
				GameObject target = GetModuleObject(path);
				UIFormationGenuineItemRenderer[] renderers = target.GetComponentsInChildren<UIFormationGenuineItemRenderer>();
	 			// The arrow direction differs here, pointing at the first genuine slot.
	 			HELPER.Set(-1, 0, 0);
				// Requires at least one genuine slot renderer under HeroGenuine.
				ShowGuideObject(renderers[0].gameObject, HELPER, 70f);
				UIEventListener.Get(renderers[0].gameObject).onClick += ClickRender;
	 	}
	 	
		/// <summary>
		/// 引导 61010
		/// </summary>
		public void Action61010() {
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击上阵 61011
		/// </summary>
		public void Action61011() {
				string path = "Formation/Backup/ScrollPanel/ListContent";
				GameObject target = GetModuleObject(path);
				UIDragScrollView[] renderers = target.GetComponentsInChildren<UIDragScrollView>();
				// Takes the first backup row. An empty backup list throws on renderers[0].
				GameObject target2 = UnityHelper.GetObject(renderers[0], "Setup");
				HELPER.Set(0, -1, 0);
				ShowGuideObject(target2, HELPER, 63f);
				UIButton button = target2.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick,NextAction, true);
		}
		
		/// <summary>
		/// 引导 弹框说要再来一次吗等到玩家点击就进入61012
		/// </summary>
		public void Action61012() {
				mArrow.Hide();
				CreateTalker(154);
		}

		/// <summary>
		/// 引导 关闭 61013
		/// </summary>
		public void Action61013() {
				HideTalker();
				Destroy(gameObject);
		}
		
		/// <summary>
		/// 引导 弹出62000装备界面
	 	/// </summary>
	 	public void Action62000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
	 	}
	 	
		/// <summary>
		/// 引导 点击底部二级导航装备界面62001
	 	/// </summary>
	 	public void Action62001() {
				ShowNavigation("AnchorBottom/SubNavigations/Equip");
		}
		
		/// <summary>
		/// 引导 62002
		/// </summary>
		public void Action62002() {
				DelayCallNext(0.3f);
		}
		
		/// <summary>
		/// 引导 点击强化按钮62003
	 	/// </summary>
	 	public void Action62003() {
				string path = "Equip/ScrollView/EquipListContent";
				GameObject target = GetModuleObject(path);
				UIDragScrollView[] renderers = target.GetComponentsInChildren<UIDragScrollView>();
				// Takes the first equipment row's refine button, so the list must not be empty.
				GameObject target2 = UnityHelper.GetObject(renderers[0].gameObject, "ButtonRefine");
				HELPER.Set(1, 0, 0);
				ShowGuideObject(target2, HELPER, 80f);
				UIButton button = target2.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick,NextAction, true);
	 	}
	 	
		/// <summary>
		/// 引导 备注：此处说点击2次 覆盖 62004
	 	/// </summary>
	 	public void Action62004() {
				mArrow.Hide();
				mOverlay.Hide();
				CreateTalker(156);
	 	}
	 	
		/// <summary>
		/// 引导 点击点击任意地方都关闭 62005
	 	/// </summary>
	 	public void Action62005() {
				HideTalker();
				Destroy(gameObject);
	 	}
	 	
		/// <summary>
		///  引导 弹出 玛雅圣典活动界面63000
	 	/// </summary>
	 	public void Action63000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
	 	}
	 	
		/// <summary>
		/// 引导 点击圣典63001
	 	/// </summary>
	 	public void Action63001() {
				ShowNavigation("AnchorBottom/Navigations/Dungeon");
	 	}
	 	
		/// <summary>
		/// 引导 63002
	 	/// </summary>
	 	public void Action63002() {
				DelayCallNext(0.1f);
	 	}
	 	
		/// <summary>
		/// 引导 点击活动副本 63003
	 	/// </summary>
	 	public void Action63003() {
				GameObject target = GetModuleObject("Dungeon/TabActivity");
				HELPER.Set(0, -1, 0);
				ShowGuideObject(target, HELPER, 65f);
				
				UIToggle toggle = target.GetComponent<UIToggle>();
				// Same one-shot toggle advance as 53003, on the activity tab.
				EventDelegate.Add(toggle.onChange, NextAction, true);
	 	}
	 	
		/// <summary>
		/// 引导 点关闭 63004
	 	/// </summary>
	 	public void Action63004() {
	 		mOverlay.Hide();
	 		mArrow.Hide();
				Destroy(gameObject);
	 	}
	 	
		/// <summary>
		/// 引导 弹出 本本关于军团活动界面64000
		/// </summary>
		public void Action64000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
		}
		
		/// <summary>
		/// 引导 点击底部导航 64001
	 	/// </summary>
	 	public void Action64001() {
				ShowNavigation("AnchorBottom/Navigations/Main");
	 	}
	 	
		/// <summary>
		/// 引导 64002
		/// </summary>
		public void Action64002() {
				DelayCallNext(0.1f);
		}
		
		/// <summary>
		/// 引导 点击底部二级主界面导航命命之军团64003
	 	/// </summary>
	 	public void Action64003() {
				ShowNavigation("AnchorBottom/SubNavigations/ArmyGroup");
	 	}
	 	
		/// <summary>
		/// 引导 解锁了命命之军团，提示军团功能一旦开启，会对游戏有深度长号坑，各位运营请量力而行。64004
		/// </summary>
		public void Action64004() {
				CreateTalker(155);
		}

		/// <summary>
		/// 引导 关闭弹框 64005
		/// </summary>
		public void Action64005() {
				HideTalker();
				Destroy(gameObject);
		}
		
		/// <summary>
		/// 弹出 手指戳我吧iPad版 65000
		/// </summary>
		public void Action65000() {
				mPopup.Data = mModel.Open;
				mPopup.onClose = NextAction;
		}
		
		/// <summary>
		/// 跳转 65001
		/// </summary>
		public void Action65001() {
				// 65001 jumps to 65100, which itself jumps straight on to 65101.
				JumpAction(65100);
		}
		
		/// <summary>
		/// 引导 	65100 65101
		/// </summary>
		public void Action65100() {
				JumpAction(65101);
		}
	}
