using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of player against player, and friends (issue 21), each played from the city with the player of
/// Replies/pvp.json and the job's own replies.
/// </summary>
public class PvpTests
{
	private const string MODULES = "City/AnchorModule/";

	private static Play ToCity(string replies)
	{
		Play play = Play.Start("Replies/pvp.json", replies);
		play.Do("wait 1");
		Tap(play, "Login/Bottom/EnterButton");
		play.WaitFor(() => play.Find("City") != null, "the city");
		play.Do("wait 1");
		return play;
	}

	/// <summary>Opens the Activity list from the city and taps the row of the module.</summary>
	private static Play ToActivity(string replies, string module)
	{
		Play play = ToCity(replies);
		Tap(play, "City/AnchorBottom/Navigations/Activity");
		ClickRow<ActivityValue>(play, MODULES + "Activity", data => data.module == module, "Image");
		return play;
	}

	/// <summary>Taps a node and lets the reply come.</summary>
	private static void Tap(Play play, string path)
	{
		play.Do("click " + path);
		play.Do("wait 0.5");
	}

	private static int Sent(Play play, string request)
	{
		return Array.FindAll(play.Requests, line => line.StartsWith(request + " ")).Length;
	}

	private static string Last(Play play, string request)
	{
		return Array.FindLast(play.Requests, line => line.StartsWith(request + " "));
	}

	/// <summary>Taps a node (or the row itself) of the first row under the path whose data matches.</summary>
	private static void ClickRow<T>(Play play, string list, Predicate<T> match, string node = null)
	{
		foreach (UIItemRenderer row in play.Find(list).GetComponentsInChildren<UIItemRenderer>())
		{
			if (row.Data is T data && match(data))
			{
				Assert.True(UICamera.Click(node == null ? row.gameObject : row.transform.Find(node).gameObject), node);
				play.Do("wait 0.5");
				return;
			}
		}
		Assert.Fail("no such row in " + list + "\n" + play.Show(list));
	}

	/// <summary>Taps the n-th tab of a tab bar built by ToggleTabController.</summary>
	private static void ClickTab(Play play, string grid, int index)
	{
		Assert.True(UICamera.Click(play.Find(grid).transform.GetChild(index).gameObject));
		play.Do("wait 0.5");
	}

	[Fact]
	public void ArenaListsChallengersRefreshesFightsAndExchanges()
	{
		using (Play play = ToActivity("Replies/arena.json", "Arena"))
		{
			string arena = MODULES + "Arena/";
			string list = arena + "ScrollView/ListContent";
			Assert.Equal(1, Sent(play, "14-1"));
			string shown = play.Show(arena);
			Assert.Contains("我的排名:[FFFF00]12[-]", shown);
			Assert.Contains("甲 [FFCC33][聯盟][-]", shown);
			Assert.Contains("消耗:[ffff00]10[-]", shown);

			// Refresh from the player's own row: the list is asked again.
			ClickRow<ArenaDefianterInfoValue>(play, list, d => d.userid == 10001, "RefreshBtn");
			Assert.Equal(1, Sent(play, "14-2"));
			Assert.Equal(2, Sent(play, "14-1"));

			// Five fights at once against the lower-ranked 乙: the rewards are shown.
			ClickRow<ArenaDefianterInfoValue>(play, list, d => d.userid == 20002, "MutiDareBtn");
			Tap(play, "ArenaOneKeyPopup(Clone)/Confirm");
			Assert.Contains("\"num\":5", Last(play, "14-7"));
			Assert.Contains("3900", play.Show("RewardPopup(Clone)"));
			Tap(play, "RewardPopup(Clone)/Popup/Confirm");
			Tap(play, "ArenaOneKeyPopup(Clone)/Close");

			// Exchange tab: the first good is taken, the second costs more reputation than the player has.
			int asked = Sent(play, "14-4");
			ClickTab(play, arena + "TabBackground/Grid", 2);
			Assert.Equal(asked + 1, Sent(play, "14-4"));
			ClickRow<ArenaExchangeListValue>(play, list, d => d.exid == 1, "Use");
			Assert.Contains("\"exid\":1", Last(play, "14-5"));
			Assert.Contains("銀幣袋", play.Show("RewardPopup(Clone)"));
			Assert.Equal("200", play.Find(arena + "ExchangeInfo/Reputation").GetComponent<UILabel>().text);
			Tap(play, "RewardPopup(Clone)/Popup/Confirm");
			ClickRow<ArenaExchangeListValue>(play, list, d => d.exid == 2, "Use");
			Assert.Contains("聲望不足", play.Show("LabelAlert(Clone)"));
			Assert.Equal("200", play.Find(arena + "ExchangeInfo/Reputation").GetComponent<UILabel>().text);

			// Ranking tab, then a fight against 甲 from the challengers.
			ClickTab(play, arena + "TabBackground/Grid", 1);
			Assert.Contains("丙", play.Show(list));
			ClickTab(play, arena + "TabBackground/Grid", 0);
			ClickRow<ArenaDefianterInfoValue>(play, list, d => d.userid == 20001, "DareBtn");
			Assert.Contains("\"opponentid\":20001", Last(play, "14-6"));
			play.WaitFor(() => play.Find("Battle") != null, "the fight");
		}
	}

	[Fact]
	public void HeroRankOpensThePointsRaceAndFights()
	{
		using (Play play = ToActivity("Replies/hero-rank.json", "HeroRank"))
		{
			string rank = MODULES + "HeroRank/";
			Assert.Equal(1, Sent(play, "14-10"));
			Assert.Contains("火熱進行中", play.Show(rank + "ReadyView/Center/PointRaceRender"));
			Assert.Equal("150", play.Find(rank + "ReadyView/Top/Money").GetComponent<UILabel>().text);

			// The ranked race rests: nothing is asked.
			Tap(play, rank + "ReadyView/Center/ChampionRaceRender/Background");
			Assert.Contains("排位賽休戰中", play.Show("LabelAlert(Clone)"));
			Assert.Equal(0, Sent(play, "14-11"));

			// The points race: the opponents, the player's points and attempts, the reward tab's red dot.
			Tap(play, rank + "ReadyView/Center/PointRaceRender/Background");
			Assert.Contains("\"type\":1", Last(play, "14-11"));
			Assert.False(play.Find(rank + "ReadyView").activeSelf);
			string race = play.Show(rank + "PointRaceView");
			Assert.Contains("甲[FFCC33] [聯盟]", race);
			Assert.Contains("擊敗獲得: 12積分", race);
			Assert.Contains("當前積分: 20", race);
			Assert.Contains("今日剩餘次數: 5", race);
			Assert.True(play.Find(rank + "PointRaceView/Toggle/Tab1/RedDot").activeSelf);

			// Fight 甲: the result is replayed.
			ClickRow<HeroRankBattleItemValue>(play, rank + "PointRaceView/ScrollView/ListContent", d => d.enemy.nickname == "甲", "Battle");
			Assert.Contains("\"accountid\":\"a1\"", Last(play, "14-17"));
			Assert.Contains("\"battle_key\":\"hr-1\"", Last(play, "20-1"));
			play.WaitFor(() => play.Find("Battle") != null, "the replay");
		}
	}

	[Fact]
	public void WarFamilyListsDojosAndOpensOpponents()
	{
		using (Play play = ToActivity("Replies/war-family.json", "WarFamily"))
		{
			string war = MODULES + "WarFamily/";
			Assert.Contains("\"dojo\":1", Last(play, "43-1"));
			string dojos = play.Show(war + "Center");
			Assert.Contains("青龍道場", dojos);
			Assert.Contains("白虎道場", dojos);
			Assert.Contains("1天", play.Find(war + "Top/Description").GetComponent<UILabel>().text);
			Assert.True(play.Find(war + "Center/ScrollView/ListContent").transform.GetChild(0).Find("FireFlag").gameObject.activeSelf);
			Assert.True(play.Find(war + "Top/Control/WinReward/RedDot").activeSelf);

			// Personal ranks need a guild.
			Tap(play, war + "Top/Control/SelfRank");
			Assert.Contains("請先加入幫派", play.Show("LabelAlert(Clone)"));
			Assert.Equal(0, Sent(play, "43-15"));

			// The 白虎 dojo's opponents: 乙 already beaten.
			ClickRow<WarFamilyListValue>(play, war + "Center/ScrollView/ListContent", d => d.id == 2);
			Assert.Contains("\"dojo\":2", Last(play, "43-3"));
			string select = play.Show(war + "WarFamilyBattleSelectView(Clone)");
			Assert.Contains("甲[-][ff6600][聯盟]", select);
			Assert.Contains("剩餘挑戰次數：12", select);
			Assert.Contains("聯盟", play.Show(war + "WarFamilyBattleSelectView(Clone)/Bottom/Rank"));
		}
	}
}
