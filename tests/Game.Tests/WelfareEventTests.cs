/*
 * Plays each welfare event through the UI against canned server replies and checks both the labels
 * shown and the requests the client sends. Each test starts from the city through ToCity, ToEvent
 * or ToButton and then drives clicks and waits through Play, which is disposed by the using block.
 * Because replies arrive over later frames, checks go through Until, which repeats a condition
 * frame by frame and treats a NullReferenceException from a not-yet-built object as "not yet".
 * Many events are tried twice: the first attempt is refused with a notice or alert, the second
 * succeeds, and Count confirms how many requests went out.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The welfare events: wishing, month cards, VIP welfare, welfare notices, recruit bonus, optional gift, cornucopia, item
/// change, red envelopes, lucky box, world level, meal and shrine wishing, each played from the city of
/// Replies/main-city.json with the job's own replies.
/// </summary>
public class WelfareEventTests
{
	/// <summary>
	/// Path prefixes for the city's top navigation buttons and for the events hub that they open.
	/// </summary>
	private const string TOP = "City/AnchorTop/SubNavigations/";
	private const string HUB = "City/AnchorModule/MoreActivity/";

	private static Play ToCity(params string[] replies)
	{
		// "wishing" becomes "Replies/wishing.json"; the order of the names is kept.
		return Play.ToCity(Array.ConvertAll(replies, r => "Replies/" + r + ".json"));
	}

	/// <summary>Opens the events hub from the city and picks the tab of the event id.</summary>
	private static Play ToEvent(int id, params string[] replies)
	{
		Play play = ToCity(replies);
		play.Do("click " + TOP + "MoreActivity");
		play.Do("wait 1");
		// If the tab never appears the Play is disposed here, because the caller's using block
		// does not yet hold it.
		try
		{
			PickTab(play, id);
		}
		catch
		{
			play.Dispose();
			throw;
		}
		return play;
	}

	private static void PickTab(Play play, int id)
	{
		UIMoreActivityBtnItemRenderer tab = null;
		// Rescans the hub's tab renderers every frame until one carries the wanted id, since the
		// tab list may fill after the hub opens.
		Until(play, () => (tab = Array.Find(play.Find(HUB).GetComponentsInChildren<UIMoreActivityBtnItemRenderer>(),
			t => t.Data != null && ((MoreActivityBtnValue)t.Data).id == id)) != null, "the tab " + id);
		UICamera.Click(tab.gameObject);
		play.Do("wait 1");
	}

	/// <summary>Opens the hub from the city button that picks the module.</summary>
	private static Play ToButton(string button, params string[] replies)
	{
		Play play = ToCity(replies);
		play.Do("click " + TOP + button);
		play.Do("wait 1");
		return play;
	}

	private static int Count(Play play, string request)
	{
		// Matches the request code alone or followed by a space, so "24-2" counts "24-2 {...}" but
		// not "24-20".
		return Array.FindAll(play.Requests, line => line.StartsWith(request + " ") || line == request).Length;
	}

	private static bool Active(Play play, string path)
	{
		GameObject go = play.Find(path);
		// An object that does not exist counts as inactive.
		return go != null && go.activeInHierarchy;
	}

	private static bool Enabled(Play play, string path)
	{
		// Throws when the path is missing; inside Until that throw reads as false and the wait
		// continues.
		return play.Find(path).GetComponent<UIButton>().isEnabled;
	}

	private static void Click(Play play, string path, float wait = 1)
	{
		// Fails with the path as the message if the click was not taken, then waits so the
		// reaction can run.
		Assert.True(UICamera.Click(play.Find(path)), path);
		play.Do("wait " + wait);
	}

	/// <summary>Runs frames until the condition holds (a reply may take a while to come back).</summary>
	private static void Until(Play play, Func<bool> condition, string what)
	{
		// Only NullReferenceException is swallowed; any other exception ends the wait at once.
		play.WaitFor(() => { try { return condition(); } catch (NullReferenceException) { return false; } }, what);
	}

	private static void Shows(Play play, string path, string text)
	{
		// The whole label text must match, markup tags included.
		Until(play, () => Text(play, path) == text, path + " = " + text);
	}

	/// <summary>The floating notice shows the text.</summary>
	private static void Notice(Play play, string text)
	{
		// Searches the full scene dump for a cloned LabelAlert whose Label carries exactly this
		// text.
		Until(play, () => play.Show().Contains("LabelAlert(Clone)/Label label=\"" + text + "\""), text);
	}

	/// <summary>The reward popup shows the amounts; it is closed.</summary>
	private static void Rewarded(Play play, params string[] amounts)
	{
		// Waits until every amount is shown in the popup and only then confirms it, so the popup
		// is gone before the next step.
		Until(play, () => Array.TrueForAll(amounts, a => play.Show("RewardPopup(Clone)").Contains("Number label=\"" + a + "\"")), "the rewards");
		play.Do("click RewardPopup(Clone)/Popup/Confirm");
		play.Do("wait 1");
	}

	[Fact]
	public void WishingRollsTheGoldReturned()
	{
		using (Play play = ToEvent(9, "main-city", "wishing"))
		{
			const string W = HUB + "Wishing/";
			// Opening the tab sends 24-15 for activity 9 before anything is shown.
			Until(play, () => Array.IndexOf(play.Requests, "24-15 {\"activity_id\":9}") >= 0, "24-15 {\"activity_id\":9}");
			Shows(play, W + "ActivityTime/ActivityTime", "[00FF00]活動時間：1月1日-1月7日[-]");
			Shows(play, W + "ActivityDesc/LabelCost", "消耗元寶：100");
			Shows(play, W + "Machine/AwardDesc", "本輪最高可獲得300元寶");
			// Gives the broadcast time to show both entries before its text is checked.
			play.Do("wait 3");
			Shows(play, W + "Broadcast/Label", "乙 獲得150元寶\n甲 獲得200元寶");

			Click(play, W + "ActivityDesc/ButtonWish");
			// The first wish brings up the gold alert and no rewards, yet the Count of 2 below
			// shows it still sent a 24-16 request.
			Until(play, () => play.Find("MoneyAlert(Clone)") != null, "the gold alert");
			Assert.Null(play.Find("RewardPopup(Clone)"));
			// Waits 6 s after the second wish so the machine can finish spinning before the cells
			// are read.
			Click(play, W + "ActivityDesc/ButtonWish", 6);
			Until(play, () => Count(play, "24-16") == 2, "24-16");
			Until(play, () => play.Find(W + "Machine/Cell3").GetComponentInChildren<UISprite>().spriteName == "2", "2");
			Until(play, () => play.Find(W + "Machine/Cell4").GetComponentInChildren<UISprite>().spriteName == "5", "5");
			Rewarded(play, "250");
			// After the wish the cost goes from 100 to 200, and the player's own result joins the
			// end of the broadcast.
			Shows(play, W + "ActivityDesc/LabelCost", "消耗元寶：200");
			Until(play, () => Text(play, W + "Broadcast/Label").EndsWith("Tester 獲得250元寶"), "Tester 獲得250元寶");
		}
	}

	[Fact]
	public void MonthCardClaimsTheLifetimeCardReward()
	{
		using (Play play = ToButton("MonthCard", "main-city", "vip-player", "month-card"))
		{
			const string C = HUB + "MonthCard/CenterCanvas/CommonMonthCard/Description/";
			const string L = HUB + "MonthCard/CenterCanvas/LuxuryMonthCard/Description/";
			Until(play, () => Text(play, C + "Condition").EndsWith("[FF0000]100/300[-] 即可購買"), "[FF0000]100/300[-] 即可購買");
			Shows(play, C + "GiveGold", "每日贈送100元寶");
			Shows(play, C + "Buy/Label", "購買");
			Shows(play, L + "Buy/Label", "領取");
			Until(play, () => !Active(play, L + "Condition"), L + "Condition");

			// The common card's condition shows 100 of 300 reached, so this click is refused on
			// the client: a notice and no 25-14 request.
			Click(play, C + "Buy");
			Notice(play, "儲值條件未達成");
			Assert.Equal(0, Count(play, "25-14"));
			// The luxury card needs no top-up, so its button claims at once with 25-13 type 1; the
			// card list is then asked for again, which makes two 25-12 requests.
			Click(play, L + "Buy");
			Until(play, () => Array.IndexOf(play.Requests, "25-13 {\"type\":1}") >= 0, "25-13 {\"type\":1}");
			Rewarded(play, "200");
			Until(play, () => Count(play, "25-12") == 2, "25-12");
			Shows(play, L + "Buy/Label", "已領取");
			Until(play, () => !Enabled(play, L + "Buy"), L + "Buy");

			// Buying the month card: refused once (the top-up prompt), then bought.
			Click(play, C + "Buy");
			Until(play, () => Array.IndexOf(play.Requests, "25-14 {\"type\":0}") >= 0, "25-14 {\"type\":0}");
			Shows(play, "MonthCardRechargePopup(Clone)/Popup/NeedGoldLabel/NeedGoldLabel", "300");
			Click(play, "MonthCardRechargePopup(Clone)/Popup/Background/Close");
			Click(play, C + "Buy");
			Notice(play, "購買成功");
			// The second purchase asks for the card list again, which raises the 25-12 count from
			// 2 to 4.
			Until(play, () => Count(play, "25-14") == 2 && Count(play, "25-12") == 4, "25-12");
		}
	}

	[Fact]
	public void SpecialMonthCardIsBoughtAndItsRewardsClaimed()
	{
		using (Play play = ToButton("SpecialMonthCard", "main-city", "vip-player", "special-month-card"))
		{
			const string S = HUB + "SpecialMonthCard/";
			const string LIST = S + "Center/ScrollView/ListContent/#";
			Shows(play, S + "Top/Buy/Price", "8888");
			Shows(play, LIST + "0/Title/Label", "[990066]5級獎勵[-]");
			Shows(play, LIST + "1/Title/Label", "[990066]10級獎勵[-]");
			// Before the card is bought, the level-5 row's claim button stays disabled.
			Until(play, () => !Enabled(play, LIST + "0/GetReward"), LIST + "0/GetReward");

			Click(play, S + "Top/Buy");
			Notice(play, "VIP等級不足");
			// Two 25-20 requests in all: the first try was sent and refused with the VIP notice.
			Click(play, S + "Top/Buy");
			Until(play, () => Count(play, "25-20") == 2, "25-20");
			Until(play, () => !Enabled(play, S + "Top/Buy"), S + "Top/Buy");
			// Once bought, only the level-5 row can be claimed, and its claim is sent as id 5.
			Until(play, () => Enabled(play, LIST + "0/GetReward"), LIST + "0/GetReward");
			Until(play, () => !Enabled(play, LIST + "1/GetReward"), LIST + "1/GetReward");
			Click(play, LIST + "0/GetReward");
			Until(play, () => Array.IndexOf(play.Requests, "25-21 {\"type\":1,\"id\":5}") >= 0, "25-21 {\"type\":1,\"id\":5}");
			Rewarded(play, "100");
			Shows(play, LIST + "0/GetReward/Label", "已領取");

			// On the Day tab the list is rebuilt with daily rows, where again only the first can
			// be claimed.
			Click(play, S + "Top/TabPanel/Day");
			Shows(play, LIST + "0/Title/Label", "[990066]1天獎勵[-]");
			Until(play, () => Enabled(play, LIST + "0/GetReward"), LIST + "0/GetReward");
			Until(play, () => !Enabled(play, LIST + "1/GetReward"), LIST + "1/GetReward");
		}
	}

	[Fact]
	public void VipWelfareClaimsTodaysWelfare()
	{
		using (Play play = ToEvent(19, "main-city", "vip-player", "vip-welfare"))
		{
			const string V = HUB + "VipWelfare/VipWelfare/";
			Shows(play, V + "Title/Label", "VIP1每日福利");
			// The welfare list is read from the scene dump and must hold both the 1000 and the 20
			// entries.
			Until(play, () => play.Show(V + "ScrollPanel/ListContent").Contains("Number label=\"1000\""), "Number label=\"1000\"");
			Until(play, () => play.Show(V + "ScrollPanel/ListContent").Contains("Number label=\"20\""), "Number label=\"20\"");
			Until(play, () => Enabled(play, V + "GetWelfare"), V + "GetWelfare");

			Click(play, V + "GetWelfare");
			// The first claim is refused with a retry notice but leaves the button enabled, so the
			// second claim sends the other 25-16 request.
			Notice(play, "請稍後再試");
			Until(play, () => Enabled(play, V + "GetWelfare"), V + "GetWelfare");
			Click(play, V + "GetWelfare");
			Until(play, () => Count(play, "25-16") == 2, "25-16");
			Rewarded(play, "1000", "20");
			Until(play, () => !Enabled(play, V + "GetWelfare"), V + "GetWelfare");
		}
	}

	[Fact]
	public void WelfareNoticesShowTheChosenEvent()
	{
		using (Play play = ToEvent(10, "main-city", "welfare-activity"))
		{
			const string W = HUB + "WelfareActivity/";
			// Each tab fetches its notice by sending 24-51 with its own id; picking tab 20 below
			// sends a second request.
			Until(play, () => Array.IndexOf(play.Requests, "24-51 {\"active_id\":10}") >= 0, "24-51 {\"active_id\":10}");
			Shows(play, W + "Center/Title", "桃園雙倍");
			Shows(play, W + "Center/Description", "桃園收益翻倍\n每日兩次");
			// Only the start of the remaining-time text is fixed, since the rest depends on the
			// clock.
			Assert.StartsWith("[00ff00]活動剩餘時間：1", Text(play, W + "Time"));

			PickTab(play, 20);
			Until(play, () => Array.IndexOf(play.Requests, "24-51 {\"active_id\":20}") >= 0, "24-51 {\"active_id\":20}");
			Shows(play, W + "Center/Title", "經驗雙倍");
		}
	}

	[Fact]
	public void HeroPresentsShowsTheRecruitProgress()
	{
		using (Play play = ToEvent(15, "main-city", "hero-presents"))
		{
			const string H = HUB + "HeroPresents/";
			Shows(play, H + "ActivityTime", "[00FF00]活動時間: 1月1日-1月7日");
			// 3 of 10 recruits done: the bar reads 3 / 10 = 0.3, compared to three decimals, and
			// the text asks for 10 − 3 = 7 more.
			Shows(play, H + "ActivityProgress/ProgressLabel", "[FF0000]3[-][00FF00]/10[-]");
			Shows(play, H + "ActivityReward/Reward/RewardConditions", "[000000]再抽取[-][00ff00]7[-][000000]次法力無邊後即可獲得[-]");
			Assert.Equal(0.3f, play.Find(H + "ActivityProgress/ProgressBar").GetComponent<UIProgressBar>().value, 3);
			Until(play, () => !Active(play, H + "ActivityReward/CompleteLabel"), H + "ActivityReward/CompleteLabel");
			Until(play, () => play.Show(H + "ActivityReward/Reward/ScrollPanel/ListContent").Contains("Number label=\"100\""), "Number label=\"100\"");
			Until(play, () => play.Show(H + "ActivityReward/Reward/ScrollPanel/ListContent").Contains("Number label=\"5000\""), "Number label=\"5000\"");
		}
	}

	[Fact]
	public void OptionalGiftPicksOneReward()
	{
		using (Play play = ToEvent(5501, "main-city", "optional-gift"))
		{
			const string O = HUB + "OptionalGift/";
			const string LIST = O + "Center/ScrollView/ListContent/#";
			Shows(play, O + "Top/Num", "[00ff00]剩餘領取次數: 1\n還可儲值啟用次數: 2/3");
			Until(play, () => Text(play, O + "Top/Desc").Contains("[00FF00]300元寶"), "[00FF00]300元寶");
			Shows(play, LIST + "1/Name", "自選獎勵2");

			// The first Get brings up an alert message and no reward; the second sends 24-57 with
			// sid 2 for the row at index 1.
			Click(play, LIST + "1/Get");
			Until(play, () => play.Show().Contains("Message label=\"活動已結束\""), "the alert");
			Click(play, LIST + "1/Get");
			Until(play, () => Array.IndexOf(play.Requests, "24-57 {\"activity_id\":5501,\"sid\":2}") >= 0, "24-57 {\"activity_id\":5501,\"sid\":2}");
			Rewarded(play, "5000");
			// The claim count drops from 1 to 0 while the top-up count stays 2/3, and the other
			// row is then disabled.
			Shows(play, O + "Top/Num", "[00ff00]剩餘領取次數: 0\n還可儲值啟用次數: 2/3");
			Until(play, () => !Enabled(play, LIST + "0/Get"), LIST + "0/Get");
		}
	}

	[Fact]
	public void CornucopiaDepositsAndClaimsTheFivePointBox()
	{
		using (Play play = ToButton("Cornucopia", "main-city", "cornucopia"))
		{
			const string C = HUB + "Cornucopia/";
			Shows(play, C + "CenterCanvas/CoinBtn/SurplusLabel", "今日還剩6/10次");
			Shows(play, C + "Progress/CurNum", "當前點數：4");
			Shows(play, C + "CenterCanvas/CoinBtn/GoldLabel", "80");

			// The coin deposit gives 5000 and raises the points from 4 to 5, which turns Box5 to
			// its claimable sprite.
			Click(play, C + "CenterCanvas/CoinBtn");
			Rewarded(play, "5000");
			Shows(play, C + "Progress/CurNum", "當前點數：5");
			Until(play, () => play.Find(C + "Progress/Box5").GetComponent<UISprite>().spriteName == "gold_normal1", "gold_normal1");

			// Box10 first shows a popup that is confirmed; with only 5 points the client refuses
			// with a notice and sends no 24-49.
			Click(play, C + "Progress/Box10");
			play.Do("click RewardPopup(Clone)/Popup/Confirm");
			play.Do("wait 1");
			Notice(play, "點數不足10，無法領取");
			Assert.Equal(0, Count(play, "24-49"));
			// Box5 sends 24-49 with num 5, and after the rewards its sprite changes to the claimed
			// one.
			Click(play, C + "Progress/Box5");
			play.Do("click RewardPopup(Clone)/Popup/Confirm");
			play.Do("wait 1");
			Until(play, () => Array.IndexOf(play.Requests, "24-49 {\"num\":5}") >= 0, "24-49 {\"num\":5}");
			Rewarded(play, "10000", "10");
			Until(play, () => play.Find(C + "Progress/Box5").GetComponent<UISprite>().spriteName == "gold_normal2", "gold_normal2");
		}
	}

	[Fact]
	public void ItemChangeExchangesAnOffer()
	{
		using (Play play = ToEvent(5401, "main-city", "item-change"))
		{
			const string LIST = HUB + "ItemChange/Goods/ScrollView/ListContent/#";
			Shows(play, LIST + "0/Times", "[00FF00]剩餘次數:[-]\n[FFFFFF]2/3");
			// Row 0 offers two reward cells, while row 1 cannot be exchanged.
			Assert.Equal(2, play.Find(LIST + "0/GoodsBg/RewardList").GetComponentsInChildren<UIItemChangeGoodItemCellRenderer>().Length);
			Until(play, () => !Enabled(play, LIST + "1/Change"), LIST + "1/Change");

			// The first exchange is refused for lacking materials; the second sends 24-61 for
			// offer id 1, count 1, and uses one of three tries.
			Click(play, LIST + "0/Change");
			Notice(play, "材料不足");
			Click(play, LIST + "0/Change");
			Until(play, () => Array.IndexOf(play.Requests, "24-61 {\"activity_id\":5401,\"id\":1,\"num\":1}") >= 0, "24-61 {\"activity_id\":5401,\"id\":1,\"num\":1}");
			Rewarded(play, "50");
			Shows(play, LIST + "0/Times", "[00FF00]剩餘次數:[-]\n[FFFFFF]1/3");
		}
	}

	[Fact]
	public void DayRedPacketClaimsTodaysEnvelope()
	{
		using (Play play = ToEvent(5301, "main-city", "day-red-packet"))
		{
			const string D = HUB + "DayRedPacket/";
			Shows(play, D + "Top/Time", "1月1日-1月7日");
			Until(play, () => Text(play, D + "Top/Tips1").Contains("10%"), "10%");
			// Day 1 is already marked claimed, day 2 is open with 20 gold, and day 7 is not yet
			// open.
			Until(play, () => Active(play, D + "Center/Day1/GetLabel"), D + "Center/Day1/GetLabel");
			Shows(play, D + "Center/Day2/Status", "[00ff00]可領取");
			Shows(play, D + "Center/Day2/Gold", "20");
			Shows(play, D + "Center/Day7/Status", "未開啟");

			// Clicking the claimed day gives a notice; day 2 then sends 24-59 with day 2 and shows
			// its claimed label.
			Click(play, D + "Center/Day1");
			Notice(play, "您已領取過這個紅包");
			Click(play, D + "Center/Day2");
			Until(play, () => Array.IndexOf(play.Requests, "24-59 {\"activity_id\":5301,\"day\":2}") >= 0, "24-59 {\"activity_id\":5301,\"day\":2}");
			Rewarded(play, "20");
			Until(play, () => Active(play, D + "Center/Day2/GetLabel"), D + "Center/Day2/GetLabel");
		}
	}

	[Fact]
	public void DayRedPacketReadsTheDottedRateUnderACommaLocale()
	{
		// The culture is saved before the switch so the finally block below can restore it for
		// later tests.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		using (Play play = ToCity("main-city", "day-red-packet"))
		{
			try
			{
				// A device set to German reads "0.1" as 1 when the culture is not fixed.
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
				// The hub is opened only after the switch, so the rate is read under the German
				// culture and must still show 10%.
				play.Do("click " + TOP + "MoreActivity");
				play.Do("wait 1");
				PickTab(play, 5301);
				const string D = HUB + "DayRedPacket/";
				Until(play, () => Text(play, D + "Top/Tips1").Contains("10%"), "10%");
				Shows(play, D + "Center/Day2/Gold", "20");
			}
			finally
			{
				// The culture is restored before the using block disposes the Play.
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}
	}

	[Fact]
	public void BadGoldEggOpensABox()
	{
		using (Play play = ToEvent(5601, "main-city", "bad-gold-egg"))
		{
			const string B = HUB + "BadGoldEgg/";
			Shows(play, B + "Center/DayRwardCanvas/Label", "今日剩餘次數：[00ff00]2");
			Shows(play, B + "Center/DayRwardCanvas/DayRechargeLabel/Label", "300");
			// Good1 is marked as held and Good4 is not, until Box2 is opened.
			Until(play, () => Active(play, B + "PreviewCanvas/Grid/Good1/Have"), B + "PreviewCanvas/Grid/Good1/Have");
			Until(play, () => !Active(play, B + "PreviewCanvas/Grid/Good4/Have"), B + "PreviewCanvas/Grid/Good4/Have");

			// Box1 is already claimed, so the click gives a notice and sends no 24-63.
			Click(play, B + "Center/DayRwardCanvas/Grid/Box1");
			Notice(play, "該寶箱已領取");
			Assert.Equal(0, Count(play, "24-63"));
			Click(play, B + "Center/DayRwardCanvas/Grid/Box2");
			Until(play, () => Array.IndexOf(play.Requests, "24-63 {\"activity_id\":5601}") >= 0, "24-63 {\"activity_id\":5601}");
			Rewarded(play, "400");
			Until(play, () => Active(play, B + "PreviewCanvas/Grid/Good4/Have"), B + "PreviewCanvas/Grid/Good4/Have");
			// Opening Box2 uses one of the day's two tries, taking the count from 2 to 1.
			Shows(play, B + "Center/DayRwardCanvas/Label", "今日剩餘次數：[00ff00]1");
		}
	}

	[Fact]
	public void WorldLevelShowsTheBonusThatApplies()
	{
		using (Play play = ToEvent(89, "main-city", "world-level"))
		{
			const string W = HUB + "WorldLevel/";
			const string LIST = W + "Center/ScrollView/ListContent/#";
			// World level 60 matches only the second bonus row, so only its Active mark is shown.
			Until(play, () => Array.IndexOf(play.Requests, "24-65 {\"activity_id\":89}") >= 0, "24-65 {\"activity_id\":89}");
			Shows(play, W + "Top/Level", "當前世界等級: 60");
			Shows(play, LIST + "1/Desc", "可享受[00FF00]20%[-]經驗加成");
			Until(play, () => Active(play, LIST + "1/Active"), LIST + "1/Active");
			Until(play, () => !Active(play, LIST + "0/Active"), LIST + "0/Active");
			Until(play, () => !Active(play, LIST + "2/Active"), LIST + "2/Active");
		}
	}

	[Fact]
	public void EatFruitGivesStamina()
	{
		using (Play play = ToEvent(1, "main-city", "eat-fruit"))
		{
			const string E = HUB + "EatFruit/MoveCanvas/";
			// Before eating, the button is shown and the table hidden; after the meal they swap.
			Until(play, () => Active(play, E + "EatBtn"), E + "EatBtn");
			Until(play, () => !Active(play, E + "Table"), E + "Table");
			Shows(play, E + "Human/TalkCanvas/Label", "[5E1F00]壽司已經\n準備好了，\n快嚐嚐吧！[-]");

			Click(play, E + "EatBtn");
			// The first try is refused as outside meal time; two 24-2 requests in all mean the
			// refused try was sent too.
			Notice(play, "現在不是用餐時間");
			Until(play, () => Active(play, E + "EatBtn"), E + "EatBtn");
			Click(play, E + "EatBtn");
			Until(play, () => Count(play, "24-2") == 2, "24-2");
			Rewarded(play, "20");
			Until(play, () => !Active(play, E + "EatBtn"), E + "EatBtn");
			Until(play, () => Active(play, E + "Table"), E + "Table");
		}
	}

	[Fact]
	public void GodWishingWishesAndRisesATier()
	{
		using (Play play = ToButton("GodWishing", "main-city", "vip-player", "god-wishing"))
		{
			const string G = HUB + "GodWishing/";
			const string MAIN = G + "Center/MainView/";
			// Opening the module fetches the main list with 44-1 type 1.
			Until(play, () => Array.IndexOf(play.Requests, "44-1 {\"type\":1}") >= 0, "44-1 {\"type\":1}");
			Shows(play, G + "Top/Item2", "15");
			Shows(play, G + "Top/Time", "活動時間: 1月1日 - 1月7日");
			Shows(play, MAIN + "Center/Find/Price", "500");
			Until(play, () => play.Find(MAIN + "Center/Reward/Item1").GetComponent<UISprite>().spriteName == "99901", "99901");

			// The first wish brings the gold alert; the second waits 3 s for the animation and
			// sends 44-3 with ticket 0.
			Click(play, MAIN + "Center/Find");
			Until(play, () => play.Find("MoneyAlert(Clone)") != null, "the gold alert");
			Click(play, MAIN + "Center/Find", 3);
			Until(play, () => Array.IndexOf(play.Requests, "44-3 {\"ticket\":0}") >= 0, "44-3 {\"ticket\":0}");
			Rewarded(play, "50");
			Until(play, () => !Active(play, MAIN + "Overlay"), MAIN + "Overlay");
			// After the wish the overlay is hidden and the first reward slot shows the next tier's
			// sprite.
			Until(play, () => play.Find(MAIN + "Center/Reward/Item1").GetComponent<UISprite>().spriteName == "99911", "99911");

			// The 80%-off voucher: none held, so it is bought for 100 gold and used; the wish then costs 400.
			Click(play, MAIN + "Center/Discount");
			Shows(play, "GodWishingDiscountPopup(Clone)/Center/Item2/Title", "許願九折");
			Click(play, "GodWishingDiscountPopup(Clone)/Center/Item1/GoodsItemRenderer(Clone)");
			Shows(play, "GodWishingDiscountUsePopup(Clone)/Use/Label", "購買並使用");
			Click(play, "GodWishingDiscountUsePopup(Clone)/Use");
			Assert.Contains("花費[FFFF00]100元寶", play.Show("Alert"));
			Click(play, "Alert/YesButton");
			Until(play, () => Array.IndexOf(play.Requests, "44-2 {\"type\":1}") >= 0, "44-2 {\"type\":1}");
			Notice(play, "使用折扣牌成功");
			// The price goes from 500 to 400 once the voucher is in use.
			Shows(play, MAIN + "Center/Find/Price", "400");
			Until(play, () => Text(play, MAIN + "Center/Discount/Timer").StartsWith("許願八折"), "the discount timer");

			// The other tabs list their rows; a claim marks the row and shows the table's rewards.
			const string ROWS = G + "Center/OthersView/ScrollView/ListContent/";
			Click(play, G + "Top/Toggles/Pay");
			// Each tab sends its own list request on first opening; the rows are rebuilt in the
			// same ScrollView.
			Shows(play, ROWS + "#0/Title", "單筆儲值60元寶");
			Shows(play, ROWS + "#1/Control/Label", "儲值");
			Click(play, ROWS + "#0/Control");
			Rewarded(play, "1", "5");
			Shows(play, ROWS + "#0/Times", "剩餘1次");
			// The claimed row is left with one more use and its button is disabled.
			Assert.False(Enabled(play, ROWS + "#0/Control"));

			Click(play, G + "Top/Toggles/Consume");
			Shows(play, ROWS + "#1/Times", "進度1000/1000");
			Assert.Equal("已領", Text(play, ROWS + "#0/Control/Label"));
			Click(play, ROWS + "#1/Control");
			Rewarded(play, "2", "1");

			Click(play, G + "Top/Toggles/Score");
			Shows(play, ROWS + "#0/Title", "許願靈達到10");
			Assert.False(Enabled(play, ROWS + "#1/Control"));
			Click(play, ROWS + "#0/Control");
			Rewarded(play, "1");
			Shows(play, ROWS + "#0/Control/Label", "已領取");

			Click(play, G + "Top/Toggles/Exchange");
			Shows(play, ROWS + "#0/Times", "剩餘:3次");
			// Exchange rows show Type2 instead of Type1 for the second offer.
			Assert.True(Active(play, ROWS + "#1/Type2") && !Active(play, ROWS + "#1/Type1"));
			Click(play, ROWS + "#0/Control");
			Rewarded(play, "5");
			Shows(play, ROWS + "#0/Times", "剩餘:2次");
			// Every tab list request and every claim request went out exactly once, so no tab or
			// claim was sent twice.
			foreach (string sent in new[] { "44-1 {\"type\":2}", "44-1 {\"type\":3}", "44-1 {\"type\":5}", "44-1 {\"type\":4}", "44-6 {\"id\":1}", "44-7 {\"id\":2}", "44-4 {\"id\":1}", "44-5 {\"id\":1}" })
			{
				Assert.Equal(1, Count(play, sent));
			}
		}
	}

	[Fact]
	public void GodWishingTakesAnItemUpdateBeforeItsList()
	{
		// The extra reply file makes the first list request fail while an item update still
		// arrives.
		using (Play play = ToButton("GodWishing", "main-city", "vip-player", "god-wishing", "god-wishing-late"))
		{
			const string G = HUB + "GodWishing/";
			// The first list fails and three wish coins arrive; the header waits for a list.
			Until(play, () => Count(play, "44-1") == 1, "44-1");
			// A frame of waiting lets the failed list and the item update both be handled before
			// the tab is picked.
			play.Do("wait 1");
			Click(play, G + "Top/Toggles/Pay");
			// Item1 shows the 3 coins from the earlier item update once the Pay tab's list reply
			// has arrived.
			Shows(play, G + "Top/Item1", "3");
			Shows(play, G + "Top/Item2", "15");
		}
	}
}
