/*
 * Drives the game's event screens end to end. Each test starts a Play session in the city with the
 * named reply files, clicks through the events hub or a city button, and checks both the on-screen
 * labels and the request lines recorded in play.Requests. The helpers build on each other. ToEvent
 * opens the hub and selects a tab through Tab. Row finds a list row by its label text, Button
 * reads a button as an enabled sign plus its caption, Claim clicks and waits, and Rewarded checks
 * and closes the reward popup. Every click is followed by a wait so the scripted reply lands
 * before the next assertion.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The events hub, sign-in, online reward, level and server gifts, hero show, first charge, growth plan, top-up and
/// spending tiers, power milestones and the seven-day event, each played from the city of Replies/main-city.json with
/// the job's own replies.
/// </summary>
public class EventTests
{
	/// <summary>
	/// Path prefixes are joined by plain concatenation, so each one ends in a slash and HUB
	/// resolves to City/AnchorModule/MoreActivity/.
	/// </summary>
	private const string TOP = "City/AnchorTop/SubNavigations/";
	private const string MODULES = "City/AnchorModule/";
	private const string HUB = MODULES + "MoreActivity/";

	/// <summary>
	/// Maps short reply names onto files under Replies/, so "main-city" becomes
	/// "Replies/main-city.json"; the names keep the order they are given in.
	/// </summary>
	private static Play ToCity(params string[] replies)
	{
		return Play.ToCity(Array.ConvertAll(replies, r => "Replies/" + r + ".json"));
	}

	/// <summary>
	/// A request matches when the line is exactly the request or starts with it followed by a
	/// space. So "24-4" finds "24-4 {\"day\":2}" but not "24-43 {...}", and a request that already
	/// carries its payload must match the whole line.
	/// </summary>
	private static bool Sent(Play play, string request)
	{
		return Array.Exists(play.Requests, line => line.StartsWith(request + " ") || line == request);
	}

	/// <summary>
	/// Uses the same matching rule as Sent but counts the lines; the retry tests use it to prove a
	/// request went out twice with the same payload.
	/// </summary>
	private static int Count(Play play, string request)
	{
		return Array.FindAll(play.Requests, line => line.StartsWith(request + " ") || line == request).Length;
	}

	private static bool Active(Play play, string path)
	{
		// Find may return null for a path that is not built yet; that case reads as inactive
		// instead of throwing.
		GameObject go = play.Find(path);
		// Uses activeInHierarchy rather than activeSelf, so a child under a hidden parent also
		// reads as inactive.
		return go != null && go.activeInHierarchy;
	}

	/// <summary>Opens the events hub from the city and picks the tab of the module.</summary>
	private static Play ToEvent(string module, params string[] replies)
	{
		Play play = ToCity(replies);
		play.Do("click " + TOP + "MoreActivity");
		play.Do("wait 1");
		// Tabs are found by their module data, not by path. If no visible tab carries the module,
		// Tab returns null and this line throws a null reference instead of failing the assertion.
		Assert.True(UICamera.Click(Tab(play, module).gameObject));
		play.Do("wait 1");
		return play;
	}

	/// <summary>The tab of the events hub that shows the module.</summary>
	private static Transform Tab(Play play, string module)
	{
		// Compares only tabs that are active themselves and already hold data; the first one whose
		// moduleName matches wins, and null means none did.
		foreach (UIMoreActivityBtnItemRenderer tab in play.Find(HUB).GetComponentsInChildren<UIMoreActivityBtnItemRenderer>())
		{
			if (tab.gameObject.activeSelf && tab.Data != null && ((MoreActivityBtnValue)tab.Data).moduleName == module)
			{
				return tab.transform;
			}
		}
		return null;
	}

	/// <summary>The list row under the path whose title holds the text.</summary>
	private static Transform Row(Play play, string path, string title)
	{
		// Scans rows in child order and tests each label of a row with a substring match, so it
		// returns the first active row whose text contains the title anywhere.
		foreach (UIItemRenderer row in play.Find(path).GetComponentsInChildren<UIItemRenderer>())
		{
			foreach (UILabel label in row.GetComponentsInChildren<UILabel>())
			{
				if (row.gameObject.activeSelf && label.text != null && label.text.Contains(title))
				{
					return row.transform;
				}
			}
		}
		// The failure message carries play.Show of the list, so a missing row can be diagnosed
		// from the test output.
		throw new Exception("no row " + title + "\n" + play.Show(path));
	}

	private static string Button(Transform row, string button)
	{
		// Joins the enabled state and the caption: an enabled button reading 領取 gives "+領取" and a
		// disabled one gives "-領取". The tests compare whole strings, so both parts are checked at
		// once.
		UIButton b = row.Find(button).GetComponent<UIButton>();
		return (b.isEnabled ? "+" : "-") + b.GetComponentInChildren<UILabel>().text;
	}

	/// <summary>Clicks the row's claim button and waits for the reply.</summary>
	private static bool Claim(Play play, Transform row, string button = "BtnReward")
	{
		// Returns the click result only after the one-second wait. Tests assert false on rows not
		// yet reached and true on claimable ones.
		bool clicked = UICamera.Click(row.Find(button).gameObject);
		play.Do("wait 1");
		return clicked;
	}

	/// <summary>The reward popup shows the amount; it is closed.</summary>
	private static void Rewarded(Play play, string amount)
	{
		// Matches the amount as the exact label attribute in the popup's dump, then clicks Confirm
		// to close the popup so the screen underneath can be checked again.
		Assert.Contains("Number label=\"" + amount + "\"", play.Show("RewardPopup(Clone)"));
		play.Do("click RewardPopup(Clone)/Popup/Confirm");
		play.Do("wait 1");
	}

	[Fact]
	public void MoreActivityShowsOneTabPerRunningEvent()
	{
		using (Play play = ToCity("main-city", "more-activity", "acc-pay"))
		{
			play.Do("click " + TOP + "MoreActivity");
			play.Do("wait 1");
			// Opening the hub from the top bar sends 24-12 with an empty show value; the hero show
			// screen sends the same request with show "1".
			Assert.Contains("24-12 {\"show\":\"\"}", play.Requests);
			UIMoreActivityBtnItemRenderer[] tabs = Array.FindAll(play.Find(HUB).GetComponentsInChildren<UIMoreActivityBtnItemRenderer>(), t => t.gameObject.activeSelf);
			// Tab order follows the replies, so indexes 0, 2, 3 and 4 below refer to FirstCharge,
			// GrowthProject, AccPay and AccConsume in this list.
			Assert.Equal(new[] { "FirstCharge", "Sign", "GrowthProject", "AccPay", "AccConsume", "AccPayGift", "AccFightNum", "AccDayPerpay" },
				Array.ConvertAll(tabs, t => ((MoreActivityBtnValue)t.Data).moduleName));
			// The first event is open; the growth plan (login_red 0, active 2) has no red dot, the others do.
			Assert.True(tabs[0].transform.Find("ActivityBox").gameObject.activeSelf);
			Assert.NotNull(play.Find(HUB + "FirstCharge"));
			Assert.False(tabs[2].transform.Find("RedDot").gameObject.activeSelf);
			Assert.True(tabs[3].transform.Find("RedDot").gameObject.activeSelf);
			Assert.True(tabs[4].transform.Find("RedDot").gameObject.activeSelf);
			Assert.True(Active(play, TOP + "MoreActivity/NumberFlag"));

			// Switching to AccPay does four things: it replaces the open module view, moves the
			// ActivityBox highlight, clears that tab's red dot and asks for the tier list with
			// activity id 4.
			Assert.True(UICamera.Click(tabs[3].gameObject));
			play.Do("wait 1");
			Assert.Null(play.Find(HUB + "FirstCharge"));
			Assert.NotNull(play.Find(HUB + "AccPay"));
			Assert.False(tabs[0].transform.Find("ActivityBox").gameObject.activeSelf);
			Assert.True(tabs[3].transform.Find("ActivityBox").gameObject.activeSelf);
			Assert.False(tabs[3].transform.Find("RedDot").gameObject.activeSelf);
			Assert.Contains("24-43 {\"activity_id\":4}", play.Requests);
		}
	}

	[Fact]
	public void SignInClaimsTodaysReward()
	{
		using (Play play = ToEvent("Sign", "main-city", "more-activity", "sign-in"))
		{
			const string SIGN = HUB + "Sign/";
			const string LIST = SIGN + "LevelGiftModule(Clone)/Popup/ScrollView/ListContent";
			Assert.True(Sent(play, "24-3"));
			// The sign-in replies answer the first day-2 claim with an alert, which lets the test
			// check that a failed claim leaves the button enabled.
			Assert.StartsWith("[10e300]活動剩餘時間: ", Text(play, SIGN + "Label"));
			Assert.Equal("-已領取", Button(Row(play, LIST, "簽到第1天"), "BtnReward"));
			Assert.Equal("-未達成", Button(Row(play, LIST, "簽到第3天"), "BtnReward"));
			Transform today = Row(play, LIST, "簽到第2天");
			Assert.Equal("+領取", Button(today, "BtnReward"));
			Assert.True(Claim(play, today));
			Assert.Contains("label=\"簽到太頻繁\"", play.Show());
			// After the alert the button still reads +領取, because its state changes only once a
			// claim succeeds.
			Assert.Equal("+領取", Button(today, "BtnReward"));
			play.Do("click Alert/YesButton");
			Assert.True(Claim(play, today));
			// Two identical 24-4 lines prove the retry sent the same day again.
			Assert.Equal(2, Count(play, "24-4 {\"day\":2}"));
			Rewarded(play, "20");
			Assert.Equal("-已領取", Button(today, "BtnReward"));
		}
	}

	[Fact]
	public void OnlineRewardCountsDownThenGivesTheGift()
	{
		using (Play play = ToCity("main-city", "online-reward"))
		{
			play.Do("click " + TOP + "OnlineReward");
			play.Do("wait 0.5");
			const string POPUP = MODULES + "OnlineReward/Canvas/";
			// Just after opening, the countdown shows less than ten seconds, hence the 0\d
			// pattern, and the claim button refuses the click.
			Assert.Matches(@"^\[4e2f0a\]00:00:0\d$", Text(play, POPUP + "TimePanel/LabelTime"));
			Assert.False(UICamera.Click(play.Find(POPUP + "BtnReward")));
			Assert.Equal(2, play.Find(POPUP + "RewardPanel/RewardList").GetComponentsInChildren<UIGoodsItemRenderer>().Length);
			// Four seconds of play time bring the countdown to zero, after which the claim goes
			// through.
			play.Do("wait 4");
			Assert.Equal("[4e2f0a]00:00:00", Text(play, POPUP + "TimePanel/LabelTime"));
			// The 23-1 count is taken before the claim so that the single extra request caused by
			// the claim can be isolated.
			int lists = Count(play, "23-1");
			play.Do("click " + POPUP + "BtnReward");
			play.Do("wait 1");
			Assert.Contains("23-2 {\"id\":1}", play.Requests);
			// Two more gifts are in the table: the next one is asked for.
			Assert.Equal(lists + 1, Count(play, "23-1"));
			Rewarded(play, "500");
		}
	}

	[Fact]
	public void LevelGiftClaimsAReachedLevel()
	{
		using (Play play = ToCity("main-city", "level-gift"))
		{
			// Polls the top-bar flag with WaitFor rather than a fixed wait before the popup is
			// opened.
			play.WaitFor(() => Active(play, TOP + "LevelGift/NumberFlag"), "the level-gift flag");
			play.Do("click " + TOP + "LevelGift");
			play.Do("wait 1");
			const string LIST = MODULES + "LevelGift/Popup/ScrollView/ListContent";
			Assert.Equal("等級禮包", Text(play, MODULES + "LevelGift/Popup/Tittle/Label"));
			Assert.Equal("-已領取", Button(Row(play, LIST, "達到5級可領取"), "BtnReward"));
			// The level-20 row is not reached yet, so its click is refused.
			Assert.False(Claim(play, Row(play, LIST, "達到20級可領取")));
			Transform row = Row(play, LIST, "達到10級可領取");
			Assert.True(Claim(play, row));
			// The first level-10 claim is answered with a 背包已滿 alert; after the alert is dismissed
			// the same row is claimed again, giving two 24-10 lines.
			Assert.Contains("label=\"背包已滿\"", play.Show());
			play.Do("click Alert/YesButton");
			Assert.True(Claim(play, row));
			Assert.Equal(2, Count(play, "24-10 {\"level\":10}"));
			Rewarded(play, "30");
			Assert.Equal("-已領取", Button(row, "BtnReward"));
			// Claiming the last reachable gift clears the top-bar flag, and the close button
			// removes the module object so that Find returns null.
			Assert.False(Active(play, TOP + "LevelGift/NumberFlag"));
			play.Do("click " + MODULES + "LevelGift/Popup/BtnPanel/CloseBtn");
			play.Do("wait 0.5");
			Assert.Null(play.Find(MODULES + "LevelGift"));
		}
	}

	[Fact]
	public void ServerGiftClaimsALoginDayAndATopUpDay()
	{
		using (Play play = ToCity("main-city", "server-gift"))
		{
			play.Do("click " + TOP + "ServiceGift");
			play.Do("wait 1");
			const string POPUP = MODULES + "ServiceGift/LevelGiftModule(Clone)/Popup/";
			const string LIST = POPUP + "ScrollView/ListContent";
			// Rows of this popup wrap the renderer as a child, so the button path goes through
			// LevleGiftItemRenderer(Clone), spelled as it is in the scene.
			const string BUTTON = "LevleGiftItemRenderer(Clone)/BtnReward";
			// Both tab buttons start with their marker sprite shown; each sprite goes out once its
			// own tab has nothing left to claim.
			Assert.True(Active(play, POPUP + "BtnNormal/Sprite"));
			Assert.True(Active(play, POPUP + "BtnSpecial/Sprite"));
			Assert.Equal("-未達成", Button(Row(play, LIST, "登入第3天"), BUTTON));
			Transform day2 = Row(play, LIST, "登入第2天");
			Assert.True(Claim(play, day2, BUTTON));
			Assert.Contains("24-6 {\"day\":2}", play.Requests);
			Rewarded(play, "100");
			Assert.Equal("-已領取", Button(day2, BUTTON));
			Assert.False(Active(play, POPUP + "BtnNormal/Sprite"));

			// The special tab reuses the same list. Here day 2 offers an enabled 儲值 button instead
			// of a claim, while day 1 can be claimed.
			play.Do("click " + POPUP + "BtnSpecial");
			play.Do("wait 1");
			Assert.Equal("每天儲值[00ff00]60元寶或以上[-]，即可領取豪華獎勵", Text(play, POPUP + "Label"));
			Assert.Equal("+儲值", Button(Row(play, LIST, "登入第2天"), BUTTON));
			Transform day1 = Row(play, LIST, "登入第1天");
			Assert.Equal("+領取", Button(day1, BUTTON));
			Assert.True(Claim(play, day1, BUTTON));
			// The day-1 claim first meets a 今日未儲值 alert and is retried, which gives two 24-28
			// lines.
			Assert.Contains("label=\"今日未儲值\"", play.Show());
			play.Do("click Alert/YesButton");
			Assert.True(Claim(play, day1, BUTTON));
			Assert.Equal(2, Count(play, "24-28 {\"day\":1}"));
			Rewarded(play, "60");
			Assert.Equal("-已領取", Button(day1, BUTTON));
			Assert.False(Active(play, POPUP + "BtnSpecial/Sprite"));
			// With both tabs emptied, the top-bar ServiceGift flag is cleared as well.
			Assert.False(Active(play, TOP + "ServiceGift/NumberFlag"));
		}
	}

	[Fact]
	public void HeroShowActivityListsItsEventsAndOpensTheOnlineBox()
	{
		using (Play play = ToCity("main-city", "more-activity", "hero-show-activity"))
		{
			play.Do("click City/AnchorBottom/HeroShowActivity");
			play.Do("wait 1");
			const string SHOW = MODULES + "HeroShowActivity/";
			// The hero show screen sends 24-12 with show "1" and lists only its own two modules.
			Assert.Contains("24-12 {\"show\":\"1\"}", play.Requests);
			UIMoreActivityBtnItemRenderer[] tabs = Array.FindAll(play.Find(SHOW).GetComponentsInChildren<UIMoreActivityBtnItemRenderer>(), t => t.gameObject.activeSelf);
			Assert.Equal(new[] { "FirstCharge", "GrowthProject" }, Array.ConvertAll(tabs, t => ((MoreActivityBtnValue)t.Data).moduleName));
			Assert.NotNull(play.Find(SHOW + "FirstCharge"));
			Assert.True(UICamera.Click(tabs[1].gameObject));
			play.Do("wait 1");
			// Its growth plan is requested with activity id 79, unlike the hub's plan with id 3,
			// and shows a VIP7 condition.
			Assert.Contains("24-7 {\"activity_id\":79}", play.Requests);
			Assert.Equal("VIP7玩家及以上可購買", Text(play, SHOW + "GrowthProject/Desctiption/Condition/Label"));

			// The online box panel shows on this screen. After another second, tapping the box
			// sends 23-4, the popup pays 88 and the panel is hidden.
			Assert.True(Active(play, SHOW + "RewardPanel"));
			play.Do("wait 1");
			play.Do("click " + SHOW + "RewardPanel/Bg/Box");
			play.Do("wait 1");
			Assert.True(Sent(play, "23-4"));
			Rewarded(play, "88");
			Assert.False(Active(play, SHOW + "RewardPanel"));
		}
	}

	[Fact]
	public void FirstChargeShowsTheRewardsAndLeadsToTheTopUp()
	{
		using (Play play = ToEvent("FirstCharge", "main-city", "more-activity"))
		{
			const string CHARGE = HUB + "FirstCharge/";
			FirstChargeItemRenderer[] rewards = play.Find(CHARGE + "Reward/ScrollView/ListContent").GetComponentsInChildren<FirstChargeItemRenderer>();
			// The first-charge rewards come in list order, and only the second one has its Effect
			// child shown.
			Assert.Equal(new[] { 12061, 12132 }, Array.ConvertAll(rewards, r => ((ResourceValue)r.Data).id));
			Assert.False(rewards[0].transform.Find("Effect").gameObject.activeSelf);
			Assert.True(rewards[1].transform.Find("Effect").gameObject.activeSelf);
			// The recharge button leads to the top-up popup, which is recognised by its title
			// label.
			play.Do("click " + CHARGE + "CenterCanvas/RechargeBtn");
			play.Do("wait 1");
			Assert.Equal("儲值", Text(play, "RechargePopup(Clone)/Tiltle/Label"));
		}
	}

	[Fact]
	public void GrowthProjectNeedsVipToBuyAndPaysAReachedLevel()
	{
		using (Play play = ToEvent("GrowthProject", "main-city", "more-activity", "growth-project"))
		{
			const string PLAN = HUB + "GrowthProject/";
			const string LIST = PLAN + "RewardList/ScrollPanel/ListContent";
			// Opening the plan requests its data once with activity id 3; the claim below causes a
			// second 24-7.
			Assert.Contains("24-7 {\"activity_id\":3}", play.Requests);
			Assert.Equal("1000", Text(play, PLAN + "Price/Label"));
			Assert.Contains("600元寶", Text(play, PLAN + "Desctiption/Desc/Label"));
			// Buying is refused with a VIP6 alert, no 24-8 has been sent, and NoButton dismisses
			// the alert.
			play.Do("click " + PLAN + "Buy");
			play.Do("wait 0.5");
			Assert.Contains("label=\"需要VIP6才能購買，請提升VIP等級\"", play.Show());
			Assert.False(Sent(play, "24-8"));
			play.Do("click Alert/NoButton");
			// Level 10 is already claimed, level 30 shows a disabled 領取, and level 20 is
			// claimable.
			Assert.Equal("-已領取", Button(Row(play, LIST, "10級成長計劃"), "GetReward"));
			Assert.Equal("-領取", Button(Row(play, LIST, "30級成長計劃"), "GetReward"));
			Transform row = Row(play, LIST, "20級成長計劃");
			Assert.True(Claim(play, row, "GetReward"));
			// The claim sends type 2 with the level and the plan id. Afterwards the level-20 row
			// is looked up again by its title rather than reused.
			Assert.Contains("24-8 {\"type\":2,\"level\":20,\"activity_id\":3}", play.Requests);
			Rewarded(play, "200");
			Assert.Equal(2, Count(play, "24-7"));
			Assert.Equal("-已領取", Button(Row(play, LIST, "20級成長計劃"), "GetReward"));
		}
	}

	[Fact]
	public void AccPayClaimsAReachedTier()
	{
		using (Play play = ToEvent("AccPay", "main-city", "more-activity", "acc-pay"))
		{
			const string PAY = HUB + "AccPay/";
			Assert.Equal("儲值回饋", Text(play, PAY + "Tittle/Label"));
			Assert.StartsWith("活動剩餘時間：", Text(play, PAY + "LabelTime"));
			// Rows reads the tier rows in display order, so the indexes follow the sorted list
			// checked next.
			Transform[] rows = Rows(play, PAY + "ScrollView/ListContent");
			// Tiers still open come first, the claimed one last.
			Assert.Equal(new[] { "[00ff00]儲值滿300元寶即可獲得 (300/300)", "[00ff00]儲值滿1000元寶即可獲得 [ff0000](300/1000)", "[00ff00]儲值滿100元寶即可獲得 (300/100)" },
				Array.ConvertAll(rows, r => r.Find("Label").GetComponent<UILabel>().text));
			// rows[2] is the claimed 100-gold tier and rows[1] the unreached 1000-gold tier that
			// refuses the click. rows[0] is the reached 300-gold tier, whose claim sends gold 300
			// with activity id 4.
			Assert.Equal("-已領取", Button(rows[2], "BtnReward"));
			Assert.False(Claim(play, rows[1]));
			Assert.True(Claim(play, rows[0]));
			Assert.Contains("24-44 {\"gold\":300,\"activity_id\":4}", play.Requests);
			Rewarded(play, "30");
			Assert.Equal("-已領取", Button(rows[0], "BtnReward"));
		}
	}

	[Fact]
	public void AccConsumeClaimsASpendingTier()
	{
		using (Play play = ToEvent("AccConsume", "main-city", "more-activity", "acc-consume"))
		{
			const string VIEW = HUB + "AccConsume/AccPayModule(Clone)/";
			// Opening the spending view sends 25-6; its claim request is 25-7 with the tier's
			// gold.
			Assert.True(Sent(play, "25-6"));
			Assert.Equal("消費返利", Text(play, VIEW + "Tittle/Label"));
			Transform row = Row(play, VIEW + "ScrollView/ListContent", "消費滿200元寶即可獲得 (500/200)");
			Assert.True(Claim(play, row));
			// The first claim meets an 活動已結束 alert and leaves the button enabled. The retry
			// succeeds, so two identical 25-7 lines appear.
			Assert.Contains("label=\"活動已結束\"", play.Show());
			Assert.Equal("+領取", Button(row, "BtnReward"));
			play.Do("click Alert/YesButton");
			Assert.True(Claim(play, row));
			Assert.Equal(2, Count(play, "25-7 {\"gold\":200}"));
			Rewarded(play, "3000");
			Assert.Equal("-已領取", Button(row, "BtnReward"));
		}
	}

	[Fact]
	public void AccPayGiftClaimsTodaysTier()
	{
		using (Play play = ToEvent("AccPayGift", "main-city", "more-activity", "acc-pay-gift"))
		{
			const string VIEW = HUB + "AccPayGift/AccPayModule(Clone)/";
			// The top-up gift requests its tiers with activity id 32 and claims with 24-46,
			// passing the tier's gold.
			Assert.Contains("24-45 {\"activity_id\":32}", play.Requests);
			Assert.Equal("儲值有禮", Text(play, VIEW + "Tittle/Label"));
			// The 600 tier shows a disabled 領取, while the 60 tier is claimable.
			Assert.Equal("-領取", Button(Row(play, VIEW + "ScrollView/ListContent", "儲值滿600元寶"), "BtnReward"));
			Transform row = Row(play, VIEW + "ScrollView/ListContent", "儲值滿60元寶");
			Assert.True(Claim(play, row));
			Assert.Contains("24-46 {\"gold\":60,\"activity_id\":32}", play.Requests);
			Rewarded(play, "600");
			Assert.Equal("-已領取", Button(row, "BtnReward"));
		}
	}

	[Fact]
	public void AccFightNumClaimsAPowerMilestone()
	{
		using (Play play = ToEvent("AccFightNum", "main-city", "more-activity", "acc-fight-num"))
		{
			const string VIEW = HUB + "AccFightNum/AccPayModule(Clone)/";
			// Power milestones use 24-52 and 24-53, and the claim passes the milestone value 20000
			// as sid.
			Assert.Contains("24-52 {\"activity_id\":5701}", play.Requests);
			Assert.Equal("戰力提升", Text(play, VIEW + "Tittle/Label"));
			Assert.Equal("-領取", Button(Row(play, VIEW + "ScrollView/ListContent", "戰力提升至50000"), "BtnReward"));
			Transform row = Row(play, VIEW + "ScrollView/ListContent", "戰力提升至20000");
			Assert.True(Claim(play, row));
			Assert.Contains("24-53 {\"sid\":20000,\"activity_id\":5701}", play.Requests);
			Rewarded(play, "40");
			Assert.Equal("-已領取", Button(row, "BtnReward"));
		}
	}

	[Fact]
	public void AccDayPerpayClaimsASingleTopUp()
	{
		using (Play play = ToEvent("AccDayPerpay", "main-city", "more-activity", "acc-day-perpay"))
		{
			const string VIEW = HUB + "AccDayPerpay/AccPayModule(Clone)/";
			const string LIST = VIEW + "ScrollView/ListContent";
			Assert.Contains("24-54 {\"activity_id\":5801}", play.Requests);
			Assert.Equal("單筆儲值", Text(play, VIEW + "Tittle/Label"));
			// The 300 row shows a disabled claim and the 60 row an enabled one. After the claim,
			// which sends sid 1, the 60 row's count drops from 2/3 to 1/3 and its claim is
			// disabled.
			Assert.Equal("-領取", Button(Row(play, LIST, "單筆儲值300元寶（剩餘次數2/2）"), "BtnReward"));
			Transform row = Row(play, LIST, "單筆儲值60元寶（剩餘次數2/3）");
			Assert.Equal("+領取", Button(row, "BtnReward"));
			Assert.True(Claim(play, row));
			Assert.Contains("24-55 {\"sid\":1,\"activity_id\":5801}", play.Requests);
			Rewarded(play, "800");
			// The list comes again: one of three top-ups is left, nothing to claim.
			Assert.Equal(2, Count(play, "24-54"));
			Assert.Equal("-領取", Button(Row(play, LIST, "單筆儲值60元寶（剩餘次數1/3）"), "BtnReward"));
		}
	}

	[Fact]
	public void SevenDayListsADaysTasksAndClaimsOne()
	{
		using (Play play = ToCity("main-city", "seven-day"))
		{
			play.Do("click " + TOP + "SevenDay");
			play.Do("wait 1");
			const string SEVEN = MODULES + "SevenDay/";
			const string LIST = SEVEN + "List/ScrollView/ListContent";
			// The seven-day screen opens on day 1 of the type 1 tasks; each tab click sends 28-1
			// with its own type.
			Assert.Contains("28-1 {\"type\":1,\"day\":1}", play.Requests);
			Transform[] rows = Rows(play, LIST);
			// Only active rows are read, so these two labels make up the whole visible list: a
			// top-up task at 30/60 and a login gift.
			Assert.Equal(new[] { "[FFF600]★★累計儲值60元寶[ff0000] (30/60)", "[00ff00]今日登入贈送" },
				Array.ConvertAll(rows, r => r.Find("Label").GetComponent<UILabel>().text));
			Assert.Equal("-領取", Button(rows[0], "BtnReward"));
			// Claiming the login row sends 28-2 with type 1 and id 1 and pays 2000.
			Assert.True(Claim(play, rows[1]));
			Assert.Contains("28-2 {\"type\":1,\"id\":1}", play.Requests);
			Rewarded(play, "2000");
			Assert.Equal("-已領取", Button(rows[1], "BtnReward"));

			// The Target tab swaps the list to type 2, where the reached level task starts out
			// claimable.
			play.Do("click " + SEVEN + "Tabs/Target");
			play.Do("wait 1");
			Assert.Contains("28-1 {\"type\":2,\"day\":1}", play.Requests);
			rows = Rows(play, LIST);
			Assert.Equal(new[] { "[00ff00]等級達到10級 (10/10)", "[00ff00]通關精英副本精英·張角一次[ff0000] (0/1)" },
				Array.ConvertAll(rows, r => r.Find("Label").GetComponent<UILabel>().text));
			Assert.Equal("+領取", Button(rows[0], "BtnReward"));

			// Preview opens the Award popup with two goods; after BtnOK, Active reads false
			// whether the popup is hidden or removed.
			play.Do("click " + SEVEN + "Preview");
			play.Do("wait 0.5");
			Assert.Equal(2, play.Find(SEVEN + "Award/Popup/Canvas/Panel/Grid").GetComponentsInChildren<UIGoodsItemRenderer>().Length);
			play.Do("click " + SEVEN + "Award/Popup/BtnOK");
			play.Do("wait 0.5");
			Assert.False(Active(play, SEVEN + "Award"));
		}
	}

	private static Transform[] Rows(Play play, string list)
	{
		// Collects only the active AccPayGiftItemRenderer rows, in child order. The AccPay and
		// seven-day lists both use this renderer, so one helper serves both.
		return Array.ConvertAll(Array.FindAll(play.Find(list).GetComponentsInChildren<AccPayGiftItemRenderer>(), r => r.gameObject.activeSelf), r => r.transform);
	}
}
