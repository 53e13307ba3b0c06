using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of player against player, and friends, each played from the city with the player of
/// Replies/pvp.json and the job's own replies.
/// </summary>
public class PvpTests
{
	private const string MODULES = "City/AnchorModule/";

	private static Play ToCity(params string[] replies)
	{
		Play play = Play.Start(new[] { "Replies/pvp.json" }.Concat(replies).ToArray());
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

	/// <summary>Runs frames until the node shows the text (a reply may take a few frames, a push one more).</summary>
	private static void Shows(Play play, string path, string text)
	{
		play.WaitFor(() => play.Find(path) != null && play.Show(path).Contains(text), text + " in " + path);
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
			play.WaitFor(() => Sent(play, "14-1") == 2, "the list again");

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

			// The win-count rewards: one win of one reached.
			Tap(play, rank + "PointRaceView/Toggle/Tab1");
			Assert.Contains("Progress label=\"[00ff00]( 1 / 1 )\"", play.Show(rank + "PointRaceView/ScrollView"));
			Tap(play, rank + "PointRaceView/Toggle/Tab0");

			// Fight 甲: the result is replayed and ends on the hero-ranking result.
			ClickRow<HeroRankBattleItemValue>(play, rank + "PointRaceView/ScrollView/ListContent", d => d.enemy.nickname == "甲", "Battle");
			Assert.Contains("\"accountid\":\"a1\"", Last(play, "14-17"));
			Assert.Contains("\"battle_key\":\"hr-1\"", Last(play, "20-1"));
			Shows(play, "Battle/BattleHeroRankFinish(Clone)/UserInfo", "RightName label=\"甲\"");
			Assert.Equal("勝", play.Find("Battle/BattleHeroRankFinish(Clone)/UserInfo/LeftResult").GetComponent<UILabel>().text);
			Tap(play, "Battle/BattleHeroRankFinish(Clone)/Confirm");
			play.Do("wait 1");
			Assert.Null(play.Find("Battle"));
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
			play.WaitFor(() => play.Find(war + "Top/Control/WinReward/RedDot").activeSelf, "the win reward dot");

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

			// 甲's card: the detail with 甲's dojo score, whose Battle sends the fight and replays it.
			ClickRow<HeroInfoValue>(play, war + "WarFamilyBattleSelectView(Clone)/Center/Grid", d => d.id == 501);
			string detail = "WarFamilyBattleSelectDetailPopup(Clone)/Bottom/";
			Assert.Equal("擁有積分: 35", play.Find(detail + "Reward").GetComponent<UILabel>().text);
			Assert.Equal("5.2萬", play.Find(detail + "Power").GetComponent<UILabel>().text);
			Tap(play, detail + "Battle");
			Assert.Contains("{\"dojo\":2,\"id\":501}", Last(play, "43-6"));
			Assert.Contains("\"battle_key\":\"wf-1\"", Last(play, "20-1"));
			play.WaitFor(() => play.Find("Battle") != null, "the fight");
			Assert.Null(play.Find("WarFamilyBattleSelectDetailPopup(Clone)"));
		}
	}
	[Fact]
	public void FriendListsGivesRemovesAddsAndReceives()
	{
		using (Play play = ToCity("Replies/friend.json"))
		{
			string friend = MODULES + "Friend/";
			string list = friend + "ScrollView/ListContent";
			Tap(play, "City/AnchorBottom/Navigations/Friend");
			Shows(play, friend + "MyFriendCanvas/HasFriendLabel", "2/100");
			Assert.Contains("\"page_id\":1", Last(play, "13-11"));
			Assert.Contains("甲", play.Show(list));

			// Stamina to 乙, who can still get it today: the button then goes off.
			ClickRow<MyFriendValue>(play, list, d => d.user_id == 20002, "Info/SendBtn");
			Assert.Contains("\"user_id\":20002", Last(play, "13-3"));
			play.WaitFor(() => !play.Find(list).transform.GetChild(1).Find("Info/SendBtn").GetComponent<UIButton>().isEnabled, "the stamina sent");

			// 甲 is removed through the friend's actions and the confirm box.
			ClickRow<MyFriendValue>(play, list, d => d.user_id == 20001, "Info/Background");
			Assert.Contains("甲", play.Show(friend + "InterfloCanvas/Name"));
			Tap(play, friend + "InterfloCanvas/Grid/Remove_friend");
			Tap(play, "Alert/YesButton");
			Assert.Contains("\"user_id\":20001", Last(play, "13-6"));
			play.WaitFor(() => !play.Show(list).Contains("甲"), "甲 removed");

			// Recommended: 丙 accepts the request, 丁's list is full; an empty search asks nothing.
			ClickTab(play, friend + "Menu/Tab", 1);
			Shows(play, list, "丁");
			Assert.Equal(1, Sent(play, "13-1"));
			ClickRow<FriendsValue>(play, list, d => d.user_id == 20003, "AddBtn");
			Tap(play, friend + "FriendsCanvas/SendBtn");
			Shows(play, "", "好友申請已發送");
			ClickRow<FriendsValue>(play, list, d => d.user_id == 20004, "AddBtn");
			Tap(play, friend + "FriendsCanvas/SendBtn");
			Assert.Contains("\"suser_id\":20004", Last(play, "13-2"));
			Shows(play, "", "對方好友已滿");
			Tap(play, friend + "RecommendCanvas/SearchBtn");
			Assert.Contains("請輸入搜尋的名字", play.Show());
			play.Do("type " + friend + "RecommendCanvas/Input 戊");
			Tap(play, friend + "RecommendCanvas/SearchBtn");
			Assert.Contains("\"user_name\":\"戊\"", Last(play, "13-7"));
			Shows(play, list, "戊");

			// Stamina gifts: 甲's is taken, 乙's stays; one fewer left today.
			ClickTab(play, friend + "Menu/Tab", 2);
			Shows(play, friend + "ReceiveCanvas/Below/LaveLabel", "[ffff00]5[-]");
			ClickRow<FriendEnduraceValue>(play, list, d => d.tid == 7, "ReceiveBtn");
			Assert.Contains("\"tid\":7", Last(play, "13-5"));
			Shows(play, friend + "ReceiveCanvas/Below/LaveLabel", "[ffff00]4[-]");
			Assert.DoesNotContain("甲", play.Show(list));
			Assert.Contains("乙", play.Show(list));

			// A friendly fight with 乙.
			ClickTab(play, friend + "Menu/Tab", 0);
			ClickRow<MyFriendValue>(play, list, d => d.user_id == 20002, "Info/Background");
			Tap(play, friend + "InterfloCanvas/Grid/Learn");
			Assert.Contains("\"df_userid\":\"20002\"", Last(play, "13-10"));
			play.WaitFor(() => play.Find("Battle") != null, "the fight");
		}
	}
	[Fact]
	public void TreasureMapFormsATeamFightsAndJoinsAnInvite()
	{
		using (Play play = ToCity("Replies/treasure-map.json"))
		{
			string map = MODULES + "TreasureMap/";
			Tap(play, "City/AnchorBottom/Navigations/Bag");
			ClickRow<DirectValue>(play, MODULES + "Bag/ListPanel/List", d => d.item_id == 12201, "ButtonUse");
			Shows(play, map + "Center/LeftUser", "Tester");
			Assert.Contains("\"item_id\":12201", Last(play, "38-1"));
			Assert.True(play.Find(map + "Top/Stars/Star3").activeSelf);
			Assert.False(play.Find(map + "Top/Stars/Star4").activeSelf);
			Assert.False(play.Find(map + "Center/Start").GetComponent<UIButton>().isEnabled);

			// Friends to invite: 乙 is taken, 甲 comes (the refresh push asks for the team again).
			Tap(play, map + "Center/RightUser/Invite");
			string invite = map + "TreasureMapInvite(Clone)/Center/ScrollView/Layout";
			Shows(play, invite, "乙");
			ClickRow<MyFriendValue>(play, invite, d => d.user_id == 20002, "Grid/Invite");
			Shows(play, "", "對方已在其他隊伍");
			ClickRow<MyFriendValue>(play, invite, d => d.user_id == 20001, "Grid/Invite");
			Shows(play, map + "Center/RightUser", "甲");
			Assert.Contains("\"invite_id\":20001", Last(play, "38-3"));
			Assert.Contains("\"fuben_id\":501", Last(play, "38-2"));
			Assert.False(play.Find(map + "TreasureMapInvite(Clone)").activeSelf);

			// The fight is pushed and fetched; 丙's invite reaches the city.
			Tap(play, map + "Center/Start");
			play.WaitFor(() => Sent(play, "20-2") == 1 && play.Find("City/AnchorBottom/InviteButton").activeSelf, "the fight and the invite");
			Assert.Contains("\"fuben_id\":501", Last(play, "38-9"));
			Assert.Contains("\"battle_key\":\"tm-1\"", Last(play, "20-2"));
			Assert.Null(play.Find(MODULES + "TreasureMap"));

			// The team fight plays its three rounds (甲 falls), then shows the win and the rounds; a round replays.
			string team = MODULES + "BattleTeam/";
			play.WaitFor(() => play.Find(team + "Result") != null && play.Find(team + "Result").activeSelf, "the end of the fight");
			Assert.Equal("win", play.Find(team + "Result").GetComponent<UISprite>().spriteName);
			Assert.Contains("連勝：[00ff00]2/4", play.Show(team + "Field"));
			play.WaitFor(() => !play.Show(team + "Field").Contains("甲"), "甲 to fall");
			Shows(play, team + "BattleTeamReport(Clone)/ScrollView", "海盜");
			ClickRow<BattleTeamRoundValue>(play, team + "BattleTeamReport(Clone)/ScrollView/Layout", d => d.winSide == 2, "Check");
			Assert.Contains("\"battle_key\":\"tm-1-2\"", Last(play, "20-1"));
			Tap(play, team + "BattleTeamReport(Clone)/Close");
			Tap(play, team + "Close");
			Assert.Null(play.Find(MODULES + "BattleTeam"));
			Tap(play, "City/AnchorBottom/InviteButton");
			Shows(play, "City/CityInvitePopup(Clone)/Label", "受邀次數：2/5");
			Assert.Contains("丙", play.Show("City/CityInvitePopup(Clone)/ScrollView"));

			// Joining 丙's team: the team screen as a member, who may only quit.
			ClickRow<CityInviteValue>(play, "City/CityInvitePopup(Clone)/ScrollView/Layout", d => d.user_id == 20003, "Confirm");
			Shows(play, map + "Center/LeftUser", "丙");
			Assert.Contains("\"team_id\":\"t2\"", Last(play, "38-4"));
			Assert.False(play.Find(map + "Center/Start").activeSelf);
			Tap(play, map + "Center/Quit");
			Shows(play, "", "你已成功離開隊伍");
			Assert.Equal(1, Sent(play, "38-6"));
		}
	}

	[Fact]
	public void DiamondBattleShowsDriversRanksRewardsAndMines()
	{
		using (Play play = ToCity("Replies/diamond-battle.json"))
		{
			// The row opens once the info says the battle is open.
			Tap(play, "City/AnchorBottom/Navigations/Activity");
			play.WaitFor(() => Array.Exists(play.Find(MODULES + "Activity").GetComponentsInChildren<UIItemRenderer>(),
				row => row.Data is ActivityValue data && data.module == "DiamondBattle" && data.time == 0), "the battle info");
			ClickRow<ActivityValue>(play, MODULES + "Activity", data => data.module == "DiamondBattle", "Image");
			string diamond = MODULES + "DiamondBattle/";
			Shows(play, diamond + "Center/Drivers", "[ffff00]乙");
			Assert.Contains("進行中", play.Show(diamond + "Bottom/LabelTime"));

			// Today's resources: the two parts of red diamonds make one.
			Tap(play, diamond + "Top/BtnReward");
			Shows(play, "DiamondBattleRewardPopup(Clone)/Popup/Grid", "25");
			Tap(play, "DiamondBattleRewardPopup(Clone)/Popup/Confirm");

			// The drivers' gift: not out yet, then taken.
			Tap(play, diamond + "Center/DriverReward");
			Shows(play, "", "獎勵尚未發放");
			Tap(play, diamond + "Center/DriverReward");
			play.WaitFor(() => !play.Find(diamond + "Center/DriverReward").activeSelf, "the gift");
			Tap(play, "RewardPopup(Clone)/Popup/Confirm");

			// Ranking: the player is second.
			Tap(play, diamond + "Top/BtnRank");
			Shows(play, diamond + "RankCanvas/Popup/LabelName", "您的排名：2");
			Tap(play, diamond + "RankCanvas/Popup/BtnClose");

			// Mining: sent out, matched after 3 s, the fight pushed and replayed.
			Tap(play, diamond + "Bottom/BtnMine");
			Assert.True(play.Find(diamond + "GetCanvas").activeSelf);
			play.WaitFor(() => Sent(play, "20-1") == 1, "the match and the fight");
			Assert.Equal(1, Sent(play, "39-2"));
			Assert.Equal(1, Sent(play, "39-32"));
			Assert.Contains("\"battle_key\":\"db-1\"", Last(play, "20-1"));
			Shows(play, "Battle/BattleDiamondUserInfo(Clone)/Right/Nickname", "S1-甲");

			// The fight ends on the mining result, whose confirm closes it.
			Shows(play, "Battle/BattleDiamondFinish(Clone)/UserInfo/RightName", "甲");
			Assert.Equal("成功搶奪對方獎勵：", play.Find("Battle/BattleDiamondFinish(Clone)/OtherReward/Title").GetComponent<UILabel>().text);
			Tap(play, "Battle/BattleDiamondFinish(Clone)/Button/Confirm");
			play.Do("wait 1");
			Assert.Null(play.Find("Battle"));
		}
	}

	[Fact]
	public void DiamondBattleMinesWithNothingToTake()
	{
		using (Play play = ToCity("Replies/diamond-battle.json", "Replies/diamond-battle-empty.json"))
		{
			Tap(play, "City/AnchorBottom/Navigations/Activity");
			play.WaitFor(() => Array.Exists(play.Find(MODULES + "Activity").GetComponentsInChildren<UIItemRenderer>(),
				row => row.Data is ActivityValue data && data.module == "DiamondBattle" && data.time == 0), "the battle info");
			ClickRow<ActivityValue>(play, MODULES + "Activity", data => data.module == "DiamondBattle", "Image");
			// The fight is pushed without rewards: it is still replayed.
			Tap(play, MODULES + "DiamondBattle/Bottom/BtnMine");
			play.WaitFor(() => Sent(play, "20-1") == 1, "the match and the fight");
			Shows(play, "Battle/BattleDiamondUserInfo(Clone)/Right/Nickname", "S1-甲");
		}
	}
	[Fact]
	public void MatchMagicalSignsUpWorshipsAndReplaysMyGame()
	{
		using (Play play = ToActivity("Replies/match-magical.json", "MatchMagical"))
		{
			string match = MODULES + "MatchMagical/";
			Shows(play, match + "Panel/Card/NameTab/Label", "[ff990e][聯盟]");
			Assert.True(Array.IndexOf(play.Requests, Last(play, "21-4")) < Array.IndexOf(play.Requests, Last(play, "21-1")));
			Assert.Contains("1天01時01分01秒", play.Show(match + "Panel/Card/Label"));
			Assert.Contains("今日剩餘膜拜次數：2", play.Show(match + "Panel/Bottom/LabelWorship"));

			// Sign up: the tournament is asked again and the button says so.
			Tap(play, match + "Panel/Bottom/BtnSign");
			Shows(play, match + "Panel/Bottom/BtnSign", "已報名");
			Assert.Equal(1, Sent(play, "21-2"));

			// Worship: silver costs more than the player has; gold is taken, one worship left.
			Tap(play, match + "Panel/Bottom/BtnWorship");
			Assert.Contains("20000", play.Show(match + "Panel/WorshipPopup/Worship/SliverWorship/Cost"));
			Tap(play, match + "Panel/WorshipPopup/Worship/SliverWorship/Panel");
			Assert.Equal(0, Sent(play, "21-7"));
			Tap(play, match + "Panel/WorshipPopup/Worship/GoldWorship/Panel");
			Shows(play, "", "膜拜成功，恭喜獲得5耐力值");
			Assert.Contains("\"ctype\":1", Last(play, "21-7"));
			Shows(play, match + "Panel/Bottom/LabelWorship", "今日剩餘膜拜次數：1");
			Assert.False(play.Find(match + "Panel/WorshipPopup").activeSelf);

			// My games: won against 乙, lost to 丙; the first is replayed.
			ClickTab(play, match + "TabBackground/Grid", 1);
			Assert.Equal(1, Sent(play, "21-6"));
			Shows(play, match + "MyGame", "丙 [ff6600][聯盟]");
			Assert.Contains("十六強", play.Show(match + "MyGame"));
			ClickRow<MatchMagicalMyGameVO>(play, match + "MyGame/LstMyGame/ListContent", d => d.hf_nickname == "乙", "Button");
			Assert.Contains("\"battle_key\":\"mm-1\"", Last(play, "20-1"));
			play.WaitFor(() => play.Find("Battle") != null, "the replay");
		}
	}

	[Fact]
	public void MatchMagicalReplacesTheLineUpOnceSignedUp()
	{
		using (Play play = ToActivity("Replies/match-magical.json", "MatchMagical"))
		{
			string sign = MODULES + "MatchMagical/Panel/Bottom/BtnSign";
			Tap(play, sign);
			Shows(play, sign, "已報名");

			// Signed up, the button asks to replace the line-up sent with the sign-up.
			Tap(play, sign);
			Shows(play, "Alert", "替換掉上一次報名時記入的陣容資料");
			Tap(play, "Alert/YesButton");
			Assert.Equal(1, Sent(play, "21-3"));
			Shows(play, "", "更換成功");
		}
	}

	[Fact]
	public void SnatchTreasureComposesAndSnatchesAFragment()
	{
		using (Play play = ToActivity("Replies/snatch-treasure.json", "SnatchTreasure"))
		{
			string snatch = MODULES + "SnatchTreasure/";
			string bodies = snatch + "Treasure/TreasureBody/Grid/";
			Shows(play, bodies + "Body0", "傳國玉璽");
			Assert.Contains("{\"type\":1,\"treaid\":0}", Last(play, "16-1"));
			Assert.False(play.Find(bodies + "Body1").activeSelf);

			// The seal lacks a fragment; the art of war is whole and is composed, its fragments then gone.
			Tap(play, snatch + "Treasure/Bottom/Compose");
			Shows(play, "", "碎片不足，無法合成");
			ClickRow<SnatchTreasureItemValue>(play, snatch + "Treasure/Heads/ListContent", d => d.treaid == 4002);
			Assert.True(play.Find(bodies + "Body1").activeSelf);
			Tap(play, snatch + "Treasure/Bottom/Compose");
			Shows(play, "", "合成成功");
			Assert.Contains("\"treaid\":4002", Last(play, "16-4"));
			play.WaitFor(() => Sent(play, "16-1") == 2, "the list again");

			// The seal's second fragment: 甲 and 乙 hold it; 甲 is fought.
			ClickRow<SnatchTreasureItemValue>(play, snatch + "Treasure/Heads/ListContent", d => d.treaid == 4001);
			Shows(play, bodies + "Body0/frag1/Count", "0");
			Tap(play, bodies + "Body0/frag1");
			Shows(play, snatch + "Enemy", "[FF00FF]高概率");
			Assert.Contains("\"fragmentid\":40012", Last(play, "16-2"));
			Assert.Contains("[FFFF00][S2]", play.Show(snatch + "Enemy"));
			ClickRow<SnatchTreasureUserList>(play, snatch + "Enemy/ScrollView/ListContent", d => d.id == 20001, "Snatch");
			Assert.Contains("{\"fragmentid\":40012,\"steal_type\":1,\"steal_id\":20001}", Last(play, "16-3"));
			play.WaitFor(() => play.Find("Battle") != null, "the fight");
		}
	}
}
