/*
 * Plays each guild feature end to end from the city screen. Every test opens a Play session loaded
 * with reply files, clicks widget paths under the guild module, and checks two things: the request
 * lines the client logged, and the text, activity or child counts of the widgets the replies
 * filled in. The helpers keep no state of their own and read only from the Play passed to them.
 * Click keeps the checks in order because it returns only after the request log has stopped
 * growing. A Sent check right after a click therefore sees that click's request, and a Text check
 * sees what its reply drew.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The guild jobs, each played from the city with the job's own replies.
/// </summary>
public class GuildTests
{
	/// <summary>
	/// Path prefix of the guild module. Every guild window path is built by appending to it, so
	/// GUILD + "ListWin/" names the list window.
	/// </summary>
	private const string GUILD = "City/AnchorModule/ArmyGroup/";

	/// <summary>
	/// Reports whether any logged request line equals the given request exactly, or starts with it
	/// followed by a space. The space rule keeps a short code from matching a longer one: "9-1"
	/// matches "9-1 {\"page_id\":1}" but not "9-13 {...}". When the JSON body is included, it must
	/// match character for character, key order included.
	/// </summary>
	private static bool Sent(Play play, string request)
	{
		return Array.Exists(play.Requests, line => line.StartsWith(request + " ") || line == request);
	}

	private static bool Active(Play play, string path)
	{
		// A missing path gives false instead of throwing. activeInHierarchy also makes an active
		// object under an inactive parent count as inactive.
		GameObject go = play.Find(path);
		return go != null && go.activeInHierarchy;
	}

	private static int Rows(Play play, string path)
	{
		// Counts only direct children, which the tests treat as rendered list rows. There is no
		// null check here, so a missing path ends the test with a NullReferenceException rather
		// than a count of zero.
		return play.Find(path).transform.childCount;
	}

	// Clicks, then runs frames in real time until the requests it caused and their answers have settled.
	private static void Click(Play play, string path)
	{
		play.Do("click " + path);
		int count = -1;
		// quiet counts consecutive 0.1 s waits after which the request count did not change, and
		// any new request resets it to zero. The -1 start means the first pass always records the
		// real length. Example: 5 requests are logged at the start and a sixth arrives during the
		// first wait. quiet stays 0, then reaches 1, 2 and 3 over the next three waits, so Click
		// returns after 0.4 s.
		for (int quiet = 0; quiet < 3; quiet = play.Requests.Length == count ? quiet + 1 : 0)
		{
			count = play.Requests.Length;
			GameHost.Wait(0.1f, true);
		}
	}

	[Fact]
	public void GuildListAppliesSearchesAndRefusesACreateWithoutSilver()
	{
		// Only the list replies are loaded here, and the test expects the guild button to open
		// ListWin. The tests that load guild-manage expect MainWin instead.
		using (Play play = Play.ToCity("Replies/guild-list.json"))
		{
			const string LIST = GUILD + "ListWin/";
			const string ROWS = LIST + "ScrollView/ListContent/";
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			Assert.True(Sent(play, "9-1 {\"page_id\":1}"));
			Assert.Equal("白虎幫 Lv.5", Text(play, ROWS + "#0/Info/Name"));
			Assert.Equal("12/30", Text(play, ROWS + "#1/Info/Member"));

			// Applying on row #0 must send the family_id the reply gave that row. Once the alert
			// is dismissed, the same button's label is expected to change.
			Click(play, ROWS + "#0/Apply");
			Assert.True(Sent(play, "9-4 {\"family_id\":12}"));
			Assert.Equal("申請成功", Text(play, "Alert/Message"));
			Click(play, "Alert/YesButton");
			Assert.Equal("取消申請", Text(play, ROWS + "#0/Apply/Label"));

			// The first Search runs with the input still empty and checks only the prompt in
			// play.Show(). The second runs after typing; it must send 9-36 with the typed name and
			// redraw row #0 from the reply.
			Click(play, LIST + "Search");
			Assert.Contains("請輸入搜尋的名字", play.Show());
			play.Do("type " + LIST + "Input 朱雀");
			Click(play, LIST + "Search");
			Assert.True(Sent(play, "9-36 {\"family_name\":\"朱雀\"}"));
			Assert.Equal("朱雀幫 Lv.2", Text(play, ROWS + "#0/Info/Name"));

			Click(play, LIST + "Create");
			// The cost label carries its color markup, so the comparison includes the tags.
			Assert.Equal("[ffff00]200000[-]", Text(play, LIST + "CreateWin/Spend2"));
			play.Do("type " + LIST + "CreateWin/Input 玄武幫");
			Click(play, LIST + "CreateWin/silver");
			Click(play, "Alert/YesButton");
			// The create request carries ctype 1 from the silver button. The refusal is expected
			// to leave CreateWin open rather than close it.
			Assert.True(Sent(play, "9-2 {\"ctype\":1,\"family_name\":\"玄武幫\"}"));
			Assert.Contains("銀幣不足", play.Show());
			Assert.True(Active(play, LIST + "CreateWin"));
		}
	}

	[Fact]
	public void GuildManageEditsTheManifestoKicksAMemberAndReviewsApplications()
	{
		using (Play play = Play.ToCity("Replies/guild-manage.json"))
		{
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			// Opening the guild with these replies must send both requests. Sent is called once
			// for each.
			Assert.True(Sent(play, "9-23") && Sent(play, "9-10"));
			Assert.Equal("青龍幫 Lv.3", Text(play, GUILD + "MainWin/Other/InfoCanvas/ArmyInfo"));
			Assert.Equal("3/30", Text(play, GUILD + "MainWin/Other/InfoCanvas/MemberNum"));
			Assert.Equal("今晚打副本", Text(play, GUILD + "MainWin/Other/Post/PostInfo"));
			Assert.Equal("幫派大廳", Text(play, GUILD + "MainWin/Panel/200001/Name"));
			Assert.True(Active(play, GUILD + "MainWin/Panel/200001/LvUp"));
			// The Pattern tab button is already active while MemberWin is not, so the member list
			// only exists after its tab is clicked.
			Assert.True(Active(play, GUILD + "Navigations/Buttons/Pattern") && Active(play, GUILD + "MemberWin") == false);

			Click(play, GUILD + "Navigations/Buttons/Manage");
			Click(play, "ManagementPopup(Clone)/Popup/Grid/XuanYan");
			// The manifesto field is read through UIInput.value, because it must open holding the
			// current text before anything is typed.
			Assert.Equal("歡迎加入", play.Find("ModifyManifestoPopup(Clone)/Popup/Input").GetComponent<UIInput>().value);
			play.Do("type ModifyManifestoPopup(Clone)/Popup/Input 招收高手");
			Click(play, "ModifyManifestoPopup(Clone)/Popup/Confirm");
			Assert.True(Sent(play, "9-3 {\"desc\":\"招收高手\"}"));
			Assert.Contains("幫派宣言修改成功！", play.Show());

			Click(play, GUILD + "Navigations/Buttons/Member");
			Assert.Equal("Tester", Text(play, GUILD + "MemberWin/ScrollView/Grid/#0/Name"));
			Assert.Equal("Gamma", Text(play, GUILD + "MemberWin/ScrollView/Grid/#1/Name"));
			// Row #2 opens a popup titled with that member's name. Kicking is confirmed through
			// the alert and sends that member's member_id.
			Click(play, GUILD + "MemberWin/ScrollView/Grid/#2");
			Assert.Equal("Beta", Text(play, "MilitaryAffairsPopup(Clone)/Popup/Title"));
			Click(play, "MilitaryAffairsPopup(Clone)/Popup/Grid/TiChu");
			Click(play, "Alert/YesButton");
			Assert.True(Sent(play, "9-5 {\"member_id\":10002}"));

			// The Audit tab redraws the same grid with applications, so row indexes now refer to
			// applicants. Agree on #0 and Refuse on #1 each send the applicant's user_id.
			Click(play, GUILD + "MemberWin/Tab/Audit");
			Assert.Equal("Delta", Text(play, GUILD + "MemberWin/ScrollView/Grid/#0/Name"));
			Click(play, GUILD + "MemberWin/ScrollView/Grid/#0/Agree");
			Assert.True(Sent(play, "9-7 {\"user_id\":10004}"));
			Assert.Contains("已同意", play.Show());
			Click(play, GUILD + "MemberWin/ScrollView/Grid/#1/Refuse");
			Assert.True(Sent(play, "9-8 {\"user_id\":10005}"));
			Assert.Contains("幫派人數已滿", play.Show());

			Click(play, GUILD + "Navigations/Buttons/Dynamic");
			Assert.Equal("Gamma 捐獻了10000銀幣", Text(play, GUILD + "DynamicWin/ScrollView/ListContent/#1/Desc"));

			// The emblem: part 1 shows 方盾 chosen; part 2's 虎紋 is chosen and saved.
			Click(play, GUILD + "Navigations/Buttons/Pattern");
			Assert.True(Sent(play, "9-59") && Active(play, GUILD + "PatternWin/ScrollView/Grid/#1/Select"));
			Assert.Equal("方盾", Text(play, GUILD + "PatternWin/ScrollView/Grid/#1/Name"));
			Click(play, GUILD + "PatternWin/Tab/Part2");
			Click(play, GUILD + "PatternWin/ScrollView/Grid/#1");
			Assert.Equal("虎紋", Text(play, GUILD + "PatternWin/ScrollView/Grid/#1/Name"));
			Click(play, GUILD + "PatternWin/Save");
			// The four pos values go out as strings, and pos3 stays "0". Only the part-2 choice
			// made on row #1 differs from what the replies gave.
			Assert.True(Sent(play, "9-60 {\"pos1\":\"102\",\"pos2\":\"202\",\"pos3\":\"0\",\"pos4\":\"402\"}"));
		}
	}

	[Fact]
	public void GuildHallTakesADonationUpgradesAndVisitsTheTemple()
	{
		// The guild-manage replies open MainWin, and the second file answers the hall requests.
		using (Play play = Play.ToCity("Replies/guild-manage.json", "Replies/guild-hall.json"))
		{
			const string HALL = GUILD + "HallWin/";
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			Click(play, GUILD + "MainWin/Panel/200001/Btn");
			Assert.True(Sent(play, "9-12"));
			Assert.Equal("20000", Text(play, HALL + "Donate1/Cost"));
			Assert.Equal("+50", Text(play, HALL + "Donate2/Offer"));
			// Donation 1 sends con_id 1 with need 20000, the same number its Cost label showed,
			// and is refused. Donation 2 sends need 0. After that, Donate1's button is expected to
			// be disabled.
			Click(play, HALL + "Donate1/Button");
			Assert.True(Sent(play, "9-13 {\"con_id\":1,\"need\":20000}"));
			Assert.Contains("銀兩不足", play.Show());
			Click(play, HALL + "Donate2/Button");
			Assert.True(Sent(play, "9-13 {\"con_id\":2,\"need\":0}"));
			Assert.False(play.Find(HALL + "Donate1/Button").GetComponent<UIButton>().isEnabled);

			Click(play, HALL + "Close");
			// The upgrade window shows progress 1500/1000. Confirming sends the building's own id
			// 200001 as tid, and the Flag under the Pattern tab button becomes active.
			Click(play, GUILD + "MainWin/Panel/200001/LvUp");
			Assert.Equal("1500/1000", Text(play, GUILD + "MainWin/UpgradeBuildWin/Progress"));
			Click(play, GUILD + "MainWin/UpgradeBuildWin/Confirm");
			Assert.True(Sent(play, "9-14 {\"tid\":200001}"));
			Assert.True(Active(play, GUILD + "Navigations/Buttons/Pattern/Flag"));

			// Panel 200002 opens YasukuniWin. Worship sends nlevel 2, the same level the Level
			// label showed as "Lv.2".
			Click(play, GUILD + "MainWin/Panel/200002/Btn");
			Assert.Equal("Lv.2", Text(play, GUILD + "YasukuniWin/Level"));
			Assert.Equal("20", Text(play, GUILD + "YasukuniWin/Cost"));
			Click(play, GUILD + "YasukuniWin/Worship");
			Assert.True(Sent(play, "9-19 {\"nlevel\":2}"));
			Assert.NotNull(play.Find("RewardPopup(Clone)"));
		}
	}

	[Fact]
	public void GuildShopBuysWithContributionAndRefusesAFinePurchase()
	{
		using (Play play = Play.ToCity("Replies/guild-manage.json", "Replies/guild-shop.json"))
		{
			const string SHOP = GUILD + "ShopWin/";
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			Click(play, GUILD + "MainWin/Panel/200004/Btn");
			// Assert.Single fails if opening the shop sends 9-17 more than once, not only if it
			// never sends it.
			Assert.Single(Array.FindAll(play.Requests, line => line.StartsWith("9-17")));
			Assert.Equal("320", Text(play, SHOP + "Devote"));
			Assert.Equal("銀幣袋", Text(play, SHOP + "ScrollView/Grid/#0/Name"));
			Assert.Equal("自選寶箱", Text(play, SHOP + "ScrollView/Grid/#1/Name"));
			Click(play, SHOP + "ScrollView/Grid/#0");
			Assert.Equal("是否花費100貢獻購買？", Text(play, "Alert/Message"));
			Click(play, "Alert/YesButton");
			// Confirming the alert that named a 100 cost sends item_id, num 1 and nlevel 1.
			Assert.True(Sent(play, "9-18 {\"item_id\":11001,\"num\":1,\"nlevel\":1}"));
			Assert.NotNull(play.Find("RewardPopup(Clone)"));

			Click(play, SHOP + "Tab/Fine");
			Assert.True(Sent(play, "9-15"));
			// After the Fine tab loads, Devote reads 220, which is 100 less than the 320 shown
			// before the purchase.
			Assert.Equal("220", Text(play, SHOP + "Devote"));
			Click(play, SHOP + "ScrollView/Grid/#0");
			Click(play, "Alert/YesButton");
			// Unlike the first tab's purchase, this one sends no nlevel field.
			Assert.True(Sent(play, "9-16 {\"item_id\":11002,\"num\":1}"));
			Assert.Contains("貢獻不足", play.Show());
		}
	}

	[Fact]
	public void GuildActivityListsDragonBallsAndOpensTheTurntable()
	{
		using (Play play = Play.ToCity("Replies/guild-manage.json", "Replies/guild-activity.json", "Replies/guild-turntable.json"))
		{
			const string HUB = GUILD + "ActivityWin/Form/";
			const string WHEEL = GUILD + "ArmyGroupTurntable/";
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			Click(play, GUILD + "MainWin/Panel/200005/Btn");
			Assert.True(Sent(play, "9-47"));
			Assert.Equal("一星龍珠", Text(play, HUB + "BomCanvas/ScrollView/ListContent/#0/Name"));
			Assert.Equal("二星龍珠", Text(play, HUB + "BomCanvas/ScrollView/ListContent/#1/Name"));
			// Contains is used because the label wraps the total in color markup, and the check
			// includes the closing tag.
			Assert.Contains("總建設度：[-]1500", Text(play, HUB + "InfoLabel"));
			Click(play, HUB + "BomCanvas/Refresh/RefreshBtn");
			Assert.Contains("刷新太頻繁", play.Show());

			// With the turntable replies loaded, the first activity icon sends 9-62 and is
			// expected to hide ActivityWin while the wheel opens.
			Click(play, HUB + "TopCanvas/ScrollView/ListContent/#0/ActivityIcon");
			Assert.True(Sent(play, "9-62"));
			Assert.False(Active(play, GUILD + "ActivityWin"));
			Assert.Equal("擁有幫派幣：2", Text(play, WHEEL + "Description/CoinNum"));
			Assert.Contains("Beta 手氣正佳獲得", Text(play, WHEEL + "Description/Background/ScrollView/Desc"));
			Click(play, WHEEL + "LuckPlate/RollPlate");
			Click(play, "Alert/YesButton");
			// Click settles only on requests, so the spin animation gets an explicit six-second
			// wait before the spin request and its tween are checked.
			play.Do("wait 6");
			Assert.True(Sent(play, "9-63"));
			// Checks the exact target z rotation of the pointer tween after the spin.
			Assert.Equal(-792f, play.Find(WHEEL + "LuckPlate/Pointer").GetComponent<TweenRotation>().to.z);
			Assert.NotNull(play.Find("RewardPopup(Clone)"));
			// The second spin goes through the same alert and is refused with the reply's message.
			Click(play, WHEEL + "LuckPlate/RollPlate");
			Click(play, "Alert/YesButton");
			Assert.Contains("今日次數已用完", play.Show());
		}
	}

	[Fact]
	public void GuildWarehouseListsTheStoredItemsAndTheAllocationLog()
	{
		using (Play play = Play.ToCity("Replies/guild-manage.json", "Replies/guild-warehouse.json"))
		{
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			// The first Cangku click is refused and Warehouse stays inactive. The second opens it,
			// so 9-49 must appear twice in the log: one request per click, answered differently
			// each time.
			Click(play, GUILD + "Navigations/Buttons/Cangku");
			Assert.Contains("倉庫尚未開放", play.Show());
			Assert.False(Active(play, GUILD + "Warehouse"));
			Click(play, GUILD + "Navigations/Buttons/Cangku");
			Assert.Equal(2, Array.FindAll(play.Requests, line => line.StartsWith("9-49")).Length);
			Assert.Equal("2", Text(play, GUILD + "Warehouse/Have"));
			Assert.Equal("幫派幣", Text(play, GUILD + "Warehouse/ScrollView/Grid/#1/Name"));
			Click(play, GUILD + "Warehouse/Log");
			Assert.True(Sent(play, "9-51"));
			Assert.Equal("5月4日 21:30", Text(play, GUILD + "Warehouse/AllocationLogWin/From/Canvas/ScrollView/ListContent/#0/From/TimeLabel"));
			Assert.Equal("銀幣袋", Text(play, GUILD + "Warehouse/AllocationLogWin/From/Canvas/ScrollView/ListContent/#0/From/RewardPanel/#0/Name"));
			Click(play, GUILD + "Warehouse/AllocationLogWin/From/CloseBtn");
			// Closing the warehouse is expected to return to an active MainWin.
			Click(play, GUILD + "Warehouse/Close");
			Assert.True(Active(play, GUILD + "MainWin"));
		}
	}

	[Fact]
	public void GuildCopyClaimsAKillBuysAnAttemptInspiresAndRanksTheDamage()
	{
		using (Play play = Play.ToCity("Replies/guild-manage.json", "Replies/guild-copy.json"))
		{
			const string COPY = GUILD + "CopyWin/";
			const string ROWS = COPY + "ScrollView/ListContent/";
			const string FIGHT = COPY + "ArmyCopyFightWin(Clone)/";
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			Click(play, GUILD + "MainWin/Panel/200003/Btn");
			Assert.True(Sent(play, "9-64"));
			Assert.Equal("董卓", Text(play, ROWS + "#0/CopyName"));
			Assert.Equal("300/1200", Text(play, ROWS + "#0/Progress/Label"));
			Assert.Equal("擊殺董卓開啟", Text(play, ROWS + "#1/ConditionLabel"));
			// Row #2's reward claim sends fbid 1001 with batch 0 and turns that button's label to
			// its claimed text. The GetReward button afterwards finds nothing left to claim.
			Click(play, ROWS + "#2/RewardBtn");
			Assert.True(Sent(play, "9-67 {\"fbid\":1001,\"batch\":0}"));
			Assert.NotNull(play.Find("RewardPopup(Clone)"));
			Assert.Equal("已領取", Text(play, ROWS + "#2/RewardBtn/Label"));
			Click(play, COPY + "PromptCanvas/GetReward");
			Assert.Contains("沒有獎勵可以領取", play.Show());

			// Row #0 opens a fight window cloned under CopyWin with zero attempts left. Fight then
			// offers an attempt for purchase, and buying it sends 9-66 and raises the count to 1.
			Click(play, ROWS + "#0");
			Assert.Equal("剩餘次數：0", Text(play, FIGHT + "FightNum/Label"));
			Click(play, FIGHT + "Fight");
			Assert.Equal("是否花費20元寶購買一次挑戰次數？", Text(play, "Alert/Message"));
			Click(play, "Alert/YesButton");
			Assert.True(Sent(play, "9-66"));
			Assert.Equal("剩餘次數：1", Text(play, FIGHT + "FightNum/Label"));
			// FightNum is refused while an attempt remains. Inspire then sends 9-65 and updates
			// both its bonus label and its gold cost.
			Click(play, FIGHT + "FightNum");
			Assert.Contains("請先使用完挑戰次數", play.Show());
			Click(play, FIGHT + "Inspir");
			Click(play, "Alert/YesButton");
			Assert.True(Sent(play, "9-65"));
			Assert.Equal("鼓舞+5%", Text(play, FIGHT + "Inspir/Label"));
			Assert.Equal("20", Text(play, FIGHT + "Inspir/Gold"));

			// The stage fight: Tester's heroes fall to 董卓; the result panel, then the copy list again with the boss at 50.
			Click(play, FIGHT + "Fight");
			// The stage fight sends row #0's fbid 1002, which is not the fbid of the row claimed
			// above.
			Assert.True(Sent(play, "9-68 {\"fbid\":1002}"));
			// Battle playback produces no requests Click could settle on, so WaitFor polls for the
			// result panel. The extra second lets the panel fill in its reward values.
			play.WaitFor(() => play.Find("Battle/BattleNormalFinish(Clone)") != null, "the result panel");
			play.Do("wait 1");
			Assert.Equal("500", Text(play, "Battle/BattleNormalFinish(Clone)/Victory/Reward/Silver/Value"));
			Click(play, "Battle/BattleNormalFinish(Clone)/Victory/Confirm");
			// Confirming destroys the whole Battle object. The copy list is then requested again,
			// which is why 9-64 is counted twice and row #0 now shows 50/1200.
			Assert.Null(play.Find("Battle"));
			Assert.Equal(2, Array.FindAll(play.Requests, r => r.StartsWith("9-64")).Length);
			Assert.True(Active(play, COPY));
			Assert.Equal("50/1200", Text(play, ROWS + "#0/Progress/Label"));

			Click(play, COPY + "HurtRank");
			Assert.True(Sent(play, "9-69"));
			// The rank name includes the guild tag and its color markup as the client builds it.
			Assert.Equal("Tester[ff6600] [青龍幫]", Text(play, COPY + "ArmyCopyDangerPopup(Clone)/ScrollView/ListContent/#0/Name"));
			Assert.Equal("2", Text(play, COPY + "ArmyCopyDangerPopup(Clone)/ScrollView/ListContent/#1/Rank"));
		}
	}

	[Fact]
	public void GuildCopyListsTheKilledStagesWhenNoneIsOpen()
	{
		using (Play play = Play.ToCity("Replies/guild-manage.json", "Replies/guild-copy.json", "Replies/guild-copy-cleared.json"))
		{
			const string ROWS = GUILD + "CopyWin/ScrollView/ListContent/";
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			Click(play, GUILD + "MainWin/Panel/200003/Btn");
			Assert.True(Sent(play, "9-64"));
			// With the cleared-stage replies loaded, the list must hold exactly two rows.
			Assert.Equal(2, Rows(play, ROWS));
		}
	}

	[Fact]
	public void GroupWarSignsUpRefusesTheAdditionAndWatchesAPreliminaryDay()
	{
		using (Play play = Play.ToCity("Replies/guild-manage.json", "Replies/guild-activity.json", "Replies/group-war.json"))
		{
			const string WAR = GUILD + "GroupWar/";
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			Click(play, GUILD + "MainWin/Panel/200005/Btn");
			// The same #0 activity icon opened the turntable in the activity test. Here, with the
			// group-war replies loaded after guild-activity.json, it is expected to open GroupWar
			// and send 40-1.
			Click(play, GUILD + "ActivityWin/Form/TopCanvas/ScrollView/ListContent/#0/ActivityIcon");
			Assert.True(Sent(play, "40-1"));
			Assert.Equal("接受報名中", Text(play, WAR + "Bottom/RegisterStatus"));
			Assert.StartsWith("距離報名截至還剩餘：", Text(play, WAR + "Bottom/StartTime"));
			// The stage label is written one character per line, so the expected text has newlines
			// between characters.
			Assert.Equal("已\n結\n束", Text(play, WAR + "Center/Preliminary1/Label"));
			Assert.False(play.Find(WAR + "Center/Preliminary3").GetComponent<UIButton>().isEnabled);
			Click(play, WAR + "Center/SignList");
			Assert.Equal(2, Rows(play, WAR + "GroupWarSignList(Clone)/ScrollView/Layout"));
			Assert.Equal("白虎幫", Text(play, WAR + "GroupWarSignList(Clone)/ScrollView/Layout/#1/Name"));
			Assert.Equal("Lv.2", Text(play, WAR + "GroupWarSignList(Clone)/ScrollView/Layout/#1/Level"));
			Click(play, WAR + "GroupWarSignList(Clone)/Close");
			// Registering sends 40-3, relabels the button and disables it, so it cannot be clicked
			// twice.
			Click(play, WAR + "Bottom/Register");
			Assert.True(Sent(play, "40-3"));
			Assert.Equal("已報名", Text(play, WAR + "Bottom/Register/Label"));
			Assert.False(play.Find(WAR + "Bottom/Register").GetComponent<UIButton>().isEnabled);
			Click(play, WAR + "Bottom/Refresh");
			Assert.Contains("已刷新出戰名單", play.Show());
			Click(play, WAR + "Bottom/Addition");
			Assert.True(Sent(play, "40-5"));
			Assert.Contains("名列前茅", play.Show());
			Click(play, WAR + "Center/Preliminary2");
			// The preliminary day view asks for day 2, type 1, page 1 with an empty nickname. The
			// record view below sends the same request with type 2.
			Assert.True(Sent(play, "40-8 {\"day\":2,\"type\":1,\"page\":1,\"nickname\":\"\"}"));
			const string DAY = WAR + "GroupWarPreliminary(Clone)/";
			Assert.Equal("青龍幫\nTester", Text(play, DAY + "Bottom/Arena1/Content/Attacker/Name"));
			Assert.True(Active(play, DAY + "Bottom/Arena1/Content/Attacker/Win"));
			Assert.Equal("朱雀幫\nLin", Text(play, DAY + "Bottom/Arena2/Content/Defender/Name"));
			// An arena with no fight in the reply keeps its Content inactive rather than showing
			// empty names.
			Assert.False(Active(play, DAY + "Bottom/Arena3/Content"));
			Click(play, DAY + "Center/GroupWarMessager(Clone)/Bar");
			// Clicking the messenger bar sends 40-21 with zero city and place and empty unique
			// ids. The report text joins its lines with newlines.
			Assert.True(Sent(play, "40-21 {\"day\":2,\"cityid\":0,\"place\":0,\"ak_unique\":\"\",\"df_unique\":\"\"}"));
			Assert.Equal("Tester 擊敗 Kai\nBeta 攻擊 Lin", Text(play, DAY + "Center/GroupWarMessager(Clone)/Panel/Report"));
			Click(play, DAY + "Top/Chat");
			Assert.True(Sent(play, "40-22"));
			// The chat history opens with the guild tag in color markup. Sending typed text posts
			// it in 40-23, and the reply refuses it.
			Assert.StartsWith("[00ff00][青龍幫][-] Beta: 好\n", Text(play, DAY + "GroupWarChat(Clone)/Popup/Messages"));
			play.Do("type " + DAY + "GroupWarChat(Clone)/Popup/Input 集合");
			Click(play, DAY + "GroupWarChat(Clone)/Popup/Send");
			Assert.True(Sent(play, "40-23 {\"msg\":\"集合\"}"));
			Assert.Contains("元寶不足", play.Show());
		}
	}

	[Fact]
	public void GroupWarPreliminaryRanksRecordsAndRewards()
	{
		using (Play play = Play.ToCity("Replies/guild-manage.json", "Replies/guild-activity.json", "Replies/group-war.json"))
		{
			const string DAY = GUILD + "GroupWar/GroupWarPreliminary(Clone)/";
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			Click(play, GUILD + "MainWin/Panel/200005/Btn");
			Click(play, GUILD + "ActivityWin/Form/TopCanvas/ScrollView/ListContent/#0/ActivityIcon");
			Click(play, GUILD + "GroupWar/Center/Preliminary2");
			// The rank popup first lists two players. The Family tab reuses the same ListContent,
			// so the row count changes to three.
			Click(play, DAY + "Top/Rank");
			Assert.True(Sent(play, "40-6"));
			Assert.Equal(2, Rows(play, DAY + "GroupWarRank(Clone)/Center/ScrollView/ListContent"));
			Assert.Equal("Kai", Text(play, DAY + "GroupWarRank(Clone)/Center/ScrollView/ListContent/#1/Name"));
			Assert.Equal("2", Text(play, DAY + "GroupWarRank(Clone)/Center/ScrollView/ListContent/#1/Rank"));
			Click(play, DAY + "GroupWarRank(Clone)/Center/Family");
			Assert.True(Sent(play, "40-7"));
			Assert.Equal(3, Rows(play, DAY + "GroupWarRank(Clone)/Center/ScrollView/ListContent"));
			Assert.Equal("朱雀幫", Text(play, DAY + "GroupWarRank(Clone)/Center/ScrollView/ListContent/#2/Name"));
			Assert.Equal("20", Text(play, DAY + "GroupWarRank(Clone)/Center/ScrollView/ListContent/#2/Score"));
			Click(play, DAY + "GroupWarRank(Clone)/Center/Close");
			// Closing destroys the cloned popup, so Find is expected to return null rather than an
			// inactive object.
			Assert.Null(play.Find(DAY + "GroupWarRank(Clone)"));
			Click(play, DAY + "Top/Record");
			Assert.True(Sent(play, "40-8 {\"day\":2,\"type\":2,\"page\":1,\"nickname\":\"\"}"));
			Assert.True(Active(play, DAY + "GroupWarRecord(Clone)/Top/ScrollView/Layout"));
			Assert.Equal(2, Rows(play, DAY + "GroupWarRecord(Clone)/Top/ScrollView/Layout"));
			Assert.Equal("朱雀幫\nLin", Text(play, DAY + "GroupWarRecord(Clone)/Top/ScrollView/Layout/#1/Defender/Name"));
			Assert.True(Active(play, DAY + "GroupWarRecord(Clone)/Top/ScrollView/Layout/#0/Attacker/Win"));
			Click(play, DAY + "GroupWarRecord(Clone)/Top/ScrollView/Layout/#0/Check");
			// The Check button on record row #0 sends that row's battle_key. The report battle is
			// then awaited like the stage fight, with a short wait for its labels.
			Assert.True(Sent(play, "20-4 {\"battle_key\":\"b1\"}"));
			play.WaitFor(() => play.Find("Battle/BattleReportFinish(Clone)") != null, "the report result");
			play.Do("wait 0.2");
			Assert.Equal("Kai", Text(play, "Battle/BattleReportFinish(Clone)/UserInfo/RightName"));
			Assert.Equal("勝", Text(play, "Battle/BattleReportFinish(Clone)/UserInfo/LeftResult"));
			Click(play, "Battle/BattleReportFinish(Clone)/Confirm");
			Assert.Null(play.Find("Battle"));
			// After the report closes, the record list must still be active underneath.
			Assert.True(Active(play, DAY + "GroupWarRecord(Clone)/Top/ScrollView/Layout"));
			Click(play, DAY + "GroupWarRecord(Clone)/Top/Search/Button");
			Assert.Contains("請輸入玩家暱稱", play.Show());
			Click(play, DAY + "GroupWarRecord(Clone)/Top/Menu/Back");
			// The More menu's Review is clicked again before each review button, because the
			// popups are reached only through it.
			Click(play, DAY + "Top/More/Review");
			Click(play, DAY + "Top/More/OtherNavigations/Buttons/Rank");
			Assert.Equal(3, Rows(play, DAY + "GroupWarRankRewardReview(Clone)/ScrollView/Layout"));
			Assert.Equal("第1名", Text(play, DAY + "GroupWarRankRewardReview(Clone)/ScrollView/Layout/#0/Info"));
			Assert.Equal("初級精煉石", Text(play, DAY + "GroupWarRankRewardReview(Clone)/ScrollView/Layout/#0/Rewards/#1/Name"));
			Click(play, DAY + "GroupWarRankRewardReview(Clone)/Family");
			// The Family tab changes the tips text and cuts the reward rows from three to two.
			Assert.Contains("前19名", Text(play, DAY + "GroupWarRankRewardReview(Clone)/Tips"));
			Assert.Equal(2, Rows(play, DAY + "GroupWarRankRewardReview(Clone)/ScrollView/Layout"));
			Click(play, DAY + "GroupWarRankRewardReview(Clone)/Close");
			Click(play, DAY + "Top/More/Review");
			Click(play, DAY + "Top/More/OtherNavigations/Buttons/Competition");
			Assert.Equal("賽事獎勵", Text(play, DAY + "GroupWarRewardReview(Clone)/Title/Label"));
			Assert.Equal(4, Rows(play, DAY + "GroupWarRewardReview(Clone)/ScrollView/Layout"));
			Assert.Equal("預選賽勝利", Text(play, DAY + "GroupWarRewardReview(Clone)/ScrollView/Layout/#0/Info"));
			Assert.Equal("銀幣袋", Text(play, DAY + "GroupWarRewardReview(Clone)/ScrollView/Layout/#0/Rewards/#0/Name"));
		}
	}

	[Fact]
	public void GroupWarFinalListsTheCityHoldersAndTheStoreSells()
	{
		using (Play play = Play.ToCity("Replies/guild-manage.json", "Replies/guild-activity.json", "Replies/group-war.json", "Replies/group-war-final.json"))
		{
			const string WAR = GUILD + "GroupWar/";
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			Click(play, GUILD + "MainWin/Panel/200005/Btn");
			Click(play, GUILD + "ActivityWin/Form/TopCanvas/ScrollView/ListContent/#0/ActivityIcon");
			// Final2 is disabled. Final1 sends 40-9 with zero city and round, page 1 and empty
			// unique ids.
			Assert.False(play.Find(WAR + "Center/Final2").GetComponent<UIButton>().isEnabled);
			Click(play, WAR + "Center/Final1");
			Assert.True(Sent(play, "40-9 {\"cityid\":0,\"round\":0,\"page\":1,\"ak_unique\":\"\",\"df_unique\":\"\"}"));
			// The list text ends every entry with a newline, and "?" stands where the reply gave
			// no third holder. PalaceInfo stays hidden in this final.
			Assert.Equal("1: 青龍幫\n2: 白虎幫\n3: ?\n", Text(play, WAR + "GroupWarFinal(Clone)/Center/List"));
			Assert.False(Active(play, WAR + "GroupWarFinal(Clone)/PalaceInfo"));
			Click(play, WAR + "GroupWarFinal(Clone)/Top/Back");
			Assert.Null(play.Find(WAR + "GroupWarFinal(Clone)"));

			const string STORE = WAR + "GroupWarStore(Clone)/Popup/";
			Click(play, WAR + "Top/Store");
			Assert.True(Sent(play, "40-17"));
			Assert.Equal("剩餘重新整理次數：3/5", Text(play, STORE + "RefreshCount"));
			Assert.Equal("120", Text(play, STORE + "ScrollView/ListContent/#0/ItemPrice/Price"));
			// Row #1's price is checked through its currency sprite name, not through a label.
			Assert.Equal("godjade", play.Find(STORE + "ScrollView/ListContent/#1/ItemPrice/TypeIcon").GetComponent<UISprite>().spriteName);
			Click(play, STORE + "ScrollView/ListContent/#0/Buy");
			// Buying row #0 sends its sid and id. Its Buy button is then disabled, and Close
			// destroys the store clone.
			Assert.True(Sent(play, "40-18 {\"sid\":3,\"id\":11002}"));
			Assert.Contains("兌換成功!", play.Show());
			Assert.False(play.Find(STORE + "ScrollView/ListContent/#0/Buy").GetComponent<UIButton>().isEnabled);
			Click(play, STORE + "Close");
			Assert.Null(play.Find(WAR + "GroupWarStore(Clone)"));
		}
	}

	[Fact]
	public void GroupWarPalaceFinalShowsTheHolderAndTakesThePartyReward()
	{
		using (Play play = Play.ToCity("Replies/guild-manage.json", "Replies/guild-activity.json", "Replies/group-war.json", "Replies/group-war-palace.json"))
		{
			const string PALACE = GUILD + "GroupWar/GroupWarFinal(Clone)/PalaceInfo/";
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			Click(play, GUILD + "MainWin/Panel/200005/Btn");
			Click(play, GUILD + "ActivityWin/Form/TopCanvas/ScrollView/ListContent/#0/ActivityIcon");
			Click(play, GUILD + "GroupWar/Center/Final3");
			// Final3 sends 40-12 rather than 40-9. It reuses the GroupWarFinal window and shows
			// PalaceInfo with the holder and two reward rows.
			Assert.True(Sent(play, "40-12 {\"round\":0,\"page\":1,\"ctype\":0,\"nickname\":\"\"}"));
			Assert.Equal("100009: 青龍幫\n", Text(play, GUILD + "GroupWar/GroupWarFinal(Clone)/Center/List"));
			Assert.Equal("青龍幫", Text(play, PALACE + "Master/Name"));
			Assert.Equal(2, Rows(play, PALACE + "Reward/ScrollView/Grid"));
			Assert.Equal("慶功宴", Text(play, PALACE + "Party/Label"));
			// The party button sends 40-14, and the reply's reward text is expected in Show.
			Click(play, PALACE + "Party");
			Assert.True(Sent(play, "40-14"));
			Assert.Contains("赴宴獎勵", play.Show());
		}
	}

	[Fact]
	public void GrabPearlShowsTheLogBuildsACrewSummonsWithSilverAndRaids()
	{
		using (Play play = Play.ToCity("Replies/guild-manage.json", "Replies/guild-activity.json", "Replies/grab-pearl.json"))
		{
			const string GRAB = GUILD + "GrabPearl/";
			const string TILES = GRAB + "ScrollView/ListContent/#0/Grid/";
			Click(play, "City/AnchorBottom/Navigations/ArmyGroup");
			Click(play, GUILD + "MainWin/Panel/200005/Btn");
			// Grab pearl is the second activity icon, #1, and opening it sends 50-1 with page 1.
			Click(play, GUILD + "ActivityWin/Form/TopCanvas/ScrollView/ListContent/#1/ActivityIcon");
			Assert.True(Sent(play, "50-1 {\"page\":1}"));
			Assert.Equal("剩餘搶奪次數：3", Text(play, GRAB + "GrabNum"));
			Assert.Equal("[FF00C6]白虎幫[-]", Text(play, TILES + "MountainsItemRenderer(Clone)/NameLabel"));
			// The enemy marker Didui is active on the tile, and the name label keeps its color
			// markup.
			Assert.True(Active(play, TILES + "MountainsItemRenderer(Clone)/Didui"));
			Click(play, GRAB + "LogBtn");
			Assert.True(Sent(play, "50-4"));
			Assert.Contains("朱雀幫[-]幫派的成員[FFAE00]Lin", Text(play, GRAB + "SnatchLogWin/From/Canvas/ScrollView/ListContent/#0/InfoLabel"));
			Click(play, GRAB + "SnatchLogWin/From/CloseBtn");
			Click(play, TILES + "MountainsItemRenderer(Clone)");
			Assert.Equal("3級", Text(play, GRAB + "SnatchWin/From/GangLevel/GangLevelLabel"));
			Assert.Equal("18/30", Text(play, GRAB + "SnatchWin/From/GangPeople/GangPeopleLabel"));
			Assert.True(Active(play, GRAB + "SnatchWin/From/HostileLabel"));
			// SnatchBtn opens GrabTeamWin with the crew already seated in Slot0 and Slot1, and a
			// crown on Slot0.
			Click(play, GRAB + "SnatchWin/From/SnatchBtn");
			const string TEAM = GRAB + "GrabTeamWin/";
			const string SLOTS = TEAM + "Bom/BomCanvas/ScrollView/PlayCanvas/";
			const string BETA = TEAM + "Top/TopCanvas/ScrollView/ListContent/#1/";
			Assert.Equal("Tester", Text(play, SLOTS + "Slot0/Name"));
			Assert.True(Active(play, SLOTS + "Slot0/Crown"));
			Assert.Equal("Gamma", Text(play, SLOTS + "Slot1/Name"));
			Assert.Equal(2, Rows(play, TEAM + "Top/TopCanvas/ScrollView/ListContent"));
			Assert.Equal("Beta", Text(play, BETA + "Name"));
			// Row #1's member has no CheckToggle until bought. The buy popup shows 250, and buying
			// sends that member's cuser_id 10002 and shows the toggle.
			Assert.False(Active(play, BETA + "CheckToggle"));
			Click(play, BETA + "Grid/BtnBuy");
			Assert.Equal("250", Text(play, "GrabTeamBuyPopup(Clone)/Background/Canvas/Bg/LabelPrice/Sprite/Label"));
			Click(play, "GrabTeamBuyPopup(Clone)/Background/Canvas/BtnBuy");
			Assert.True(Sent(play, "50-2 {\"cuser_id\":10002}"));
			Assert.True(Active(play, BETA + "CheckToggle"));
			// Ticking the toggle seats the bought member in the next free slot, Slot2.
			Click(play, BETA + "CheckToggle");
			Assert.Equal("Beta", Text(play, SLOTS + "Slot2/Name"));
			Click(play, TEAM + "Bom/PlayBtn");
			// fight_ids joins the seated members' ids with "|" in slot order, so 10002 comes last.
			// One click must log both this request and the battle request.
			Assert.True(Sent(play, "50-3 {\"fight_ids\":\"10001|10003|10002\"}"));
			Assert.True(Sent(play, "20-2 {\"battle_key\":\"gp-1\"}"));
			// The raid is watched until BattleTeam's Result becomes active, and its sprite name
			// must then read "win".
			play.WaitFor(() => Active(play, "City/AnchorModule/BattleTeam/Result"), "the end of the raid");
			Assert.Equal("win", play.Find("City/AnchorModule/BattleTeam/Result").GetComponent<UISprite>().spriteName);
		}
	}
}
