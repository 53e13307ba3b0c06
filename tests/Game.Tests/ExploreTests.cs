/*
 * Plays the exploration, training and other city screens through recorded replies, checking labels
 * and the request lines each action adds to play.Requests. Sent counts matching request lines, and
 * Last returns the newest line for a request so its JSON payload can be checked. ClickRow taps a
 * list row chosen by its bound data instead of by path. Each test opens its screen, runs a short
 * chain of actions with waits between them, and asserts both the visible result and the payload
 * sent. The mine-farm test alone calls a model directly instead of clicking.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The exploration, training-game and orphan-screen jobs, each played from the city with its own replies.
/// </summary>
public class ExploreTests
{
	private const string MODULES = "City/AnchorModule/";

	/// <summary>
	/// Counts lines equal to the request or starting with it and a space, so "15-8" never counts a
	/// "15-80 ..." line.
	/// </summary>
	private static int Sent(Play play, string request)
	{
		return Array.FindAll(play.Requests, line => line.StartsWith(request + " ") || line == request).Length;
	}

	/// <summary>
	/// Matches only lines with something after the space, and the newest one wins. With no match
	/// the result is null, and the Contains assertion that uses it fails.
	/// </summary>
	private static string Last(Play play, string request)
	{
		return Array.FindLast(play.Requests, line => line.StartsWith(request + " "));
	}

	/// <summary>Taps the row of a list whose data matches, as a finger on that row.</summary>
	private static void ClickRow(Play play, string list, Predicate<object> match)
	{
		// Compares rows by their Data object, so a test can pick a row by id without knowing its
		// place in the list; the first match is tapped and the method returns.
		foreach (UIItemRenderer row in play.Find(list).GetComponentsInChildren<UIItemRenderer>())
		{
			if (match(row.Data))
			{
				Assert.True(UICamera.Click(row.gameObject));
				return;
			}
		}
		// When no row matched, the failure carries a dump of the list.
		Assert.Fail("no such row in " + list + "\n" + play.Show(list));
	}

	[Fact]
	public void ExploreRefreshesRegionsExploresOneAndClaimsItDoubled()
	{
		using (Play play = Play.ToCity("Replies/explore.json"))
		{
			OpenFromHub(play, "Activity", "Explore");
			string screen = MODULES + "Explore/";
			string list = screen + "Content/ScrollView/Layout";
			Assert.Equal("剩餘免費重新整理次數：1", Text(play, screen + "Content/Bottom/Count"));
			Assert.Equal("今日剩餘探索次數：3", Text(play, screen + "Content/TimeCount"));
			Assert.Contains("古戰場", play.Show(list));

			// Region 3 is already explored.
			ClickRow(play, list, data => data is ExploreSearchingVO vo && vo.id == 3);
			Assert.Contains("該地區已探索", play.Show());

			// The free refresh, then a paid one that fails for want of gold.
			play.Do("click " + screen + "Content/Bottom/Update");
			play.Do("wait 0.5");
			// There are two 15-8 lines by now, the free refresh being one of them. The counter
			// label then switches to paid refreshes, priced at 20 gold.
			Assert.Equal(2, Sent(play, "15-8"));
			Assert.Equal("剩餘購買重新整理次數：2", Text(play, screen + "Content/Bottom/Count"));
			Assert.Equal("20", Text(play, screen + "Content/Bottom/Count/Gold"));
			// The paid refresh asks for confirmation first; once confirmed, it fails with 元寶不足 and
			// the 15-9 count reaches 2.
			play.Do("click " + screen + "Content/Bottom/Update");
			play.Do("click Alert/YesButton");
			play.Do("wait 0.2");
			Assert.Equal(2, Sent(play, "15-9"));
			Assert.Contains("元寶不足", play.Show());

			// Explore region 2: the hero walks, then the reward panel offers 500 exp, or x1.5 for 40 gold.
			ClickRow(play, list, data => data is ExploreSearchingVO vo && vo.id == 2);
			play.Do("click Alert/YesButton");
			play.Do("wait 0.5");
			// Starting the exploration sends 15-10 with tick 2. The map shows while the hero
			// walks, and two seconds later the reward panel is filled.
			Assert.Contains("\"tick\":2", Last(play, "15-10"));
			Assert.True(play.Find(screen + "Reward/Map").activeSelf);
			play.Do("wait 2");
			Assert.Equal("40", Text(play, screen + "Reward/Desc/DoubleBtn/Gold/Label"));
			Assert.Equal("x 1.5 倍", Text(play, screen + "Reward/Desc/Rate"));
			Assert.Equal("500", Text(play, screen + "Reward/Desc/GoodsItemRenderer/Number"));

			// Taking the 1.5x reward sends 15-10 with tick 1 and pays 500 × 1.5 = 750. The daily
			// count then drops from 3 to 2 and a rest countdown starts.
			play.Do("click " + screen + "Reward/Desc/DoubleBtn");
			play.Do("wait 0.5");
			Assert.Contains("\"tick\":1", Last(play, "15-10"));
			Assert.Equal("750", Text(play, "RewardPopup(Clone)/Popup/ScollerView/Reward/GoodsItemRenderer(Clone)/Number"));
			Assert.False(play.Find(screen + "Reward").activeSelf);
			Assert.Equal("今日剩餘探索次數：2", Text(play, screen + "Content/TimeCount"));
			Assert.StartsWith("探索隊伍休息時間：", Text(play, screen + "Content/TimeCD"));
		}
	}

	[Fact]
	public void AttributeGameClaimsATreasureBlessesFightsBuysAChestAndResets()
	{
		using (Play play = Play.ToCity("Replies/attribute-game.json"))
		{
			OpenFromHub(play, "Activity", "AttributeGame");
			string screen = MODULES + "AttributeGame/";
			string map = screen + "ViewCanvas/ScrollView/Background";
			// The map starts with a score of 10 and four route nodes, each bound to an
			// AttributeRouteVO.
			Assert.Equal("積分：10", Text(play, screen + "Background/Pnl/LabelScore"));
			Assert.Equal(4, play.Find(map).GetComponentsInChildren<AttributeGameItemRenderer>().Length);

			// The treasure node next to the cleared first node.
			ClickRow(play, map, data => data is AttributeRouteVO vo && vo.id == 2);
			play.Do("wait 0.5");
			// Claiming the treasure sends 41-4 with the route id and pays 20.
			Assert.Contains("\"route_id\":2", Last(play, "41-4"));
			Assert.Equal("20", Text(play, "RewardPopup(Clone)/Popup/ScollerView/Reward/GoodsItemRenderer(Clone)/Number"));
			play.Do("click RewardPopup(Clone)/Popup/Confirm");

			// The altar: the dear blessing fails, the other is picked and the list shows it taken.
			ClickRow(play, map, data => data is AttributeRouteVO vo && vo.id == 3);
			play.Do("wait 0.5");
			// The altar's blessing list works like this: blessing 2 fails on gold, while blessing
			// 1 sends 41-6 with its attribute id. The list is then requested again, so 41-5
			// reaches 2 and the first row shows its flag.
			string blessings = screen + "AttributeGameNatureCanvas/Background/ScrollView/ListContent";
			Assert.Contains("水之祝福", play.Show(blessings));
			ClickRow(play, blessings, data => data is AttributeNatureInfoVO vo && vo.id == 2);
			play.Do("wait 0.2");
			Assert.Contains("元寶不足", play.Show());
			ClickRow(play, blessings, data => data is AttributeNatureInfoVO vo && vo.id == 1);
			play.Do("wait 0.5");
			Assert.Contains("\"attribute_id\":1", Last(play, "41-6"));
			Assert.Equal(2, Sent(play, "41-5"));
			Assert.True(play.Find(blessings).GetComponentsInChildren<AttributeGameNatureItemRenderer>()[0].transform.Find("Background/Flag").gameObject.activeSelf);
			play.Do("click " + screen + "AttributeGameNatureCanvas/Background/BtnClose");
			play.Do("wait 0.5");

			// The mirror opponent of node 4, fought and beaten.
			ClickRow(play, map, data => data is AttributeRouteVO vo && vo.id == 4);
			play.Do("wait 0.5");
			// The node-4 panel shows the mirror opponent's level, name and a score of 20.
			string opponent = screen + "AttributeGameUserinfo/Panel/";
			Assert.Equal("Lv.30 [ffff00]鏡像劍客[-][ff7100][天下會][-]", Text(play, opponent + "Nickname"));
			Assert.Equal("積分：20", Text(play, opponent + "LabeScore"));
			play.Do("click " + opponent + "Confirm");
			play.Do("wait 0.5");
			// The replay asks for the report (20,1) and plays it; closed, the screen is back with the fight's reward.
			string finish = "Battle/BattleReportFinish(Clone)/";
			play.WaitFor(() => play.Find(finish) != null, "the replay result");
			play.Do("wait 0.2");
			// The replay's report request carries the node's battle key, ag-4. After the result is
			// confirmed the Battle root is gone and the game screen is active again.
			Assert.Contains("\"battle_key\":\"ag-4\"", Last(play, "20-1"));
			Assert.Equal("鏡像劍客", Text(play, finish + "UserInfo/RightName"));
			play.Do("click " + finish + "Confirm");
			play.Do("wait 1");
			Assert.Null(play.Find("Battle"));
			Assert.True(play.Find(screen).activeInHierarchy);
			Assert.Equal("2000", Text(play, "RewardPopup(Clone)/Popup/ScollerView/Reward/GoodsItemRenderer(Clone)/Number"));
			play.Do("click RewardPopup(Clone)/Popup/Confirm");
			// Once the 2000 reward is closed, the score reads 30 and the opponent panel is hidden.
			Assert.Equal("積分：30", Text(play, screen + "Background/Pnl/LabelScore"));
			Assert.False(play.Find(screen + "AttributeGameUserinfo").activeSelf);

			// The 20-point chest.
			play.Do("click " + screen + "Background/Pnl/BtnShop");
			play.Do("wait 0.2");
			Assert.StartsWith("個人積分：30", Text(play, screen + "AttributeGameBoxCanvas/Background/Label"));
			// Buying the 20-point chest sends 41-7 with score 20 and lowers the personal score
			// from 30 to 10.
			play.Do("click " + screen + "AttributeGameBoxCanvas/Background/Grid/AttributeGameBoxItemRenderer(Clone)/Btn");
			play.Do("wait 0.5");
			Assert.Contains("\"score\":20", Last(play, "41-7"));
			Assert.StartsWith("個人積分：10", Text(play, screen + "AttributeGameBoxCanvas/Background/Label"));

			// The free reset.
			play.Do("click " + screen + "Background/Pnl/BtnReset");
			// Reset asks for confirmation with this message. Once confirmed, one 41-8 goes out and
			// the free resets drop to 0, leaving one paid reset.
			Assert.Equal("重置將立即結束本次挑戰，你決定要重置嗎？", Text(play, "Alert/Message"));
			play.Do("click Alert/YesButton");
			play.Do("wait 0.5");
			Assert.Equal(1, Sent(play, "41-8"));
			Assert.Equal("免費重置：0  付費重置：1", Text(play, screen + "Background/Pnl/LabelReset"));
		}
	}

	[Fact]
	public void FightingShowsTheDayBoostsTogglesAutoAndListsBattlesAndReports()
	{
		using (Play play = Play.ToCity("Replies/fighting.json"))
		{
			OpenFromHub(play, "Training", "Fighting");
			string screen = MODULES + "Fighting/";
			// Opening the training fight sends 34-1 with active 1, and the screen shows today's
			// enemy and an attack bonus of +0.
			Assert.Contains("\"active\":1", Last(play, "34-1"));
			Assert.Equal("無名劍客", Text(play, screen + "Enemy/Name"));
			Assert.Equal("戰力：5600", Text(play, screen + "Enemy/Power"));
			Assert.Equal("攻擊 +0", Text(play, screen + "Me/Attribute"));

			// The first boost fails for want of gold, the second raises attack.
			play.Do("click " + screen + "Add");
			play.Do("wait 0.2");
			Assert.Contains("元寶不足", play.Show());
			Assert.Equal("加成 (0)", Text(play, screen + "Add/Label"));
			// The failed boost left the counter at 0. This second boost succeeds, raising attack
			// to +100 and the counter to 1.
			play.Do("click " + screen + "Add");
			play.Do("wait 0.2");
			Assert.Equal("攻擊 +100", Text(play, screen + "Me/Attribute"));
			Assert.Equal("加成 (1)", Text(play, screen + "Add/Label"));

			play.Do("click " + screen + "Auto");
			play.Do("wait 0.2");
			// The Auto button toggles on and its label says so.
			Assert.Equal("自動戰鬥：開", Text(play, screen + "Auto/Label"));

			// Today's two fights; the first one is replayed.
			play.Do("click " + screen + "Info");
			play.Do("wait 0.2");
			string battles = screen + "FightingTodayInfoWin/ScrollView/ListContent";
			// There are two fight rows for today, and the first row's button starts a replay.
			Assert.Equal(2, play.Find(battles).GetComponentsInChildren<FightingInfoItemRenderer>().Length);
			Assert.Contains("12:00", play.Show(battles));
			play.Do("click " + battles + "/FightingInfoItemRenderer(Clone)/Button");
			play.Do("wait 0.2");
			// The replay asks for the report (20,1), which the battle scene then plays.
			play.WaitFor(() => Sent(play, "20-1") == 1, "the report request");
			// The first fight's report key is ft-12.
			Assert.Contains("\"battle_key\":\"ft-12\"", Last(play, "20-1"));
			play.Do("click " + screen + "FightingTodayInfoWin/Background/Close");
			play.Do("wait 0.2");
			// Close removes the info window entirely, so Find returns null for it.
			Assert.Null(play.Find(screen + "FightingTodayInfoWin"));

			play.Do("click " + screen + "Mail");
			play.Do("wait 0.5");
			// Mail sends one 34-3 and lists a report of the enemy beating the player.
			Assert.Equal(1, Sent(play, "34-3"));
			Assert.Contains("無名劍客 擊敗了 Tester", play.Show(screen + "FightingTodayDescWin"));
		}
	}

	[Fact]
	public void MineFarmSendsItsFourRequestsThroughTheModel()
	{
		using (Play play = Play.ToCity("Replies/mine-farm.json"))
		{
			MineModel model = ModelManager.GetModel<MineModel>();
			// No UI is involved here. Four model calls go out back to back, and the test waits for
			// the last one, 10-4, before checking all four payloads.
			model.RequestFarmlandList(1, 2);
			model.RequestAttackFarm(1, 2, 3);
			model.RequestGiveupFarm(1, 2, 3);
			model.RequestProtectFarm(1, 2, 4);
			play.WaitFor(() => Sent(play, "10-4") == 1, "the four requests");
			// curArea reads 2, the second argument shared by all four calls.
			Assert.Equal(2, model.curArea);
			Assert.Contains("\"area_id\":2", Last(play, "10-1"));
			Assert.Contains("\"pos\":3", Last(play, "10-2"));
			Assert.Contains("\"pos\":3", Last(play, "10-3"));
			Assert.Contains("\"type\":1", Last(play, "10-4"));
		}
	}

	[Fact]
	public void CityWallOpensFromTheMoreMenuWithBothPanels()
	{
		// No reply file is passed, so the wall screen opens with only the city session.
		using (Play play = Play.ToCity())
		{
			// The wall is reached through the second level of buttons in the More menu.
			play.Do("click City/AnchorBottom/SubNavigations/More/Other");
			play.Do("wait 0.5");
			play.Do("click City/AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/Wall");
			play.Do("wait 0.5");
			string screen = MODULES + "Wall/";
			Assert.NotNull(play.Find(screen).GetComponent<WallStateViewController>());
			Assert.NotNull(play.Find(screen + "FriendDefend").GetComponent<WallFriendDefendController>());
			// FastConfirm accepts a click, and with the wall open the More sub-menu is hidden.
			Assert.True(UICamera.Click(play.Find(screen + "WallDesc/Repair/FastConfirm")));
			Assert.False(play.Find("City/AnchorBottom/SubNavigations/More/OtherNavigations").activeSelf);
		}
	}

	[Fact]
	public void ExploreMapExploresAnAreaAnswersAMeetingReadsTotalsAndFinishes()
	{
		using (Play play = Play.ToCity("Replies/explore-map.json"))
		{
			play.Do("click City/AnchorBottom/SubNavigations/More/Other");
			play.Do("click City/AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/ExploreMap");
			play.Do("wait 0.5");
			string screen = MODULES + "ExploreMap/";
			// Area 2 is shown on the map and area 3 is hidden.
			Assert.True(play.Find(screen + "Nodes/2").activeSelf);
			Assert.False(play.Find(screen + "Nodes/3").activeSelf);

			// Area 1, explored for two hours.
			play.Do("click " + screen + "Nodes/1");
			play.Do("wait 0.2");
			Assert.Equal("青石嶺", Text(play, screen + "Node/Name"));
			play.Do("click " + screen + "Node/Explore");
			play.Do("wait 0.2");
			Assert.Equal("探索2小時     20", Text(play, screen + "TimeSelector/Time2/Label"));
			play.Do("click " + screen + "TimeSelector/Time2");
			play.Do("wait 0.3");
			// Choosing the two-hour option sends 15-2 with area 1 and cost_id 7200. The area view
			// then fills with an ability of 8000, a Special count of 2 and the event log.
			Assert.Contains("\"area_id\":1,\"cost_id\":7200", Last(play, "15-2"));
			string area = screen + "Area/";
			Assert.Equal("8000", Text(play, area + "Ability/Label"));
			Assert.Equal("2", Text(play, area + "ButtonGroup/Special/Number"));
			Assert.Contains("你在山洞裡發現了一個寶箱。", Text(play, area + "Description/ScrollView/Label"));
			Assert.Contains("[ff0000]山賊[-]死亡", Text(play, area + "Description/ScrollView/Label"));

			// Refreshing the map fails here with 元寶不足.
			play.Do("click " + area + "Map/Panel/Refresh");
			play.Do("wait 0.2");
			Assert.Contains("元寶不足", play.Show());

			// The first meeting, answered with its first choice.
			play.Do("click " + area + "ButtonGroup/Special");
			play.Do("wait 0.2");
			Assert.Contains("神秘商人", play.Show(screen + "Meeting"));
			// Answering the merchant meeting with choice 1 sends 15-4 with idx 1 and answer 1. It
			// also lowers the Special count from 2 to 1 and shows a reward popup.
			play.Do("click " + screen + "Meeting/ScrollView/Layout/ExploreMeetRender(Clone)/Button");
			play.Do("wait 0.2");
			Assert.Equal("救助他", Text(play, screen + "ExploreMeetSelector(Clone)/Select1/Label"));
			play.Do("click " + screen + "ExploreMeetSelector(Clone)/Select1");
			play.Do("wait 0.3");
			Assert.Contains("\"idx\":1,\"answer_id\":1", Last(play, "15-4"));
			Assert.Equal("1", Text(play, area + "ButtonGroup/Special/Number"));
			Assert.Contains("RewardPopup", play.Show());

			play.Do("click " + area + "ButtonGroup/Total");
			play.Do("wait 0.3");
			// Total reports two explorations, and Report opens the report list.
			Assert.Contains("共進行了[ff7700]2[-]次探索", Text(play, screen + "Total/ScrollView/Common/Label"));
			play.Do("click " + screen + "Total/Report");
			play.Do("wait 0.3");
			Assert.Contains("山賊王", play.Show(screen + "Report"));

			// The next event is due: the exploration is over and can be finished.
			play.Do("wait 3");
			// After three more seconds a second 15-1 has gone out and the log contains 探索結束.
			// Finish then sends one 15-7 and hides the area view.
			Assert.Equal(2, Sent(play, "15-1"));
			Assert.Contains("探索結束", Text(play, area + "Description/ScrollView/Label"));
			play.Do("click " + area + "ButtonGroup/Finish");
			play.Do("wait 0.5");
			Assert.Equal(1, Sent(play, "15-7"));
			Assert.False(play.Find(screen + "Area").activeSelf);
		}
	}
}
