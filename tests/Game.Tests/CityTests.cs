/*
 * Drives the city screens end to end through Play. Each test starts a session from the main-city
 * replies plus the replies named for its job. It then issues click, type and wait commands by
 * hierarchy path and checks labels, active objects, popups and the request log. The helpers build
 * the reply file paths, match logged requests by id, and find hub rows by the module field of
 * their bound data. Text comes from Play through the static import. The wait after a click
 * matters: popups, module switches and reply handling land only after simulated time passes, so an
 * assertion made right after the click would still see the old state.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The city jobs, each played from the city of Replies/main-city.json with the job's own replies.
/// </summary>
public class CityTests
{
	/// <summary>
	/// Path prefixes under the city's top, bottom and module anchors. They end in a slash so that
	/// child names can be appended directly.
	/// </summary>
	private const string TOP = "City/AnchorTop/";
	private const string BOTTOM = "City/AnchorBottom/";
	private const string MODULES = "City/AnchorModule/";

	/// <summary>
	/// Maps short reply names to reply file paths in the same order, so "main-city" and
	/// "activity-hub" become "Replies/main-city.json" and "Replies/activity-hub.json".
	/// </summary>
	private static Play ToCity(params string[] replies)
	{
		return Play.ToCity(Array.ConvertAll(replies, r => "Replies/" + r + ".json"));
	}

	private static bool Sent(Play play, string request)
	{
		// A log line matches when it is the id alone or the id followed by a space and a payload.
		// So "24-3" matches "24-3 {...}" but not "24-36 {...}", which a plain prefix test would
		// also accept.
		return Array.Exists(play.Requests, line => line.StartsWith(request + " ") || line == request);
	}

	private static bool Active(Play play, string path)
	{
		// An unresolved path reads as not active, the same as an inactive object. Where absence
		// itself matters, the tests assert Find returns null instead.
		GameObject go = play.Find(path);
		return go != null && go.activeInHierarchy;
	}

	[Fact]
	public void MainCityShowsThePlayerRedDotsAndTheMoreMenu()
	{
		using (Play play = ToCity("main-city"))
		{
			// Two seconds let the start-up requests and their replies settle before any label is
			// read.
			play.Do("wait 2");
			Assert.Equal("Tester", Text(play, TOP + "Userinfo/NickName"));
			Assert.Equal("1.2萬", Text(play, TOP + "Userinfo/Ability/Number"));
			Assert.Equal("40/100", Text(play, TOP + "Userinfo/ExpProgress/Label"));
			// Only the format is checked, with hours at 00 and minutes 00 to 09, because the exact
			// seconds depend on how much time has run.
			Assert.Matches(@"^00:0\d:\d\d$", Text(play, TOP + "SubNavigations/OnlineReward/Label"));
			foreach (string flag in new[] { TOP + "SubNavigations/Sign", TOP + "SubNavigations/LevelGift", TOP + "SubNavigations/ServiceGift",
				BOTTOM + "Navigations/Shop", BOTTOM + "Navigations/Activity", BOTTOM + "Navigations/Training" })
			{
				// The flag path doubles as the assertion message, so a failure names the entry
				// whose number flag is off.
				Assert.True(Active(play, flag + "/NumberFlag"), flag);
			}
			Assert.False(Active(play, BOTTOM + "Navigations/Hero/NumberFlag"));
			Assert.False(Active(play, TOP + "SubNavigations/SevenDay"));
			// Each start-up request id must appear in the log. Payloads are ignored because Sent
			// matches the id only.
			foreach (string request in new[] { "2-12", "1-88", "22-1", "22-5", "24-3", "24-5", "24-9", "25-2", "28-1" })
			{
				Assert.True(Sent(play, request), request);
			}

			play.Do("click " + BOTTOM + "SubNavigations/More/Other");
			play.Do("wait 0.5");
			Assert.True(Active(play, BOTTOM + "SubNavigations/More/OtherNavigations/Buttons/Other"));
			play.Do("click " + BOTTOM + "SubNavigations/More/OtherNavigations/Buttons/Other");
			play.Do("wait 0.5");
			// Choosing Other collapses the More menu and opens the Other module, whose Setting
			// entry is then visible.
			Assert.False(Active(play, BOTTOM + "SubNavigations/More/OtherNavigations"));
			Assert.True(Active(play, MODULES + "Other/Center/Navigation/Setting"));
			play.Do("click " + MODULES + "Other/Center/Close");
			play.Do("wait 0.5");
			// Closing removes the module from the hierarchy rather than hiding it, so Find returns
			// null.
			Assert.Null(play.Find(MODULES + "Other"));

			play.Do("click " + TOP + "Userinfo");
			play.Do("wait 0.5");
			// The user popup opens at the top level, outside the city anchors, and shows the same
			// player figures as the top bar.
			Assert.Equal("Tester", Text(play, "UserPopup(Clone)/Form1/Nickname"));
			Assert.Equal("銀幣：   10000", Text(play, "UserPopup(Clone)/Form2/SilverCoin"));
			Assert.Equal("上陣英雄： 1/2", Text(play, "UserPopup(Clone)/Form2/HeroNum"));
		}
	}

	[Fact]
	public void ActivityHubListsTheEventsWithRedDotsAndCountdown()
	{
		using (Play play = ToCity("main-city", "activity-hub"))
		{
			play.Do("click " + BOTTOM + "Navigations/Activity");
			play.Do("wait 1");
			// Opening the hub sends 39-1. The rows are then located by module name, because they
			// all share one renderer type.
			Assert.True(Sent(play, "39-1"));
			Assert.True(Row(play, "Activity", "HellBattle").Find("Image/Flag").gameObject.activeSelf);
			Assert.True(Row(play, "Activity", "LockDemonTower").Find("Image/Flag").gameObject.activeSelf);
			Assert.False(Row(play, "Activity", "Arena").Find("Image/Flag").gameObject.activeSelf);
			Assert.Equal("地獄征戰\n層層闖關", Row(play, "Activity", "HellBattle").Find("Desc").GetComponent<UILabel>().text);
			Transform diamond = Row(play, "Activity", "DiamondBattle");
			// NumberSprite.num holds the digits as a string. Tapping this row shows an alert
			// instead of opening a module.
			Assert.Equal("2", diamond.Find("Image/Time/Number").GetComponent<NumberSprite>().num);
			Tap(play, diamond);
			// The Show dump lists objects as a path followed by label="...", so the whole alert
			// line is matched.
			Assert.Contains("LabelAlert(Clone)/Label label=\"2天后開放\"", play.Show());
			Transform locked = Row(play, "Activity", "WarFamily");
			Assert.Equal("30", locked.Find("Image/Locker/Number").GetComponent<NumberSprite>().num);
			Tap(play, locked);
			Assert.Contains("LabelAlert(Clone)/Label label=\"30級開啟\"", play.Show());
			Tap(play, Row(play, "Activity", "HellBattle"));
			Assert.NotNull(play.Find(MODULES + "HellBattle"));
			// Tapping an open row replaces the hub: the target module exists and the Activity
			// module has been removed.
			Assert.Null(play.Find(MODULES + "Activity"));
		}
	}

	[Fact]
	public void TrainingHubListsTheTrainingsWithRedDots()
	{
		using (Play play = ToCity("main-city"))
		{
			play.Do("click " + BOTTOM + "Navigations/Training");
			play.Do("wait 1");
			Assert.True(Row(play, "Training", "Ghost").Find("Image/Flag").gameObject.activeSelf);
			Assert.False(Row(play, "Training", "Fate").Find("Image/Flag").gameObject.activeSelf);
			Assert.False(Row(play, "Training", "Expedition").Find("Image/Locker").gameObject.activeSelf);
			Assert.False(Row(play, "Training", "TreasureStone").Find("Line").gameObject.activeSelf);
			Assert.NotNull(Row(play, "Training", "Awake"));
			Tap(play, Row(play, "Training", "HellBattle"));
			Assert.NotNull(play.Find(MODULES + "HellBattle"));
			// As with the Activity hub, opening a module from the Training hub removes the hub.
			Assert.Null(play.Find(MODULES + "Training"));
		}
	}

	private static Play ToSettings(params string[] replies)
	{
		// Replays the More, Other and Setting clicks, each followed by half a second. The caller
		// owns the returned Play and must dispose it.
		Play play = ToCity(replies);
		play.Do("click " + BOTTOM + "SubNavigations/More/Other");
		play.Do("wait 0.5");
		play.Do("click " + BOTTOM + "SubNavigations/More/OtherNavigations/Buttons/Other");
		play.Do("wait 0.5");
		play.Do("click " + MODULES + "Other/Center/Navigation/Setting");
		play.Do("wait 0.5");
		return play;
	}

	[Fact]
	public void SettingsTogglesMusicAndShowsTheCredits()
	{
		using (Play play = ToSettings("main-city"))
		{
			const string GRID = MODULES + "Setting/ScrollView/Grid/";
			// Opening Setting has closed the Other module it was reached from.
			Assert.Null(play.Find(MODULES + "Other"));
			Assert.True(Active(play, GRID + "Exchange"));
			Assert.False(Active(play, GRID + "Binding"));
			Assert.False(Active(play, GRID + "Notice"));
			Assert.True(play.Find(GRID + "Music/Toggle").GetComponent<UIToggle>().value);
			play.Do("click " + GRID + "Music/Toggle");
			// One click flips the toggle and applies the change at once: PlayerPrefs "Music" is
			// stored as 0 and the AudioManager reports music off. The default of 1 passed to
			// GetInt means a missing key would fail this check.
			Assert.False(play.Find(GRID + "Music/Toggle").GetComponent<UIToggle>().value);
			Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));
			Assert.False(AudioManager.GetInstance().IsMusic);
			play.Do("click " + GRID + "Thanks/Button");
			play.Do("wait 0.5");
			Assert.Equal("感謝所有參與製作的夥伴\n以及每一位玩家", Text(play, MODULES + "Setting/ThanksPopup(Clone)/Description"));
			play.Do("click " + MODULES + "Setting/ThanksPopup(Clone)/Close");
			play.Do("wait 0.5");
			Assert.Null(play.Find(MODULES + "Setting/ThanksPopup(Clone)"));
		}
	}

	[Fact]
	public void GiftCodeIsRefusedThenRedeemed()
	{
		using (Play play = ToSettings("main-city", "gift-code"))
		{
			play.Do("click " + MODULES + "Setting/ScrollView/Grid/Exchange/Button");
			play.Do("wait 0.5");
			const string POPUP = MODULES + "ActiveNum/Popup/";
			Assert.Equal("禮包兌換", Text(play, POPUP + "Tittle/Label"));
			// The type command sets the input's text, and the same text appears verbatim in the
			// payload of request 24-50.
			play.Do("type " + POPUP + "Input WRONG1");
			play.Do("click " + POPUP + "Btn");
			play.Do("wait 0.5");
			// The first code is refused. Both attempts are then found in the log with their own
			// codes.
			Assert.Contains("label=\"兌換碼不存在\"", play.Show());
			play.Do("type " + POPUP + "Input VIP888");
			play.Do("click " + POPUP + "Btn");
			play.Do("wait 0.5");
			Assert.Contains("label=\"兌換成功，獎勵已發放\"", play.Show());
			Assert.Contains("24-50 {\"activeNum\":\"WRONG1\"}", play.Requests);
			Assert.Contains("24-50 {\"activeNum\":\"VIP888\"}", play.Requests);
			play.Do("click " + POPUP + "BtnPanel/CloseBtn");
			play.Do("wait 0.5");
			// Closing the popup removes the whole ActiveNum module.
			Assert.Null(play.Find(MODULES + "ActiveNum"));
		}
	}

	[Fact]
	public void ChangeNameWithARenameCard()
	{
		using (Play play = ToCity("main-city", "change-name"))
		{
			play.Do("click " + TOP + "Userinfo");
			play.Do("wait 0.5");
			play.Do("click UserPopup(Clone)/Form1/Change");
			play.Do("wait 0.5");
			const string POPUP = "ChangeNamePopup(Clone)/";
			Assert.Equal("[000000]當前擁有([008800]2[-])張改名牌[-]", Text(play, POPUP + "Have"));
			play.Do("click " + POPUP + "Confirm");
			play.Do("wait 0.5");
			// Confirm with an empty input is refused in the client, so no 1-10 request is sent.
			Assert.Contains("label=\"請主人輸入新暱稱\"", play.Show());
			Assert.False(Sent(play, "1-10"));
			play.Do("click " + POPUP + "Random");
			// Random fills the input with some non-empty name; the exact name is not checked.
			Assert.NotEqual(string.Empty, play.Find(POPUP + "Input").GetComponent<UIInput>().value);
			play.Do("type " + POPUP + "Input 張三");
			play.Do("click " + POPUP + "Confirm");
			play.Do("wait 0.5");
			Assert.Contains("label=\"暱稱已被使用\"", play.Show());
			// After the refusal the top bar keeps the old nickname.
			Assert.Equal("Tester", Text(play, TOP + "Userinfo/NickName"));
			play.Do("type " + POPUP + "Input 李四");
			play.Do("click " + POPUP + "Confirm");
			play.Do("wait 0.5");
			Assert.Contains("1-10 {\"nickname\":\"李四\"}", play.Requests);
			Assert.Equal("修改名字成功", Text(play, "Alert/Message"));
			// Have no longer resolving means the rename popup has closed. The top bar and the
			// still-open user popup both show the new name.
			Assert.Null(play.Find(POPUP + "Have"));
			Assert.Equal("李四", Text(play, TOP + "Userinfo/NickName"));
			Assert.Equal("李四", Text(play, "UserPopup(Clone)/Form1/Nickname"));
		}
	}

	[Fact]
	public void CupPlayAfterTheLevelUp()
	{
		using (Play play = ToCity("main-city", "cup-play"))
		{
			// Polls until the level-up popup exists; the text is the description used if the wait
			// gives up.
			play.WaitFor(() => play.Find("LevelupPopup(Clone)") != null, "the level-up window");
			play.Do("wait 0.5");
			Assert.Equal("6", Text(play, "LevelupPopup(Clone)/LevelNumber/NewValue"));
			play.Do("click LevelupPopup(Clone)/Confirm");
			play.Do("wait 1");
			Assert.True(Sent(play, "24-40"));
			Transform cups = play.Find("CupPlay/Background/Canvas/Cup").transform;
			// The two rewards already won keep no cup over them.
			Assert.Equal(8, Array.FindAll(cups.GetComponentsInChildren<CupPlayItemRenderer>(), c => c.gameObject.activeSelf).Length);
			// Child 9 is the tenth cup, which is used for both the early click and the real pick.
			GameObject cup = cups.GetChild(9).gameObject;
			// A cup taken before the shuffle is no pick.
			UICamera.Click(cup);
			play.Do("wait 0.5");
			// The click before the shuffle sends no 24-41.
			Assert.False(Sent(play, "24-41"));
			play.Do("click CupPlay/Background/Canvas/BtnStart");
			// Four seconds cover the shuffle, after which the cup shows its Line highlight.
			play.Do("wait 4");
			Assert.True(cup.transform.Find("Line").gameObject.activeSelf);
			// UICamera.Click returns true when the click is taken, and only then is the pick sent.
			Assert.True(UICamera.Click(cup));
			play.Do("wait 1");
			Assert.True(Sent(play, "24-41"));
			string reward = play.Show("RewardPopup(Clone)");
			Assert.Contains("Number label=\"50\"", reward);
			play.Do("click RewardPopup(Clone)/Popup/Confirm");
			play.Do("wait 1");
			Assert.Null(play.Find("CupPlay"));
		}
	}

	[Fact]
	public void CityBossStageClaimsTheBountyAndInsertsAPuzzlePiece()
	{
		using (Play play = ToCity("main-city", "city-boss"))
		{
			play.WaitFor(() => play.Find("City/Monster/CityBoss(Clone)") != null, "the boss in the city");
			play.Do("wait 0.5");
			// The boss label shows the stage count from the city-boss replies.
			Assert.Equal("2/5", Text(play, "City/Monster/CityBoss(Clone)/Count"));
			play.Do("click City/Monster/CityBoss(Clone)");
			play.Do("wait 1");
			const string BOSS = MODULES + "CityBoss/";
			Assert.True(Sent(play, "24-39"));
			Assert.Equal("今日可挑戰次數：3/5", Text(play, BOSS + "Bottom/FightTimes"));
			Assert.Equal("當前已累積賞金：  100", Text(play, BOSS + "Bottom/TotalReward"));
			Assert.True(Active(play, BOSS + "Center/Stars/Star3"));
			Assert.False(Active(play, BOSS + "Center/Stars/Star4"));
			Assert.True(Active(play, BOSS + "Bottom/PuzzleNav/Sprite"));

			// Fights are left: claiming asks first.
			play.Do("click " + BOSS + "Bottom/GetReward");
			play.Do("wait 0.5");
			// Claiming first opens a confirmation, and 24-36 is sent only after YesButton.
			Assert.False(Sent(play, "24-36"));
			play.Do("click Alert/YesButton");
			play.Do("wait 1");
			Assert.True(Sent(play, "24-36"));
			Assert.Contains("Number label=\"100\"", play.Show("RewardPopup(Clone)"));
			// After claiming, the claim button stays in place but is disabled.
			Assert.False(play.Find(BOSS + "Bottom/GetReward").GetComponent<UIButton>().isEnabled);
			play.Do("click RewardPopup(Clone)/Popup/Confirm");

			play.Do("click " + BOSS + "Bottom/PuzzleNav");
			play.Do("wait 1");
			const string PUZZLE = BOSS + "Center/CityBossPuzzle(Clone)/";
			Assert.True(Active(play, PUZZLE + "Parts/Part2"));
			Assert.False(Active(play, PUZZLE + "Parts/Part3"));
			Assert.Equal("擁有     X1", Text(play, PUZZLE + "HaveNum"));
			// The first tap on the third part ends in the misplacement message with the part still
			// hidden. The second tap places it, logging etid 502 with pintu_no 3, showing the part
			// and hiding its tip.
			play.Do("click " + PUZZLE + "Tips/Part3");
			play.Do("wait 0.5");
			Assert.Contains("label=\"拼圖位置錯誤\"", play.Show());
			Assert.False(Active(play, PUZZLE + "Parts/Part3"));
			play.Do("click " + PUZZLE + "Tips/Part3");
			play.Do("wait 0.5");
			Assert.Contains("24-38 {\"etid\":502,\"pintu_no\":3}", play.Requests);
			Assert.True(Active(play, PUZZLE + "Parts/Part3"));
			Assert.False(Active(play, PUZZLE + "Tips/Part3"));

			play.Do("click " + BOSS + "Top/Back");
			play.Do("wait 0.5");
			Assert.Null(play.Find(MODULES + "CityBoss"));
			// Back removes the module, and the boss stays active in the city.
			Assert.True(Active(play, "City/Monster/CityBoss(Clone)"));
		}
	}

	[Fact]
	public void CityBossFightIsWonForAStar()
	{
		// Three reply files are used: the city, the boss stage, and the fight with its follow-up.
		using (Play play = ToCity("main-city", "city-boss", "city-boss-fight"))
		{
			const string BOSS = MODULES + "CityBoss/";
			play.WaitFor(() => play.Find("City/Monster/CityBoss(Clone)") != null, "the boss in the city");
			play.Do("click City/Monster/CityBoss(Clone)");
			play.Do("wait 1");
			Assert.False(Active(play, BOSS + "Center/Stars/Star4"));
			play.Do("click " + BOSS + "Bottom/FightBoss");
			string finish = "Battle/BattleNormalFinish(Clone)/";
			// The battle runs on its own, so the test polls for the result panel instead of
			// waiting a fixed time.
			play.WaitFor(() => play.Find(finish) != null, "the result panel");
			Assert.True(Sent(play, "24-35"));
			play.Do("wait 1");
			Assert.True(play.Find(finish + "Victory").activeSelf);
			play.Do("click " + finish + "Victory/Confirm");
			play.Do("wait 1");
			// Confirming the victory removes the whole Battle hierarchy.
			Assert.Null(play.Find("Battle"));
			// Won: the stage is asked again and shows the fourth star, one fight less and the doubled bounty.
			Assert.True(Active(play, BOSS + "Center/Stars/Star4"));
			Assert.True(Sent(play, "24-37"));
			Assert.Equal("今日可挑戰次數：2/5", Text(play, BOSS + "Bottom/FightTimes"));
			Assert.Equal("當前已累積賞金：  200", Text(play, BOSS + "Bottom/TotalReward"));
		}
	}

	[Fact]
	public void FestivalMonstersAreHunted()
	{
		using (Play play = ToCity("main-city", "festival"))
		{
			play.WaitFor(() => play.Find("City/Monster/CityMonster(Clone)") != null, "the monsters");
			play.Do("wait 1");
			CityMonster[] monsters = play.Find("City/Monster").GetComponentsInChildren<CityMonster>();
			// The monsters stand at places 0 and 2, in child order.
			Assert.Equal(new[] { 0, 2 }, Array.ConvertAll(monsters, m => m.place));
			Assert.True(UICamera.Click(monsters[0].gameObject));
			// The loot labels appear only after the hit is processed, so the test polls until both
			// the gold and the silver label are shown.
			play.WaitFor(() => play.Show("City/Monster").Contains("Gold label=\"+20\"") && play.Show("City/Monster").Contains("Silver label=\"+300\""), "the loot");
			Assert.Contains("24-14 {\"place\":0}", play.Requests);
			play.Do("wait 2");
			// Once the loot has flown, the monsters are fetched again: only place 2 is left.
			Assert.True(Sent(play, "24-13"));
			Assert.Equal(new[] { 2 }, Array.ConvertAll(play.Find("City/Monster").GetComponentsInChildren<CityMonster>(), m => m.place));

			// monsters[1] comes from the first lookup and is the monster at place 2. Its tap ends
			// in the escape message.
			Assert.True(UICamera.Click(monsters[1].gameObject));
			play.Do("wait 0.5");
			Assert.Contains("label=\"怪物已逃走\"", play.Show());
			// It got away: it can be tapped again.
			Assert.True(monsters[1].GetComponent<Collider>().enabled);
		}
	}

	/// <summary>The row of a hub list (Activity, Training) that shows the module.</summary>
	private static Transform Row(Play play, string hub, string module)
	{
		foreach (UIItemRenderer row in play.Find(MODULES + hub).GetComponentsInChildren<UIItemRenderer>())
		{
			// Rows whose Data is null are skipped.
			object data = row.Data;
			// The public field "module" is read by reflection from whatever type Data holds, so
			// one helper serves the Activity and Training hubs alike. The first match is returned.
			if (data != null && (string)data.GetType().GetField("module").GetValue(data) == module)
			{
				return row.transform;
			}
		}
		// Throws with both names when no row matches, so a wrong name fails loudly instead of
		// returning null.
		throw new Exception("no row " + module + " in " + hub);
	}

	private static void Tap(Play play, Transform row)
	{
		// Rows react to clicks on their Image child. The assertion requires the click to be taken,
		// and half a second follows.
		Assert.True(UICamera.Click(row.Find("Image").gameObject));
		play.Do("wait 0.5");
	}

	[Fact]
	public void FestivalActivityListsTwoRowsAndClaimsOne()
	{
		using (Play play = ToCity("main-city", "festival-activity"))
		{
			play.Do("click " + TOP + "SubNavigations/FestivalActivity");
			play.Do("wait 1");
			Assert.True(Sent(play, "24-66"));
			Transform list = play.Find(MODULES + "FestivalActivity/ScrollView/ListContent").transform;
			// Each list child holds the row content as its own first child.
			Assert.Equal(2, list.childCount);
			Transform row = list.GetChild(0).GetChild(0);
			Assert.Equal("Day 1", row.Find("Label").GetComponent<UILabel>().text);
			Assert.Equal("canvas_ny", row.Find("Background").GetComponent<UISprite>().spriteName);
			Transform other = list.GetChild(1).GetChild(0);
			foreach (Transform claim in new[] { row, other })
			{
				Assert.True(UICamera.Click(claim.Find("BtnReward").gameObject));
				// Each claim is followed by a full second so that its reply is handled before the
				// next click.
				play.Do("wait 1");
			}
			Assert.True(Sent(play, "24-67 {\"templeId\":\"XY_SEVEN_A2\"}"));
			Assert.True(Sent(play, "24-67 {\"templeId\":\"XY_SEVEN_A3\"}"));
			Assert.Equal("已領取", row.Find("BtnReward/Label").GetComponent<UILabel>().text);
			Assert.False(row.Find("BtnReward").GetComponent<UIButton>().isEnabled);
			// The first claim marks its row claimed and disables its button. The second is
			// answered with the already-claimed alert, and its button stays enabled.
			Assert.True(other.Find("BtnReward").GetComponent<UIButton>().isEnabled);
			Assert.Contains("獎勵已領過", play.Show("Alert"));
		}
	}

	[Fact]
	public void TopBarShowsNoPowerGainOnFirstShowButALaterOne()
	{
		using (Play play = ToCity("main-city", "top-bar-power"))
		{
			string bar = MODULES + "Shop/SubUserInfoBattle(Clone)/";
			// Waits until the user's power is loaded before opening the shop. Here 12345 is shown
			// as "1.2萬".
			play.WaitFor(() => GlobalModel.GetUser().battle_num == 12345, "the power");
			play.Do("click " + BOTTOM + "Navigations/Shop");
			play.Do("wait 0.5");
			Assert.Equal("1.2萬", Text(play, bar + "PowerValue"));
			// On the first show the gain label is empty, even though the power was just set.
			Assert.Equal("", Text(play, bar + "PowerAdd"));
			// The goods tab's reply is followed by a push raising the power by 55.
			play.Do("click " + MODULES + "Shop/Menu/Tab/#1");
			play.Do("wait 0.5");
			Assert.Equal(ColorConfig.GreenString + "55", Text(play, bar + "PowerAdd"));
		}
	}
}
