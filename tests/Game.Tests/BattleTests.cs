/*
 * Drives the game through recorded server replies to check each kind of battle from the player's
 * side. Each test opens a Play session at the city, or at login, with one or more reply files,
 * clicks UI objects by hierarchy path, and then checks both the scene objects and the list of
 * requests sent. The tests share two path constants and two helpers: one finds a fighter card by
 * its stacked name, the other waits for the idle stage title. Each Play is disposed through using.
 * Most fights are checked to leave BattleModel.Type at None once they close. The Engine collection
 * keeps these tests from running in parallel with other tests in that collection.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle scene, the idle battle in the city, the orphan battle modes and the new-player guide.
/// </summary>
[Collection("Engine")]
public class BattleTests
{
	/// <summary>
	/// Root object of the battle scene; tests treat Find returning null for it as "no fight is
	/// open".
	/// </summary>
	private const string BATTLE = "Battle";
	/// <summary>
	/// Prefix for the idle-battle foreground; the trailing slash lets child paths be appended
	/// directly.
	/// </summary>
	private const string HANG_UP = "City/AnchorHangUp/Foreground/";

	/// <summary>
	/// Searches every half-body render under the battle root and returns the first whose nickname,
	/// with its newlines removed, equals name, or null if none does. Find(BATTLE) returns null once
	/// the scene is gone, so this may only be called while a fight is open.
	/// </summary>
	private static UIBattleHalfBodyRender Card(Play play, string name)
	{
		// Card names read vertically, one character a line.
		return play.Find(BATTLE).GetComponentsInChildren<UIBattleHalfBodyRender>().FirstOrDefault(c => c.nickname.text.Replace("\n", "") == name);
	}

	// The stage list (42,1) comes after the city's other replies.
	private static void WaitForStage(Play play)
	{
		// The stage title only reads the first stage once the stage-list reply has been applied,
		// so tests use it as the point where the idle battle is ready to be clicked.
		play.WaitFor(() => play.Find(HANG_UP + "Top/Title/Label").GetComponent<UILabel>().text == "第1關", "the idle-battle stage");
	}

	/// <summary>
	/// Boss fight from the idle stage: request, four cards, three rounds, rewards, then an
	/// automatic close.
	/// </summary>
	[Fact]
	public void BattlePlaybackReplaysTheStageBossFightAndShowsTheResult()
	{
		// The hang-up replies set up the stage; the playback replies supply the scripted fight.
		using (Play play = Play.ToCity("Replies/hangup.json", "Replies/battle-playback.json"))
		{
			WaitForStage(play);
			// StartBoss sends a 42-2 request before the battle scene appears.
			play.Do("click " + HANG_UP + "Bottom/StartBoss");
			play.WaitFor(() => play.Find(BATTLE) != null, "the battle scene");
			Assert.Contains(play.Requests, r => r.StartsWith("42-2"));
			// The short wait lets the cards spawn: two of ours plus the two bandits make four.
			play.Do("wait 0.2");
			Assert.Equal(4, play.Find(BATTLE).GetComponentsInChildren<UIBattleHalfBodyRender>().Length);

			// The three rounds: both bandits fall, the first card (named after its player) keeps 800 of 1000 HP.
			play.WaitFor(() => play.Find(BATTLE + "/HandUpBattleNormalFinish(Clone)") != null, "the result banner");
			// Lets the round label settle after the banner appears before it is read.
			play.Do("wait 0.2");
			// The label shows the last round played out of the round limit, 3 of 30, with the
			// spacing kept exactly.
			Assert.Equal("回合:   3/30", play.Find(BATTLE + "/Foreground/Top/Reward/Round").GetComponent<UILabel>().text);
			Assert.All(play.Find(BATTLE + "/Battleground/Scene/Enemy").GetComponentsInChildren<UIBattleHalfBodyRender>(), c => Assert.True(c.Dead));
			// The bar value is HP over max HP: 800 / 1000 = 0.8, compared to two decimal places.
			Assert.Equal(0.8f, Card(play, "Tester").hpProgressBar.value, 2);
			Assert.False(Card(play, "張飛").Dead);
			Assert.Contains("銀兩 +800", play.Show(BATTLE));

			// The stage list was asked for again with the fight; the banner confirms by itself and the fight ends.
			Assert.Contains(play.Requests.SkipWhile(r => !r.StartsWith("42-2")), r => r.StartsWith("42-1"));
			// No click is made; the three seconds let the banner confirm by itself and the scene
			// close.
			play.Do("wait 3");
			Assert.Null(play.Find(BATTLE));
			// Closing the scene must also reset the battle model, or the next fight would start
			// from a stale type.
			Assert.Equal(BattleType.None, ModelManager.GetModel<BattleModel>().Type);
		}
	}

	/// <summary>
	/// Dungeon fight reached by the player's path: chapter, map point, fight window, wave, result
	/// panel.
	/// </summary>
	[Fact]
	public void DungeonStageFightPlaysItsWaveAndShowsTheNormalResult()
	{
		using (Play play = Play.ToCity("Replies/dungeon-normal.json", "Replies/dungeon-fight.json"))
		{
			// Map path with a trailing slash so window and point paths can be appended.
			string map = "City/AnchorModule/Dungeon/DungeonMap(Clone)/";
			// Each step waits for the next screen, because clicks on objects not yet spawned would
			// find nothing.
			Play.OpenDungeons(play);
			play.WaitFor(() => play.Find("City/AnchorModule/Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)") != null, "the chapters");
			play.Do("click City/AnchorModule/Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)");
			play.WaitFor(() => play.Find(map + "ScrollView/Map/Cpoint(Clone)") != null, "the chapter map");
			play.Do("click " + map + "ScrollView/Map/Cpoint(Clone)");
			play.WaitFor(() => play.Find(map + "DungeonFightSelect(Clone)/NodeFightSelect/0/Fight") != null, "the fight window");
			play.Do("click " + map + "DungeonFightSelect(Clone)/NodeFightSelect/0/Fight");
			// The wave banner names the enemy wave and counts waves; "1/1" means the first of a
			// single wave.
			play.WaitFor(() => play.Find(BATTLE + "/BattleProgress(Clone)") != null, "the wave banner");
			Assert.Equal("黃巾兵", play.Find(BATTLE + "/BattleProgress(Clone)/Title").GetComponent<UILabel>().text);
			Assert.Equal("1/1", play.Find(BATTLE + "/BattleProgress(Clone)/Value").GetComponent<UILabel>().text);

			// The wave is asked for with the lineup the challenge gave; both bandits fall and the victory panel counts up.
			string finish = BATTLE + "/BattleNormalFinish(Clone)/";
			play.WaitFor(() => play.Find(finish) != null, "the result panel");
			// The wave request must carry the lineup (a1, a2) and the dungeon, NPC and wave
			// numbers; the whole string is compared, so key order matters.
			Assert.Contains("4-2 {\"a1\":2001,\"a2\":2002,\"dungeon_id\":1,\"npc_id\":10101,\"type_army\":1,\"wave\":1,\"token\":\"\"}", play.Requests);
			Assert.All(play.Find(BATTLE + "/Battleground/Scene/Enemy").GetComponentsInChildren<UIBattleHalfBodyRender>(), c => Assert.True(c.Dead));
			// The victory values count up, so the test waits a second before reading the final
			// figures.
			play.Do("wait 1");
			Assert.True(play.Find(finish + "Victory").activeSelf);
			Assert.Equal("300", play.Find(finish + "Victory/Reward/Silver/Value").GetComponent<UILabel>().text);
			Assert.Equal("60", play.Find(finish + "Victory/Reward/Exp/Value").GetComponent<UILabel>().text);
			Assert.Contains("將魂", play.Show(finish + "Victory/Spoils"));
			play.Do("click " + finish + "Victory/Confirm");
			play.Do("wait 1");
			Assert.Null(play.Find(BATTLE));
			// Confirming closes the fight and returns to the chapter map, which must still be
			// active.
			Assert.True(play.Find(map).activeInHierarchy);
		}
	}

	/// <summary>
	/// Arena challenge from the list: player bar, drag-result card draw, then the rank-swap effect
	/// and a refreshed list.
	/// </summary>
	[Fact]
	public void ArenaFightShowsBothPlayersAndDrawsACardOnTheDragResult()
	{
		using (Play play = Play.ToCity("Replies/arena.json"))
		{
			// Fought as a player does: 甲 (rank 11) is challenged from the Arena screen's list.
			Play.OpenFromHub(play, "Activity", "Arena");
			// The rival row is picked by its data's userid, not by its position, so list order
			// does not matter.
			UIItemRenderer rival = play.Find("City/AnchorModule/Arena/ScrollView/ListContent").GetComponentsInChildren<UIItemRenderer>()
				.First(row => (row.Data as ArenaDefianterInfoValue)?.userid == 20001);
			// The click goes straight to the row's DareBtn object; the returned value is asserted
			// true.
			Assert.True(UICamera.Click(rival.transform.Find("DareBtn").gameObject));
			play.WaitFor(() => play.Find(BATTLE + "/BattleUserInfo(Clone)") != null, "the players' bar");
			play.Do("wait 0.1");
			// The challenge request carries the rival's rank (order_num 11) and user id.
			Assert.Contains("14-6 {\"order_num\":11,\"opponentid\":20001}", play.Requests);
			Assert.Equal("甲", play.Find(BATTLE + "/BattleUserInfo(Clone)/Right/Nickname").GetComponent<UILabel>().text);
			// The left sprite is shown and the right one is hidden, which the test checks as fixed
			// for this fight.
			Assert.True(play.Find(BATTLE + "/BattleUserInfo(Clone)/Left/Sprite").activeSelf);
			Assert.False(play.Find(BATTLE + "/BattleUserInfo(Clone)/Right/Sprite").activeSelf);

			// The drag-result panel replaces the normal finish panel for arena fights.
			string finish = BATTLE + "/BattleDragFinish(Clone)/";
			play.WaitFor(() => play.Find(finish) != null, "the result panel");
			play.Do("wait 0.5");
			Assert.True(play.Find(finish + "Victory").activeSelf);
			Assert.Equal("50000", play.Find(finish + "UserInfo/RightAbility").GetComponent<UILabel>().text);
			// Confirm waits for a card to be drawn; the drawn card shows the fight's silver.
			Assert.False(play.Find(finish + "Button/Confirm").GetComponent<UIButton>().isEnabled);
			// Drawing card Item2 is what enables Confirm; the wait lets its flip finish.
			play.Do("click " + finish + "Victory/Items/Item2");
			play.Do("wait 1");
			// The drawn card shows the fight's silver, 1100.
			Assert.Equal("1100", play.Find(finish + "Victory/Items/Item2/Face/GoodsItemRenderer/Number").GetComponent<UILabel>().text);
			play.Do("click " + finish + "Button/Confirm");
			play.Do("wait 1");
			Assert.Null(play.Find(BATTLE));
			Assert.Equal(BattleType.None, ModelManager.GetModel<BattleModel>().Type);

			// The better rank taken: the swap effect shows 甲's rank 11, then the challengers are asked again.
			string effect = "City/AnchorModule/Arena/ArenaEffect(Clone)/Animation/";
			// The level label keeps its colour markup; the rank value 11 sits inside the green
			// tags.
			Assert.Equal("[ffff00]排名:[-][00ff00]11[-]", Play.Text(play, effect + "Level"));
			Assert.Equal("甲", Play.Text(play, effect + "EnemyBody/Label"));
			// Counts the 14-1 requests before the effect closes, so that the check after the wait
			// proves exactly one more is sent when it does.
			int asked = play.Requests.Count(r => r.StartsWith("14-1 "));
			play.Do("wait 3");
			Assert.Null(play.Find("City/AnchorModule/Arena/ArenaEffect(Clone)"));
			Assert.Equal(asked + 1, play.Requests.Count(r => r.StartsWith("14-1 ")));
		}
	}

	/// <summary>
	/// Report replay: the first request is refused as expired; the second plays the fight and
	/// closes back to the reports.
	/// </summary>
	[Fact]
	public void ReportReplayIsRefusedOnceThenPlaysAndClosesBackToTheReports()
	{
		using (Play play = Play.ToCity("Replies/fighting.json", "Replies/battle-report.json"))
		{
			// Report window path; it must still be active after the replay closes.
			string reports = "City/AnchorModule/Fighting/FightingTodayInfoWin/";
			string replay = reports + "ScrollView/ListContent/FightingInfoItemRenderer(Clone)/Button";
			play.Do("click City/AnchorBottom/Navigations/Training");
			play.Do("wait 0.5");
			// The training row is chosen by its data's module name, not by position.
			UIItemRenderer row = play.Find("City/AnchorModule/Training").GetComponentsInChildren<UIItemRenderer>().First(r => (r.Data as TrainningValue)?.module == "Fighting");
			Assert.True(UICamera.Click(row.transform.Find("Image").gameObject));
			play.Do("wait 0.5");
			play.Do("click City/AnchorModule/Fighting/Info");
			play.Do("wait 0.2");

			// The report has expired: the message shows and no battle opens.
			play.Do("click " + replay);
			// Gives the refusal time to arrive and show its message.
			play.Do("wait 0.5");
			// The expired-report message shows and no battle scene opens.
			Assert.Contains("戰報已過期", play.Show());
			Assert.Null(play.Find(BATTLE));
			Assert.Equal(BattleType.None, ModelManager.GetModel<BattleModel>().Type);

			// Asked again, the 12:00 fight is replayed: 無名劍客 falls and the report panel names both sides.
			play.Do("click " + replay);
			// Result user-info path on the report panel; it names both sides.
			string finish = BATTLE + "/BattleReportFinish(Clone)/UserInfo/";
			play.WaitFor(() => play.Find(finish) != null, "the report result");
			play.Do("wait 0.2");
			// Both clicks send the same 20-1 request for key ft-12, so the count is 2: the refusal
			// does not stop the player asking again.
			Assert.Equal(2, play.Requests.Count(r => r == "20-1 {\"battle_key\":\"ft-12\"}"));
			Assert.True(Card(play, "無名劍客").Dead);
			// Tester ends at 70% HP, 0.7 to two decimal places.
			Assert.Equal(0.7f, Card(play, "Tester").hpProgressBar.value, 2);
			Assert.Equal("無名劍客", play.Find(finish + "RightName").GetComponent<UILabel>().text);
			Assert.Equal("5600", play.Find(finish + "RightAbility").GetComponent<UILabel>().text);
			// The left side, ours, is shown as the winner.
			Assert.Equal("勝", play.Find(finish + "LeftResult").GetComponent<UILabel>().text);
			play.Do("click " + BATTLE + "/BattleReportFinish(Clone)/Confirm");
			play.Do("wait 1");
			Assert.Null(play.Find(BATTLE));
			Assert.True(play.Find(reports).activeInHierarchy);
			Assert.Equal(BattleType.None, ModelManager.GetModel<BattleModel>().Type);
		}
	}

	/// <summary>
	/// Idle stage display and countdown, then a single daily fast hang-up followed by a refusal
	/// made on the client.
	/// </summary>
	[Fact]
	public void HangUpShowsTheStageAndFastHangUpRewardsOnceThenRefusesAtTheLimit()
	{
		using (Play play = Play.ToCity("Replies/hangup.json"))
		{
			WaitForStage(play);
			// Box progress reads 2 of 5 stages.
			Assert.Equal("2/5", play.Find(HANG_UP + "Center/Progress/Label").GetComponent<UILabel>().text);
			// The countdown starts at 600 seconds.
			Assert.Equal("下次遇敵：600s", play.Find(HANG_UP + "Top/NextTime/Label").GetComponent<UILabel>().text);
			play.Do("wait 2");
			// After 2 seconds it reads 598 or 599; checking only the "59" prefix tolerates frame
			// timing.
			Assert.StartsWith("下次遇敵：59", play.Find(HANG_UP + "Top/NextTime/Label").GetComponent<UILabel>().text);

			play.Do("click " + HANG_UP + "Bottom/FastHangUp");
			play.Do("click HandUpFastHangUpPopup(Clone)/Bottom/Confirm");
			play.WaitFor(() => play.Find("HangUpFastRewardPopup(Clone)") != null, "the fast hang-up report");
			// Confirming the popup sends one 42-4 request.
			Assert.Contains(play.Requests, r => r.StartsWith("42-4"));
			play.Do("wait 0.2");
			// The two silver entries are merged: two rewards.
			Assert.Equal(2, play.Find("HangUpFastRewardPopup(Clone)").GetComponentsInChildren<UIGoodsItemRenderer>().Length);
			// Closes the report so the button can be pressed again.
			play.Do("click HangUpFastRewardPopup(Clone)/Popup/Confirm");

			// VIP 0 has one fast hang-up a day: the second is refused before any request.
			play.Do("click " + HANG_UP + "Bottom/FastHangUp");
			play.Do("click HandUpFastHangUpPopup(Clone)/Bottom/Confirm");
			play.Do("wait 1");
			// Single proves the refusal happened without a second 42-4 request.
			Assert.Single(play.Requests, r => r.StartsWith("42-4"));
			Assert.Contains("快速掛機次數已達上限", play.Show());
		}
	}

	/// <summary>
	/// Offline gains: spoils 3, soul 1500, silver 3000, each read from its top-bar label.
	/// </summary>
	[Fact]
	public void HangUpShowsTheOfflineSpoilsExpAndSilver()
	{
		using (Play play = Play.ToCity("Replies/hangup.json", "Replies/hangup-offline.json"))
		{
			WaitForStage(play);
			Assert.Equal("3", play.Find(HANG_UP + "Top/Spoils/Label").GetComponent<UILabel>().text);
			Assert.Equal("1500", play.Find(HANG_UP + "Top/Soul/Label").GetComponent<UILabel>().text);
			Assert.Equal("3000", play.Find(HANG_UP + "Top/Silver/Label").GetComponent<UILabel>().text);
		}
	}

	/// <summary>
	/// Countdown expiry starts an idle fight inside the city, not in the battle scene.
	/// </summary>
	[Fact]
	public void HangUpTimerRunsOutAndTheIdleFightPlaysInTheCity()
	{
		using (Play play = Play.ToCity("Replies/hangup.json", "Replies/hangup-fight.json"))
		{
			string view = "City/AnchorHangUp/HandUpBattleView(Clone)";
			WaitForStage(play);
			// The silver is read before the fight so the drop can be checked as a difference.
			string silver = play.Find(HANG_UP + "Top/Silver/Label").GetComponent<UILabel>().text;
			play.WaitFor(() => play.Find(view) != null, "the idle fight");
			Assert.Contains(play.Requests, r => r.StartsWith("42-6"));
			// The countdown is hidden while the idle fight runs.
			Assert.False(play.Find(HANG_UP + "Top/NextTime").activeSelf);

			// Our hero walks up to the bandit and beats him; the silver drop reaches the top bar and the fight ends.
			play.WaitFor(() => play.Find(view + "/HandUpBattleFinish(Clone)") != null, "the victory banner");
			Assert.True(play.Find(view + "/Battleground/Scene/Enemy").GetComponentInChildren<UIBattleHalfBodyRender>().Dead);
			play.Do("wait 3");
			Assert.Null(play.Find(view));
			// The bandit's drop adds 500 to the silver read before the fight.
			Assert.Equal((int.Parse(silver) + 500).ToString(), play.Find(HANG_UP + "Top/Silver/Label").GetComponent<UILabel>().text);
			// A new 600-second countdown starts once the fight ends.
			Assert.StartsWith("下次遇敵：59", play.Find(HANG_UP + "Top/NextTime/Label").GetComponent<UILabel>().text);
			Assert.True(play.Find(HANG_UP + "Top/NextTime").activeSelf);
			// The model must leave its in-battle state, or fast hang-up would stay blocked; the
			// popup opening proves it is not blocked.
			Assert.False(ModelManager.GetModel<HandUpModel>().IsInBattle);
			play.Do("click " + HANG_UP + "Bottom/FastHangUp");
			Assert.NotNull(play.Find("HandUpFastHangUpPopup(Clone)"));
		}
	}

	/// <summary>
	/// Box claim at a full bar, star collection, then a sweep refused once and sent again.
	/// </summary>
	[Fact]
	public void HangUpClaimsTheStageBoxCollectsStarsAndSweeps()
	{
		using (Play play = Play.ToCity("Replies/hangup.json", "Replies/hangup-box.json"))
		{
			// This reply set starts at stage 5, so WaitForStage (stage 1) cannot be used here.
			play.WaitFor(() => play.Find(HANG_UP + "Top/Title/Label").GetComponent<UILabel>().text == "第5關", "the idle-battle stage");
			Assert.Equal("5/5", play.Find(HANG_UP + "Center/Progress/Label").GetComponent<UILabel>().text);
			play.Do("click " + HANG_UP + "Center/Box");
			string box = "HandUpBoxRewardPopup(Clone)/";
			Assert.Equal("第5關獎勵", play.Find(box + "Tips").GetComponent<UILabel>().text);
			Assert.Equal(2, play.Find(box + "ScrollView").GetComponentsInChildren<UIGoodsItemRenderer>().Length);
			play.Do("click " + box + "Bottom/GetReward");
			// Claiming resets the box bar, 5/5 to 1/5.
			play.WaitFor(() => play.Find(HANG_UP + "Center/Progress/Label").GetComponent<UILabel>().text == "1/5", "the box bar after the claim");
			// The claim names the stage box by gid.
			Assert.Contains("42-5 {\"gid\":661005}", play.Requests);
			Assert.Contains("5000", play.Show("RewardPopup(Clone)"));
			play.Do("click RewardPopup(Clone)/Popup/Confirm");

			// Four stars against the three of step 1: the free reward, then step 2 needs six.
			play.Do("click " + HANG_UP + "Top/CollectStarButton");
			string stars = "City/AnchorHangUp/DungeonCollectStar(Clone)/Background/";
			// Four stars held against step 1's three.
			Assert.Equal("4/3", play.Find(stars + "Stars").GetComponent<UILabel>().text);
			play.Do("click " + stars + "Get");
			// After the claim the next step needs six, so the label reads 4/6.
			play.WaitFor(() => play.Find(stars + "Stars").GetComponent<UILabel>().text == "4/6", "the next star step");
			// The free claim sends star 3 with is_gold 0.
			Assert.Contains("4-19 {\"star\":3,\"is_gold\":0}", play.Requests);
			// The gold claim is disabled at this step.
			Assert.False(play.Find(stars + "GetGold").GetComponent<UIButton>().isEnabled);
			play.Do("click RewardPopup(Clone)/Popup/Confirm");
			play.Do("click " + stars + "Close");

			// The quick battle (level 41): refused once, then five sweeps.
			play.Do("click " + HANG_UP + "Center/Mopup");
			// The first five-sweep is refused by the server with the insufficient-stamina message;
			// the alert must be dismissed before retrying.
			play.Do("click HandUpMopupPopup(Clone)/Bottom/MopupFive");
			play.Do("wait 0.5");
			Assert.Contains("體力不足", play.Show());
			play.Do("click Alert/YesButton");
			play.Do("click " + HANG_UP + "Center/Mopup");
			play.Do("click HandUpMopupPopup(Clone)/Bottom/MopupFive");
			play.WaitFor(() => play.Find("RewardPopup(Clone)") != null, "the sweep rewards");
			// Both attempts send the same 42-3 request with num 5.
			Assert.Equal(2, play.Requests.Count(r => r == "42-3 {\"num\":5}"));
			Assert.Contains("掃蕩獎勵", play.Show("RewardPopup(Clone)"));
			Assert.Contains("7000", play.Show("RewardPopup(Clone)"));
		}
	}

	/// <summary>
	/// Fight modes started straight from BattleModel rather than from a screen.
	/// </summary>
	[Fact]
	public void OrphanBattlesPlayAPeachGardenFightAndReportARefusedDiaodaFight()
	{
		using (Play play = Play.ToCity("Replies/orphan-battles.json"))
		{
			BattleModel model = ModelManager.GetModel<BattleModel>();
			// The peach-garden fight starts from a value carrying region, page and page position.
			model.StartBattle(new BattlePeentoValue { region_id = 1, page_id = 2, page_pos = 3 });
			play.WaitFor(() => play.Find(BATTLE + "/BattlePeentoFinish(Clone)") != null, "the peach-garden result");
			play.Do("wait 0.2");
			// The request carries the same page position, 3.
			Assert.Contains(play.Requests, r => r.StartsWith("30-2") && r.Contains("\"page_pos\":3"));
			Assert.All(play.Find(BATTLE + "/Battleground/Scene/Enemy").GetComponentsInChildren<UIBattleHalfBodyRender>(), c => Assert.True(c.Dead));
			// The victory light is shown on the peach-garden result.
			Assert.True(play.Find(BATTLE + "/BattlePeentoFinish(Clone)/Background/Light").activeInHierarchy);
			play.Do("click " + BATTLE + "/BattlePeentoFinish(Clone)/Button/Confirm");
			play.Do("wait 1");
			Assert.Null(play.Find(BATTLE));

			// The refused Diaoda fight sends 18-4, shows the limit message, opens no scene and
			// leaves the type at None.
			model.StartDiaodaBattle();
			play.Do("wait 1");
			Assert.Contains(play.Requests, r => r.StartsWith("18-4"));
			Assert.Contains("今日挑戰次數已用完", play.Show());
			Assert.Null(play.Find(BATTLE));
			Assert.Equal(BattleType.None, model.Type);
		}
	}

	/// <summary>
	/// Guide for the first boss fight: dialogue, mask, arrow, saved step, then a pointer to the
	/// shop.
	/// </summary>
	[Fact]
	public void TutorialTeachesTheStageBossFightAndSavesItsStep()
	{
		// The tutorial reply file turns the guide on over the same stage and fight as the playback
		// test.
		using (Play play = Play.ToCity("Replies/hangup.json", "Replies/battle-playback.json", "Replies/tutorial.json"))
		{
			const string GUIDE = "City/AnchorModule/Guide";
			string talker = GUIDE + "/Talker/Description";
			WaitForStage(play);
			Assert.Contains("主公，前方有山賊出沒！", play.Find(talker).GetComponent<UILabel>().text);
			// Each click on the guide advances one dialogue line.
			play.Do("click " + GUIDE);
			Assert.Contains("這裡是掛機戰場，會自動為你戰鬥。", play.Find(talker).GetComponent<UILabel>().text);
			// The mask over the idle stage is shown while the guide explains it.
			Assert.True(play.Find(HANG_UP + "Mask").activeSelf);
			play.Do("click " + GUIDE);
			play.Do("click " + GUIDE);
			// The boss button is pointed at; pressing it starts the fight and saves step 1005.
			Assert.True(play.Find(GUIDE + "/Arrow").activeSelf);
			play.Do("click " + HANG_UP + "Bottom/StartBoss");
			// The talker object can be missing while the battle loads, so it is null-checked
			// before its text is read.
			play.WaitFor(() => play.Find(talker) != null && play.Find(talker).GetComponent<UILabel>().text.Contains("哪裡來的小子，敢闖我的山寨！"), "the bandit's line");
			// Pressing the boss button saves guide step 1005.
			Assert.Contains(play.Requests, r => r.StartsWith("1-4") && r.Contains("\"step_id\":1005"));
			play.Do("click " + GUIDE);
			// The victory line is waited for only once the talker is active again in the
			// hierarchy.
			play.WaitFor(() => play.Find(talker).activeInHierarchy && play.Find(talker).GetComponent<UILabel>().text.Contains("大獲全勝！去商城招募更多武將吧。"), "the victory line");
			Assert.Null(play.Find(BATTLE));
			play.Do("click " + GUIDE);
			// Next: the shop button is pointed at.
			Assert.True(play.Find(GUIDE + "/Arrow").activeSelf);
		}
	}

	/// <summary>
	/// From login: the opening subtitle, the scripted first battle, the story page, then the first
	/// city line.
	/// </summary>
	[Fact]
	public void TutorialPlaysTheOpeningStoryAndTheFirstScriptedBattle()
	{
		// Play.Start begins at the login screen, unlike ToCity.
		using (Play play = Play.Start("Replies/tutorial-opening.json"))
		{
			string talker = "Guide/Talker/Description";
			// Waits until the talker is visible and contains the line, then clicks the guide to go
			// on; the line also names the wait.
			System.Action<string> talk = line =>
			{
				play.WaitFor(() => play.Find(talker) != null && play.Find(talker).activeInHierarchy && play.Find(talker).GetComponent<UILabel>().text.Contains(line), line);
				play.Do("click Guide");
			};
			play.Do("click Login/Bottom/EnterButton");
			play.WaitFor(() => play.Find("Guide/Animation/Label") != null && play.Find("Guide/Animation/Label").GetComponent<UILabel>().text == "東漢末年，天下大亂。", "the opening subtitle");
			talk("山賊來襲，隨我迎戰！");
			talk("趙雲在此，願助主公一臂之力！");
			Assert.NotNull(Card(play, "Tester"));
			Assert.NotNull(Card(play, "趙雲"));
			talk("人多又如何，給我上！");
			talk("怒氣已滿，施放技能吧！");
			// The battle ends and the story page types out its lines; Skip closes it and the guide goes on to the city.
			play.WaitFor(() => play.Find("GuideStoryPopup(Clone)/Grid/Line2") != null && play.Find("GuideStoryPopup(Clone)/Grid/Line2").GetComponent<UILabel>().text.EndsWith("逐鹿天下！"), "the story page");
			// The battle scene is gone by the time the story page shows.
			Assert.Null(play.Find(BATTLE));
			play.Do("click GuideStoryPopup(Clone)/Skip");
			talk("主公，前方有山賊出沒！");
			// Keeps only the 1-4 and 1-5 requests in send order and reduces each to its first
			// three characters plus the step_id or wave number; a request containing step_id":1002
			// becomes "1-4 1002". Guide saves and wave requests are therefore checked as a single
			// interleaved sequence.
			Assert.Equal(new[] { "1-4 1002", "1-4 1003", "1-5 1", "1-5 2", "1-4 1004", "1-5 3" }, play.Requests.Where(r => r.StartsWith("1-4") || r.StartsWith("1-5"))
				.Select(r => r.Substring(0, 3) + " " + System.Text.RegularExpressions.Regex.Match(r, "(step_id|wave)\":(\\d+)").Groups[2].Value));
		}
	}
}
