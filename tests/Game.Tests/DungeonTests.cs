/*
 * Drives the game's dungeon, tower, expedition, hell-battle, ghost, hero-challenge and
 * dragon-quest screens through the UI, the way a player would, and checks both what the screens
 * show and which requests were sent. Each test starts a Play session in the city with its own
 * reply files and must dispose it, hence the using blocks. Interaction goes through paths under
 * the anchor module root. Small helpers count sent requests, wait for text to appear, tap rows or
 * tabs, and read digit sprites. Expected strings include the labels' colour tags, so comparisons
 * are against raw label text rather than rendered text.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The dungeon and challenge jobs, each played from the city with its own replies.
/// </summary>
public class DungeonTests
{
	/// <summary>
	/// Root path of every module screen; test paths are built by appending the screen's own
	/// sub-path to it.
	/// </summary>
	private const string MODULES = "City/AnchorModule/";

	/// <summary>
	/// Counts the sent lines for one request code, whether the request carried a body or not. The
	/// trailing space matters: for "4-1" it counts "4-1 {...}" and a bare "4-1", but not "4-10
	/// {...}", which a plain StartsWith would also match.
	/// </summary>
	private static int Sent(Play play, string request)
	{
		return Array.FindAll(play.Requests, line => line.StartsWith(request + " ") || line == request).Length;
	}

	/// <summary>Runs frames until what the screen shows under path holds text (replies come in real time).</summary>
	private static void Until(Play play, string path, string text)
	{
		// The path must exist before Show is called on it, so Find is checked first. The text pair
		// built here is the description WaitFor is given for the awaited condition.
		play.WaitFor(() => play.Find(path) != null && play.Show(path).Contains(text), "\"" + text + "\" under " + path);
	}

	/// <summary>Taps the row of a list whose data matches, as a finger on that row.</summary>
	private static void ClickRow(Play play, string list, Predicate<object> match)
	{
		// Only the first matching row is tapped. Rows are taken from all UIItemRenderer components
		// under the list, in hierarchy order.
		foreach (UIItemRenderer row in play.Find(list).GetComponentsInChildren<UIItemRenderer>())
		{
			if (match(row.Data))
			{
				// The click must be accepted, or the assertion fails right away instead of waiting
				// for a screen that never opens.
				Assert.True(UICamera.Click(row.gameObject));
				// Gives the tapped row's screen half a second to open before the caller looks for
				// it.
				play.Do("wait 0.5");
				return;
			}
		}
		// Reached only when no row matched; the list's shown text goes into the message so the
		// missing row can be seen.
		Assert.Fail("no such row in " + list + "\n" + play.Show(list));
	}

	/// <summary>What a NumberSprite shows: its shown sprites' names in a row.</summary>
	private static string Digits(Play play, string path)
	{
		// Sprite names are joined in child order. For example, sprites named "1", "5" and "0" give
		// "150", as the elite test expects.
		return string.Concat(Array.ConvertAll(play.Find(path).GetComponentsInChildren<UISprite>(), sprite => sprite.spriteName));
	}

	/// <summary>Taps the index-th tab of a grid of tabs.</summary>
	private static void ClickTab(Play play, string grid, int index)
	{
		// The index is zero-based over the grid's children in hierarchy order, so 2 taps the third
		// tab.
		Assert.True(UICamera.Click(play.Find(grid).transform.GetChild(index).gameObject));
		play.Do("wait 0.5");
	}

	/// <summary>
	/// Opens the dungeon list and returns only once its first chapter has appeared, so callers can
	/// read the list straight away. The caller owns the returned session.
	/// </summary>
	private static Play ToDungeons(params string[] replies)
	{
		Play play = Play.ToCity(replies);
		OpenDungeons(play);
		Until(play, MODULES + "Dungeon/ScrollView", "黃巾之亂");
		return play;
	}

	/// <summary>
	/// Covers one normal chapter end to end: the star box, a fight that stops at the formation
	/// check, the paid cooldown clear, the sweep, and buying back attempts.
	/// </summary>
	[Fact]
	public void DungeonNormalClaimsABoxSweepsAndBuysAttempts()
	{
		using (Play play = ToDungeons("Replies/dungeon-normal.json"))
		{
			string list = play.Show(MODULES + "Dungeon/ScrollView");
			Assert.Contains("黃巾之亂", list);
			Assert.Contains("40級開啟", list);
			// Opening the list must have sent the 4-1 request exactly once.
			Assert.Equal(1, Sent(play, "4-1"));

			play.Do("click " + MODULES + "Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)");
			play.Do("wait 0.5");
			string map = MODULES + "Dungeon/DungeonMap(Clone)/";
			// The chapter's star count is read off the map header before any claim.
			Assert.Equal("7/9", Text(play, map + "Top/Stars"));
			play.Do("click " + map + "Boxes/Box1");
			Until(play, "", "恭喜您獲得如下獎勵");
			// The box claim has to carry the star count 3, which is checked on the 4-10 request's
			// body.
			Assert.Contains("\"cstar\":3", Array.Find(play.Requests, line => line.StartsWith("4-10 ")));

			play.Do("click RewardPopup(Clone)/Popup/Confirm");
			play.Do("click " + map + "ScrollView/Map/Cpoint(Clone)");
			play.Do("wait 0.5");
			string card = map + "DungeonFightSelect(Clone)/NodeFightSelect/0/";
			play.Do("click " + card + "Fight");
			Until(play, "", "請先佈陣");
			// The fight request goes out with the stage's npc_id before the formation alert
			// appears.
			Assert.Contains("\"npc_id\":10101", Array.Find(play.Requests, line => line.StartsWith("4-7 ")));
			Assert.Equal("請先佈陣", Text(play, "Alert/Message"));
			play.Do("click Alert/YesButton");

			// The sweep cools down: clearing it costs 20 gold (one clear done today), then the sweep of 6 fights.
			Assert.Equal("20", Text(play, card + "MopUp/CD/Gold"));
			play.Do("click " + card + "MopUp");
			Assert.Contains("花費20元寶", Text(play, "Alert/Message"));
			play.Do("click Alert/YesButton");
			play.WaitFor(() => !play.Find(card + "MopUp/CD").activeSelf, "the cleared cooldown");
			// The label went from the cooldown to nine fights; the sweep of six below must leave
			// three.
			Assert.Equal("戰9次", Text(play, card + "MopUp/Label"));
			play.Do("click " + card + "MopUp");
			Until(play, card + "MopUp/Label", "戰3次");
			// The sweep request's body is matched whole, key order included.
			Assert.Contains("4-3 {\"dungeon_id\":1,\"npc_id\":10101,\"type_army\":1}", play.Requests);
			Assert.NotNull(play.Find("RewardPopup(Clone)"));
			play.Do("click RewardPopup(Clone)/Popup/Confirm");

			// Stage 10102 has no attempts left: its Fight buys them back.
			Assert.True(UICamera.Click(play.Find(map + "ScrollView/Map").transform.GetChild(1).gameObject));
			play.Do("wait 0.5");
			Assert.Equal("強攻", Text(play, card + "Fight/Label"));
			play.Do("click " + card + "Fight");
			Until(play, "DungeonGoldBuyFightNum(Clone)", "30");
			play.Do("click DungeonGoldBuyFightNum(Clone)/Cofirm");
			// After buying, the label goes back to the normal fight text, and the 4-21 request
			// must name the chapter and stage.
			Until(play, card + "Fight/Label", "戰鬥");
			Assert.Contains("4-21 {\"dungeon_id\":1,\"npc_id\":10102}", play.Requests);
			// Still one 4-7: buying attempts must not send a fight request.
			Assert.Equal(1, Sent(play, "4-7"));
		}
	}

	/// <summary>
	/// Needs two reply files, one for the chapter list and one for the collect-star state.
	/// </summary>
	[Fact]
	public void DungeonStarsFillTheCollectStarRewardsOfTheHangUp()
	{
		using (Play play = Play.ToCity("Replies/dungeon-normal.json", "Replies/dungeon-collect-star.json"))
		{
			// The collect-star panel opens from the hang-up (HandUpController, the guide's path); the chapter list
			// holds 7 stars (6 or more), so it asks the collect-star state again.
			OpenDungeons(play);
			Until(play, MODULES + "Dungeon/ScrollView", "黃巾之亂");
			// Two 4-18 requests are expected, the second one sent after the chapter list, before
			// the panel is opened.
			play.WaitFor(() => Sent(play, "4-18") == 2, "the star state after the chapter list");
			play.Do("wait 0.5");
			play.Do("click City/AnchorHangUp/Foreground/Top/CollectStarButton");
			string stars = "City/AnchorHangUp/DungeonCollectStar(Clone)/Background/";
			// The label reads as held stars over the threshold of the claimable tier.
			Assert.Equal("7/6", Text(play, stars + "Stars"));
			play.Do("click " + stars + "GetGold");
			Until(play, "RewardPopup(Clone)", "200");
			// The gold claim sends the tier's star count and the gold flag.
			Assert.Contains("4-19 {\"star\":6,\"is_gold\":1}", play.Requests);
			// Once claimed, the stars label goes empty and the plain Get button is disabled.
			Assert.Equal("", Text(play, stars + "Stars"));
			Assert.False(play.Find(stars + "Get").GetComponent<UIButton>().isEnabled);
		}
	}

	/// <summary>
	/// Covers the elite tab: the attempt count, the unlock text of a locked chapter, the fight
	/// panel's recommended power, and the fight request.
	/// </summary>
	[Fact]
	public void DungeonEliteShowsAttemptsAndChallenges()
	{
		using (Play play = ToDungeons("Replies/dungeon-elite.json"))
		{
			play.Do("click " + MODULES + "Dungeon/Tabs/Elite");
			Until(play, MODULES + "Dungeon/ScrollView", "精英·張角");
			// Switching to the elite tab must send the 4-4 request once.
			Assert.Equal(1, Sent(play, "4-4"));
			Assert.Equal("今日剩餘[00ff00]4[ffffff]次", Text(play, MODULES + "Dungeon/DungeonCountPanel/Count"));
			Assert.Contains("開啟條件：通關討伐董卓", play.Show(MODULES + "Dungeon/ScrollView"));

			// The row is picked by its data, not its position, so list order does not matter.
			ClickRow(play, MODULES + "Dungeon/ScrollView/ListContent", data => data is FubenEliteListVO vo && vo.elite_id == 1);
			string fight = MODULES + "Dungeon/DungeonEliteFight(Clone)/";
			Assert.Equal("精英·張角", Text(play, fight + "Name"));
			// Recommended power is drawn with digit sprites, so it is read through Digits rather
			// than a label.
			Assert.Equal("150", Digits(play, fight + "Recommend"));
			Assert.True(play.Find(fight + "RecommendWan").activeSelf);
			play.Do("click " + fight + "Fight");
			Until(play, "", "請先佈陣");
			// The fight request carries the chosen elite_id, and the formation alert follows it.
			Assert.Contains("\"elite_id\":1", Array.Find(play.Requests, line => line.StartsWith("4-8 ")));
			Assert.Equal("請先佈陣", Text(play, "Alert/Message"));
		}
	}

	/// <summary>
	/// Covers the activity tab: the opening-days text, the per-day counts, buying an attempt, and
	/// the difficulty choice.
	/// </summary>
	[Fact]
	public void DungeonActivityListsStagesAndBuysAnAttempt()
	{
		using (Play play = ToDungeons("Replies/dungeon-activity.json"))
		{
			string list = MODULES + "Dungeon/ScrollView/ListContent";
			play.Do("click " + MODULES + "Dungeon/Tabs/Activity");
			Until(play, list, "周日，六開啟");
			Assert.Contains("今日剩餘次數：2", play.Show(list));
			Assert.Contains("周日，六開啟", play.Show(list));

			// The exp dungeon has no attempts left: buying one.
			ClickRow(play, list, data => data is FubenActivityListVO vo && vo.dungeon_id == 2);
			Until(play, "", "GoldBuyWin(Clone)");
			// The buy window's price comes from the 4-14 request, sent once.
			Assert.Equal(1, Sent(play, "4-14"));
			Assert.Equal("20", Text(play, "GoldBuyWin(Clone)/DescBackground/PayGoldDescLabel/GoldIcon/Label"));
			play.Do("click GoldBuyWin(Clone)/Cofirm");
			Until(play, list, "今日剩餘次數：1");
			// Confirming sends 4-15 once, and the row's count then shows one attempt.
			Assert.Equal(1, Sent(play, "4-15"));
			Assert.Contains("今日剩餘次數：1", play.Show(list));

			// Now it opens the difficulty choice; the hard one needs level 60.
			ClickRow(play, list, data => data is FubenActivityListVO vo && vo.dungeon_id == 2);
			string select = MODULES + "Dungeon/DungeonNewFightSelect(Clone)/";
			Assert.Equal("剩餘次數: 1", Text(play, select + "Count"));
			Assert.Equal("8000", Text(play, select + "List/0/RecommendNumber"));
			// The second difficulty is locked by level: it shows the limit and its Fight button is
			// hidden.
			Assert.Equal("主角等級達到\n60級開啟", Text(play, select + "List/1/LevelLimit"));
			Assert.False(play.Find(select + "List/1/Fight").activeSelf);
			play.Do("click " + select + "List/0/Fight");
			Until(play, "", "請先佈陣");
			// The easy difficulty's fight request carries the difficulty's own dungeon_id, 250002,
			// not the row's dungeon_id 2.
			Assert.Contains("\"dungeon_id\":250002", Array.Find(play.Requests, line => line.StartsWith("4-12 ")));
			Assert.Equal("請先佈陣", Text(play, "Alert/Message"));
		}
	}

	/// <summary>
	/// A second reply file adds an activity kind, dungeon 4, that tapping must leave without
	/// effect.
	/// </summary>
	[Fact]
	public void DungeonActivityCardOfAKindWithoutConfigIgnoresATap()
	{
		using (Play play = ToDungeons("Replies/dungeon-activity.json", "Replies/dungeon-activity-new-kind.json"))
		{
			string list = MODULES + "Dungeon/ScrollView/ListContent";
			play.Do("click " + MODULES + "Dungeon/Tabs/Activity");
			Until(play, list, "今日剩餘次數：2");
			ClickRow(play, list, data => data is FubenActivityListVO vo && vo.dungeon_id == 4);
			// No difficulty panel may open for the unconfigured kind.
			Assert.Null(play.Find(MODULES + "Dungeon/DungeonNewFightSelect(Clone)"));
		}
	}

	/// <summary>
	/// Covers the tower: the level lock on fighting, stepping down a floor, sweeping it, claiming
	/// its special reward, and the ranking.
	/// </summary>
	[Fact]
	public void LockDemonTowerSweepsAClearedFloorAndClaimsItsReward()
	{
		using (Play play = Play.ToCity("Replies/lock-demon-tower.json"))
		{
			OpenFromHub(play, "Activity", "LockDemonTower");
			string tower = MODULES + "LockDemonTower/";
			Until(play, tower + "CurFloor", "第3層");
			Assert.Equal("第3層", Text(play, tower + "CurFloor"));
			Assert.Equal("需要等級40級開放", Text(play, tower + "Interaction/LimitLevel"));
			// Below the level limit, the limit text shows and the Fight button is disabled.
			Assert.False(play.Find(tower + "Interaction/Fight").GetComponent<UIButton>().isEnabled);

			// Stepping back a floor is followed by a three-second wait before the floor label is
			// checked.
			play.Do("click " + tower + "LastFloor");
			play.Do("wait 3");
			Assert.Equal("第2層", Text(play, tower + "CurFloor"));
			Assert.Equal("8000", Digits(play, tower + "Recommend"));
			play.Do("click " + tower + "Interaction/MopUp");
			play.Do("click Alert/YesButton");
			Until(play, tower + "TowerRewardPopup/Background/Victory/Reward/Silver/Value", "2400");
			// The sweep request names the shown floor, 2, and the reward popup's silver value is
			// checked before it.
			Assert.Contains("8-4 {\"cur\":2}", play.Requests);
			// The sweep count is shown with a colour tag, so the whole tagged string is compared.
			Assert.Equal("剩餘掃蕩次數：[00ff00]2", Text(play, tower + "Interaction/ChallengeCount"));

			play.Do("click " + tower + "RewardPreview");
			play.Do("wait 0.5");
			play.Do("click " + tower + "TowerAllSpecialReward(Clone)/ScrollView/ListContent/SpecialRewardItemRenderer(Clone)/Get");
			Until(play, tower + "TowerAllSpecialReward(Clone)", "已領取");
			// Claiming the preview's reward sends the floor number, and the row's button label
			// changes to the claimed text.
			Assert.Contains("8-10 {\"floor\":2}", play.Requests);
			Assert.Equal("已領取", Text(play, tower + "TowerAllSpecialReward(Clone)/ScrollView/ListContent/SpecialRewardItemRenderer(Clone)/Get/Label"));

			play.Do("click " + tower + "Ranking");
			Until(play, tower + "RankController(Clone)/ScrollView", "80層");
			// The player's own rank is read from the ranking header; the list must show another
			// player's entry.
			Assert.Equal("5", Text(play, tower + "RankController(Clone)/Background/MineRankSprite/Label"));
			Assert.Contains("乙", play.Show(tower + "RankController(Clone)/ScrollView"));
		}
	}

	/// <summary>
	/// Covers the expedition: claiming an open chest, being refused a chest in a locked part, and
	/// fighting the open floor.
	/// </summary>
	[Fact]
	public void ExpeditionClaimsAChestAndFightsTheOpenFloor()
	{
		using (Play play = Play.ToCity("Replies/expedition.json"))
		{
			OpenFromHub(play, "Training", "Expedition");
			string screen = MODULES + "Expedition/";
			Until(play, screen + "Bottom", "剩餘重置次數");
			Assert.Equal("剩餘重置次數：1", Text(play, screen + "Bottom/ResetTimes"));
			play.Do("click " + screen + "ScrollView/ExpeditionPart0/ExpeditionNode(Clone)/Chest");
			Until(play, "", "恭喜您獲得如下獎勵");
			// The first part's chest is claimable and sends 4-24 with floor 1.
			Assert.Contains("4-24 {\"floor_id\":1}", play.Requests);
			play.Do("click " + screen + "ScrollView/ExpeditionPart2/ExpeditionNode(Clone)/Chest");
			// A chest in a later part is refused with a message until that part's guardian is
			// beaten.
			Assert.Contains("請先征服本片區域的守關英雄。", play.Show());

			// Floor nodes are found by their data, so every node whose floor_id is 2 has its
			// HeroBody tapped.
			foreach (UIScriptBehaviour node in play.Find(screen + "ScrollView").GetComponentsInChildren<UIScriptBehaviour>())
			{
				if (node.Data is ExpeditionNodeValue floor && floor.floor_id == 2)
				{
					Assert.True(UICamera.Click(node.transform.Find("HeroBody").gameObject));
				}
			}
			play.Do("wait 0.5");
			// The guardian's info panel shows level, name and alliance in one tagged string.
			Assert.Equal("Lv.22 [ffff00]守關2[-][ff7100][聯盟][-]", Text(play, screen + "ExpeditionUserinfo(Clone)/Panel/Nickname"));
			play.Do("click " + screen + "ExpeditionUserinfo(Clone)/Panel/Confirm");
			// Confirming must send exactly one 4-23 request.
			play.WaitFor(() => Sent(play, "4-23") == 1, "the fight request");
		}
	}

	/// <summary>
	/// Covers the hell battle start screen, its ranking, and starting a run through the boost
	/// choice.
	/// </summary>
	[Fact]
	public void HellBattleShowsTheRankingAndStartsARun()
	{
		using (Play play = Play.ToCity("Replies/hell-battle.json"))
		{
			OpenFromHub(play, "Activity", "HellBattle");
			string hell = MODULES + "HellBattle/";
			Until(play, hell + "HellBattleNormal/Bottom", "挑戰次數");
			Assert.Equal("挑戰次數：1", Text(play, hell + "HellBattleNormal/Bottom/LabelPlayTime"));
			// Yesterday's result line shows stages cleared and stars earned.
			Assert.Equal("[01fd30]闖關：4  得星：9", Text(play, hell + "HellBattleNormal/Bottom/LabelDesc"));
			play.Do("click " + hell + "HellBattleNormal/Border/BtnRank");
			Until(play, hell + "HellBattleRankPanle", "甲");
			// With no rank, the panel shows the unranked text rather than a number.
			Assert.Equal("您的排名：未上榜", Text(play, hell + "HellBattleRankPanle/Popup/LabelName"));
			play.Do("click " + hell + "HellBattleRankPanle/Popup/BtnClose");

			play.Do("click " + hell + "HellBattleNormal/BtnStart");
			// Yesterday's 9 stars give a 3% boost of one of four kinds: taking attack.
			Until(play, hell + "HellBattleBuffPanel/Grid", "攻擊加成");
			// Four boost choices are expected, and the first one is the health boost.
			Assert.Equal(4, play.Find(hell + "HellBattleBuffPanel/Grid").transform.childCount);
			Assert.Equal("[f8e406]生命加成\n[01fd30]+3%", Text(play, hell + "HellBattleBuffPanel/Grid/HellBattleBuffItemRenderer(Clone)/Label"));
			// The second child is the attack boost; its Btn child is what takes the tap.
			Assert.True(UICamera.Click(play.Find(hell + "HellBattleBuffPanel/Grid").transform.GetChild(1).Find("Btn").gameObject));
			Until(play, hell + "HellBattleCopyPanel/CopyCanvas/ScrollView", "簡單");
			Assert.Equal(1, Sent(play, "33-4"));
			// Choosing sends 33-5 with type_id 2, the start sent 33-4 once, and the start panel is
			// hidden in favour of the stage panel at stage 1.
			Assert.Contains("33-5 {\"type_id\":2}", play.Requests);
			Assert.False(play.Find(hell + "HellBattleNormal").activeSelf);
			Assert.Equal("[f8e406]第[ffffff]1[f8e406]關", Text(play, hell + "HellBattleCopyPanel/CopyCanvas/Tittle/LabelCopy"));
		}
	}

	/// <summary>
	/// The win-buff panel opens on its own from the reply file's run state, at stage 3.
	/// </summary>
	[Fact]
	public void HellBattleBuysAWinBuffWithStars()
	{
		using (Play play = Play.ToCity("Replies/hell-battle.json", "Replies/hell-battle-buff.json"))
		{
			OpenFromHub(play, "Activity", "HellBattle");
			string buff = MODULES + "HellBattle/HellBattleWinBuff/";
			Until(play, buff + "Grid", "攻擊加成");
			Assert.Equal("[0cedde]第3關", Text(play, buff + "Canvas/LabelCopy"));
			Assert.Equal("[f8e406]生命加成\n[01fd30]+3%", Text(play, buff + "Grid/HellBattleWinBuffItemRenderer(Clone)/Label"));
			// The second buff is disabled, and tapping the first must send 33-7 with the star cost
			// 3.
			Assert.False(play.Find(buff + "Grid").transform.GetChild(1).Find("Btn").GetComponent<UIButton>().isEnabled);
			Assert.True(UICamera.Click(play.Find(buff + "Grid").transform.GetChild(0).Find("Btn").gameObject));
			play.WaitFor(() => Sent(play, "33-7") == 1, "the buff bought");
			Assert.Contains("33-7 {\"cstar\":3}", play.Requests);
		}
	}

	/// <summary>
	/// A reply file whose state leaves out the run's lists still has to show the win buffs and
	/// reach the stage panel.
	/// </summary>
	[Fact]
	public void HellBattleRunGoesOnWhenTheStateLeavesOutItsLists()
	{
		using (Play play = Play.ToCity("Replies/hell-battle.json", "Replies/hell-battle-lists.json"))
		{
			OpenFromHub(play, "Activity", "HellBattle");
			string hell = MODULES + "HellBattle/";
			string buff = hell + "HellBattleWinBuff/";
			// Without the property list the status labels keep their defaults.
			Until(play, buff + "Grid", "生命加成");
			Assert.Equal("[0cedde]第3關", Text(play, buff + "Canvas/LabelCopy"));
			Assert.True(UICamera.Click(play.Find(buff + "Grid").transform.GetChild(0).Find("Btn").gameObject));
			Until(play, hell + "HellBattleCopyPanel/CopyCanvas/ScrollView", "簡單");
			// The run carries on at stage 3, the same stage the buff panel named.
			Assert.Equal("[f8e406]第[ffffff]3[f8e406]關", Text(play, hell + "HellBattleCopyPanel/CopyCanvas/Tittle/LabelCopy"));
		}
	}

	/// <summary>
	/// Covers the one-click pass: choosing buffs per stage group, the star balance, the refused
	/// blocked buff, confirming, and the pass's rewards.
	/// </summary>
	[Fact]
	public void HellBattlePicksTheOneClickBuffsAndShowsTheOneClickRewards()
	{
		using (Play play = Play.ToCity("Replies/hell-battle.json", "Replies/hell-battle-oneclick.json"))
		{
			OpenFromHub(play, "Activity", "HellBattle");
			string hell = MODULES + "HellBattle/";
			string pick = hell + "HellBattleOneClickWinBuff(Clone)/";
			Until(play, pick + "ScrollView", "第6-8關");
			Assert.Equal("[0cedde]第2關", Text(play, pick + "Canvas/LabelCopy"));
			Assert.Contains("生命加成:5%", play.Show(pick + "Canvas/Grid"));
			// Both 9-star buffs come picked: 20 - 18 stars left; taking the 3-star one of stages 3-5 gives 6 back.
			Assert.Equal("[f8e406]2", Text(play, pick + "Canvas/LabelLeft/Sprite/Label"));
			// Six buff renderers are expected across the stage groups' grids.
			HellBattleWinBuffOneClickItemRenderer[] buffs = play.Find(pick + "ScrollView").GetComponentsInChildren<HellBattleWinBuffOneClickItemRenderer>();
			Assert.Equal(6, buffs.Length);
			// The renderer's grandparent holds the group grid whose data gives the group id. The
			// 3-star buff of group 1 and the 9-star buff sharing its parent are both taken.
			HellBattleWinBuffOneClickItemRenderer three = Array.Find(buffs, b => ((QuickViewProVO)b.transform.parent.parent.GetComponent<HellBattleWinBuffOneClickGrid>().Data).id == 1 && ((HellBattleWinBuffVO)b.Data).star == 3);
			HellBattleWinBuffOneClickItemRenderer nine = Array.Find(buffs, b => b.transform.parent == three.transform.parent && ((HellBattleWinBuffVO)b.Data).star == 9);
			Assert.True(nine.transform.Find("Tips").gameObject.activeSelf);
			Assert.True(UICamera.Click(three.gameObject));
			// Taking the 3-star buff in place of the 9-star one in the same group returns the
			// difference: 2 + 9 − 3 = 8 stars left.
			Assert.Equal("[f8e406]8", Text(play, pick + "Canvas/LabelLeft/Sprite/Label"));
			Assert.False(nine.transform.Find("Tips").gameObject.activeSelf);
			// The first buff whose enable field is 1 has an Overlay; tapping it gives the
			// not-enough-stars message instead of picking it.
			GameObject blocked = Array.Find(buffs, b => ((HellBattleWinBuffVO)b.Data).enable == 1).transform.Find("Overlay").gameObject;
			Assert.True(UICamera.Click(blocked));
			Assert.Contains("沒有足夠星數啟用加成", play.Show());
			play.Do("click " + pick + "Confirm");
			Until(play, hell + "HellBattleCopyPanel/CopyCanvas/ScrollView", "簡單");
			// The choice goes out as group:star pairs joined by "|": group 1 took 3 and group 2
			// kept 9. After that, the picker is destroyed, not just hidden.
			Assert.Contains("33-18 {\"cstring\":\"1:3|2:9\"}", play.Requests);
			Assert.Null(play.Find(pick.TrimEnd('/')));

			// The one-click pass from stage 2 up to the best stage 8: its rewards, then the state again.
			play.Do("click " + hell + "HellBattleCopyPanel/Bottom/BtnOneClick");
			string reward = hell + "HellBattleOneClickReward(Clone)/Canvas/";
			Until(play, reward + "LabelDesc", "2至8關得星數：");
			// The reward screen shows the stars earned over stages 2 to 8, 21, and two goods
			// items.
			Assert.Equal("[ffff00]21", Text(play, reward + "LabelDesc/Star/Label"));
			Assert.Equal(2, play.Find(reward + "ScrollView").GetComponentsInChildren<UIGoodsItemRenderer>().Length);
			play.Do("click " + reward + "BtnReturn");
			// Returning must refresh the state, as the third 33-1, and close the reward screen;
			// the pass itself sent 33-17 once.
			play.WaitFor(() => Sent(play, "33-1") == 3 && play.Find(reward.TrimEnd('/')) == null, "the state after the rewards");
			Assert.Equal(1, Sent(play, "33-17"));
		}
	}

	/// <summary>
	/// Covers the start screen with no attempts left: the buy offer, declining it, then accepting
	/// it.
	/// </summary>
	[Fact]
	public void HellBattleBuysAnAttemptWhenNoneIsLeft()
	{
		using (Play play = Play.ToCity("Replies/hell-battle.json", "Replies/hell-battle-buy.json"))
		{
			OpenFromHub(play, "Activity", "HellBattle");
			string hell = MODULES + "HellBattle/";
			string buy = hell + "HellBattleBuy/Canvas/";
			Until(play, hell + "HellBattleNormal/Bottom", "挑戰次數");
			// Start is refused: the offer of an attempt for 50 gold, declined.
			play.Do("click " + hell + "HellBattleNormal/BtnStart");
			// Start is refused by showing the buy offer at 50 gold.
			play.WaitFor(() => play.Find(hell + "HellBattleBuy").activeSelf, "the offer");
			Assert.Equal("[ffff00]50[02fbf2]購買一次挑戰次數?", Text(play, buy + "Label/Sprite/Label"));
			play.Do("click " + buy + "BtnNo");
			// Declining only hides the offer, so it can show again on the next Start.
			Assert.False(play.Find(hell + "HellBattleBuy").activeSelf);
			play.Do("click " + hell + "HellBattleNormal/BtnStart");
			play.WaitFor(() => play.Find(hell + "HellBattleBuy").activeSelf, "the offer again");
			play.Do("click " + buy + "BtnYes");
			Until(play, hell + "HellBattleBuffPanel/Grid", "攻擊加成");
			// Each Start tap sent 33-8, so two in all. The accepted offer sent 33-9 once, and 33-4
			// was sent three times before the boost panel.
			Assert.Equal(2, Sent(play, "33-8"));
			Assert.Equal(1, Sent(play, "33-9"));
			Assert.Equal(3, Sent(play, "33-4"));
		}
	}

	/// <summary>
	/// The reply file starts inside a run with two lives shown out of three.
	/// </summary>
	[Fact]
	public void HellBattleResetsRunsOutOfLivesAndBuysTheMysteryGift()
	{
		using (Play play = Play.ToCity("Replies/hell-battle-run.json"))
		{
			OpenFromHub(play, "Activity", "HellBattle");
			string hell = MODULES + "HellBattle/";
			string copy = hell + "HellBattleCopyPanel/";
			Until(play, copy + "CopyCanvas/ScrollView", "簡單");
			Assert.True(play.Find(copy + "Border/Label/Grid/Life2").activeSelf);
			Assert.False(play.Find(copy + "Border/Label/Grid/Life3").activeSelf);
			// Reset ends the run: its rewards, then the start screen.
			play.Do("click " + copy + "Bottom/Btn");
			play.Do("click Alert/YesButton");
			Until(play, "", "本次闖關總結");
			play.Do("click RewardPopup(Clone)/Popup/Confirm");
			Until(play, hell + "HellBattleNormal/Bottom/LabelPlayTime", "挑戰次數：1");

			// A new run, auto pass-three: stage 1 won, stage 2 lost (the hint).
			play.Do("click " + hell + "HellBattleNormal/BtnStart");
			Until(play, copy + "CopyCanvas/ScrollView", "簡單");
			// A new run starts with all three lives shown.
			Assert.True(play.Find(copy + "Border/Label/Grid/Life3").activeSelf);
			play.Do("click " + copy + "Bottom/BtnAuto");
			Until(play, hell + "HellBattleAuto/Canvas/ScrollView", "戰鬥失敗！");
			// Auto pass-three wins stage 1 and loses stage 2. The loss shows a hint, and the auto
			// panel's reward shows the 3 stars earned.
			Assert.Contains("3星挑戰失敗，建議手動選擇難度", play.Show());
			Assert.Contains("[ffff00]第1關", play.Show(hell + "HellBattleAuto/Canvas/ScrollView"));
			Assert.Equal("[ffff00]3", Text(play, hell + "HellBattleAuto/Canvas/HellBattleAutoReward/LabelDesc/Star/Label"));
			// The run comes back with no life left: it ends by itself.
			play.Do("click " + hell + "HellBattleAuto/Canvas/BtnOK");
			// Coming back with no life left sends a second 33-3 with no tap, shows the
			// out-of-revives message, and hides the stage panel.
			play.WaitFor(() => Sent(play, "33-3") == 2, "the reset of a run with no life");
			Assert.Contains("復活次數已用完，自動退出闖關", play.Show());
			play.WaitFor(() => play.Find(hell + "HellBattleNormal/Bottom/BtnMysteryShop").activeSelf, "the mystery gift");
			Assert.False(play.Find(copy.TrimEnd('/')).activeSelf);

			play.Do("click " + hell + "HellBattleNormal/Bottom/BtnMysteryShop");
			string gift = hell + "HellBattleMysteryGiftPopup(Clone)/Background/DescBackground/NormalReward/";
			// The gift shows its original price 200 and its sale price 100.
			Assert.Equal("200", Text(play, gift + "OPriceLabel/Sprite/Label"));
			Assert.Equal("100", Text(play, gift + "SPriceLabel/Sprite/Label"));
			play.Do("click " + gift + "NormalGetButton");
			// Buying sends 33-14 once, destroys the popup, and hides the mystery shop button.
			play.WaitFor(() => Sent(play, "33-14") == 1 && play.Find(hell + "HellBattleMysteryGiftPopup(Clone)") == null, "the gift");
			Assert.False(play.Find(hell + "HellBattleNormal/Bottom/BtnMysteryShop").activeSelf);
		}
	}

	/// <summary>
	/// Covers the hell store: an exchange of two items, and an item locked behind a best-stars
	/// limit.
	/// </summary>
	[Fact]
	public void HellExchangeExchangesTwoOfAnItem()
	{
		using (Play play = Play.ToCity("Replies/hell-exchange.json"))
		{
			OpenFromHub(play, "Activity", "HellBattle");
			Until(play, MODULES + "HellBattle/HellBattleNormal/Bottom", "挑戰次數");
			play.Do("click " + MODULES + "HellBattle/HellBattleNormal/Border/HellStore");
			string store = MODULES + "HellStoreNew/";
			Until(play, store + "ScrollView", "英雄令");
			// The exchange currency balance, 120, is shown with its colour tags.
			Assert.Equal("[FFFF00]120[-]", Text(play, store + "TabBackground/Background/CurJuHuaLabel/Icon/ExchangeNum"));
			play.Do("click " + store + "ScrollView/ListContent/HellStoreExchangeItemRenderer(Clone)/Use");
			string window = store + "HellStoreChangeWindow(Clone)/";
			// With 120 currency the window allows at most 12 of this item.
			Assert.Equal("共可購買 [ffff00]12[-] 個", Text(play, window + "Form/Number"));
			play.Do("click " + window + "Form/Increase");
			play.Do("click " + window + "Confirm");
			play.WaitFor(() => Sent(play, "33-16") == 1, "the exchange");
			// One tap on Increase raises the amount from 1 to 2, which the 33-16 request carries.
			Assert.Contains("33-16 {\"exid\":1,\"num\":2}", play.Requests);

			// The orange tab: its item needs 30 best stars, the player has 9.
			ClickTab(play, store + "TabBackground/Grid", 2);
			// The third tab's item shows its star requirement, and its Use button is disabled
			// because the player has fewer stars.
			Assert.Equal("30", Text(play, store + "ScrollView/ListContent/HellStoreExchangeItemRenderer(Clone)/LimitLabel/Label"));
			Assert.False(play.Find(store + "ScrollView/ListContent/HellStoreExchangeItemRenderer(Clone)/Use").GetComponent<UIButton>().isEnabled);
		}
	}

	/// <summary>
	/// Covers catching a ghost, a paid refresh, an empty reward claim, and the one-key catch
	/// refused for lack of gold.
	/// </summary>
	[Fact]
	public void GhostCatchesATargetRefreshesAndChecksTheRewards()
	{
		using (Play play = Play.ToCity("Replies/ghost.json"))
		{
			OpenFromHub(play, "Training", "Ghost");
			string ghost = MODULES + "Ghost/";
			Until(play, ghost + "GhostChoose", "今日捉妖怪次數");
			Assert.Equal("今日捉妖怪次數：[00FF00]8/10[-]", Text(play, ghost + "GhostChoose/TodayTimes"));
			play.Do("click " + ghost + "GhostChoose/Grid/GhostChooseItemRenderer(Clone)");
			Until(play, ghost + "GhostChoose/TodayTimes", "7/10");
			// Catching the first choice sends 7-2 with pos 1, and the day's count drops from 8 to
			// 7.
			Assert.Contains("7-2 {\"pos\":1}", play.Requests);
			Assert.Equal("今日捉妖怪次數：[00FF00]7/10[-]", Text(play, ghost + "GhostChoose/TodayTimes"));
			Assert.Contains("獎勵[00FF00]4[-]賞金", Text(play, ghost + "GhostTarget/GhostGas"));

			play.Do("click " + ghost + "GhostChoose/Refresh");
			play.Do("click Alert/YesButton");
			// Refreshing needs confirmation and leaves two free refreshes.
			Until(play, ghost + "GhostChoose/BottomInfo/FreeLabel", "剩餘免費次數：2次");

			play.Do("click " + ghost + "GhostChoose/BottomInfo/Reward");
			Until(play, ghost + "RewardPanel/NowGas", "當前妖氣:48");
			play.Do("click " + ghost + "RewardPanel/Get");
			// With nothing claimable, Get only shows a message.
			Assert.Contains("沒有可領取的獎勵！", play.Show());
			play.Do("click " + ghost + "RewardPanel/Close");
			play.Do("click " + ghost + "GhostChoose/Ghost/OneKeyCatch");
			Until(play, "", "元寶不足");
			// The one-key catch still sends 7-7 once before the not-enough-gold message appears.
			Assert.Equal(1, Sent(play, "7-7"));
		}
	}

	/// <summary>
	/// Starts with no catches left, so the reset is tried first and refused while a reward is
	/// unclaimed.
	/// </summary>
	[Fact]
	public void GhostRefreshesAndClaimsTheExchangeThenResetsTheCatches()
	{
		using (Play play = Play.ToCity("Replies/ghost-exchange.json"))
		{
			OpenFromHub(play, "Training", "Ghost");
			string ghost = MODULES + "Ghost/";
			Until(play, ghost + "GhostChoose/TodayTimes", "0/10");
			play.Do("click " + ghost + "GhostChoose/Ghost/ResetCatchTime");
			Assert.Contains("您還有捉怪人獎勵未領取哦~", play.Show());

			play.Do("click " + ghost + "GhostChoose/BottomInfo/Reward");
			Until(play, ghost + "RewardPanel/RefreshCost", "20");
			play.Do("click " + ghost + "RewardPanel/Refresh");
			play.Do("click Alert/YesButton");
			// A paid refresh raises the next refresh cost from 20 to 40 and sends 7-6 once.
			Until(play, ghost + "RewardPanel/RefreshCost", "40");
			Assert.Contains("重新整理成功", play.Show());
			Assert.Equal(1, Sent(play, "7-6"));
			play.Do("click " + ghost + "RewardPanel/Get");
			play.WaitFor(() => play.Find("RewardPopup(Clone)") != null, "the claimed reward");
			// The first Get claims the reward with 7-5; a second Get, after the popup closes,
			// finds nothing left.
			Assert.Equal(1, Sent(play, "7-5"));
			play.Do("click RewardPopup(Clone)/Popup/Confirm");
			play.Do("wait 0.5");
			play.Do("click " + ghost + "RewardPanel/Get");
			Assert.Contains("沒有可領取的獎勵！", play.Show());
			play.Do("click " + ghost + "RewardPanel/Close");

			play.Do("click " + ghost + "GhostChoose/Ghost/ResetCatchTime");
			// The reset panel states its cost of 50. Confirming sends 7-8, restores 10 of 10
			// catches, and hides the panel.
			Assert.Contains("50", Text(play, ghost + "GhostResetCatchPanel(Clone)/Description/Desc2"));
			play.Do("click " + ghost + "GhostResetCatchPanel(Clone)/Confirm");
			Until(play, ghost + "GhostChoose/TodayTimes", "10/10");
			Assert.Equal(1, Sent(play, "7-8"));
			Assert.False(play.Find(ghost + "GhostResetCatchPanel(Clone)").activeSelf);
		}
	}

	/// <summary>
	/// Covers one hero challenge: the single fight is allowed by the tokens held, and the larger
	/// fight is refused.
	/// </summary>
	[Fact]
	public void HeroChallengeFightsOnceAndRefusesTwelveWithoutTokens()
	{
		using (Play play = Play.ToCity("Replies/hero-challenge.json"))
		{
			OpenFromHub(play, "Activity", "HeroChallance");
			string screen = MODULES + "HeroChallance/";
			Until(play, screen + "Canvas/HeroPanel", "40級開放");
			play.Do("click " + screen + "Canvas/HeroPanel/Grid/HeroChallanceItemRenderer(Clone)");
			play.Do("wait 0.5");
			string view = screen + "HeroChallanceFightView(Clone)/Background/DescBackground/NormalReward/";
			// The need label reads tokens held over tokens needed, and is green because 3 is at
			// least 1.
			Assert.Equal("[00ff00]3/1", Text(play, view + "NormalGetButton/NeedLabel"));
			Assert.Equal("Heart", play.Find(view + "Lucky/Grid/Sprite2").GetComponent<UISprite>().spriteName);
			play.Do("click " + view + "MoreGetButton");
			// The multi-fight button is refused with a message and sends nothing; the 2-24 request
			// counted below comes from the single fight.
			Assert.Contains("英雄令不夠，無法挑戰！", play.Show());
			play.Do("click " + view + "NormalGetButton");
			play.WaitFor(() => Sent(play, "2-24") == 1, "the fight request");
			// The single fight's request names the hero and a count of 1.
			Assert.Contains("2-24 {\"hero_id\":2001,\"num\":1}", play.Requests);
		}
	}

	/// <summary>
	/// Covers two hits on the boss, the kill and the next boss, the refused one-click attack, and
	/// buying an attempt.
	/// </summary>
	[Fact]
	public void DragonQuestHitsTheBossAndBuysAnAttempt()
	{
		using (Play play = Play.ToCity("Replies/dragon-quest.json"))
		{
			OpenFromHub(play, "Activity", "DragonQuest");
			string screen = MODULES + "DragonQuest/";
			Until(play, screen + "Boss/Name", "青龍神");
			Assert.Equal("5/10", Text(play, screen + "Bottom/HPProgress/Label"));
			Assert.Equal("次數：2/40", Text(play, screen + "Bottom/BtnCount/Label"));

			play.Do("click " + screen + "Boss/Body");
			// One hit takes the boss from 5 to 3 of 10; the one-second wait comes before the next
			// hit.
			Until(play, screen + "Bottom/HPProgress/Label", "3/10");
			play.Do("wait 1");
			play.Do("click " + screen + "Boss/Body");
			// The boss died: its kill reward, then the next boss with no attempts left.
			Until(play, screen + "Boss/Name", "白龍神");
			// Two 17-10 requests were sent for the two hits. The second one killed the boss, so a
			// kill reward popup is open and the next boss shows the gold price of an attempt.
			Assert.Equal(2, Sent(play, "17-10"));
			Assert.NotNull(play.Find("RewardPopup(Clone)"));
			Assert.Equal("10", Text(play, screen + "Bottom/BtnCount/Gold"));

			play.Do("click " + screen + "Bottom/BtnOneClickAttack");
			// With no attempts, the one-click attack only shows a message.
			Assert.Contains("當前次數已經用完了", play.Show());
			play.Do("click " + screen + "Bottom/BtnCount");
			play.Do("click Alert/YesButton");
			Until(play, screen + "Bottom/BtnCount/Label", "次數：1/40");
			// Buying needs confirmation, sends 17-11 once, and leaves one attempt.
			Assert.Equal(1, Sent(play, "17-11"));
		}
	}
}
