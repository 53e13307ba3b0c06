/*
 * Drives the hero bag, hero promotion, formation, association, partner and other-player lineup
 * screens end to end. Each test starts a Play in the city with Replies/heroes.json plus its own
 * replies, clicks through scene paths and checks both the text that Show renders and the request
 * lines collected in Play.Requests. ToHeroBag and ToFormation open the two modules; Sent counts
 * requests by prefix; ClickRow reaches list rows by index, and Click fails on any message that Do
 * returns. Several steps repeat a request and expect a refusal and then a success, so the steps
 * must stay in their order.
 */
using System;
using Xunit;

/// <summary>
/// The hero jobs, each played from the city over the shared hero team of Replies/heroes.json.
/// </summary>
public class HeroTests
{
	/// <summary>
	/// Root path of the hero bag module; every bag path in these tests is built on it.
	/// </summary>
	private const string BAG = "City/AnchorModule/Hero";

	/// <summary>
	/// Loads heroes.json before the job's replies and opens the bag. The caller owns the returned
	/// Play and disposes it through using.
	/// </summary>
	private static Play ToHeroBag(string replies)
	{
		Play play = Play.ToCity("Replies/heroes.json", replies);
		play.Do("click City/AnchorBottom/Navigations/Hero");
		// Gives the module half a second to open before any test looks up its nodes.
		play.Do("wait 0.5");
		return play;
	}

	/// <summary>
	/// Raw prefix match: "2-10 " counts both the num 1 and num 5 strengthen requests, which gives
	/// the 2 checked at the end of the strengthen test.
	/// </summary>
	private static int Sent(Play play, string request)
	{
		return Array.FindAll(play.Requests, line => line.StartsWith(request)).Length;
	}

	// The index-th row of a list (rows share their prefab's name), clicked at the given child path.
	private static void ClickRow(Play play, string list, int index, string child)
	{
		// Rows share one prefab name, so a path cannot tell them apart; GetChild picks one by
		// position and throws if index is past the last row.
		UnityEngine.Transform row = play.Find(list).transform.GetChild(index);
		// UICamera.Click returns false when the node cannot take the click, and the assert then
		// names the child path.
		Assert.True(UICamera.Click(row.Find(child).gameObject), "not clickable: " + child);
		play.Do("wait 0.5");
	}

	[Fact]
	public void HeroBagListsHeroesCombinesFragmentsAndExpands()
	{
		using (Play play = ToHeroBag("Replies/hero-bag.json"))
		{
			string bag = play.Show(BAG);
			// Labels keep their colour tags, [rrggbb] up to [-], so the expected strings carry the
			// tags too.
			Assert.Contains("[ffff00]Lv.10[-] [ff00ff]趙雲[-]", bag);
			Assert.Contains("[ffff00]Lv.3[-] [00A8FF]張飛[-]", bag);
			// The carried count moves from 4/300 to 5/300 after combining and to 5/310 after the
			// paid expansion.
			Assert.Contains("攜帶數: [00ff00]4/300", bag);

			// A hero's detail.
			ClickRow(play, BAG + "/ListPanel/List", 1, "Head/Icon");
			// The detail popup is created at the scene root, not under BAG.
			string detail = play.Show("HeroPopup(Clone)/Panel/HeroInfo");
			Assert.Contains("等級: 10/30", detail);
			Assert.Contains("擁有碎片: 12/10", detail);
			play.Do("click HeroPopup(Clone)/Border/Top/Close");

			// The fragment tab: Zhao Yun's 12 of 10 can be combined, Zhang Fei's 5 of 20 cannot.
			UICamera.Click(play.Find(BAG + "/Menu/Tab").transform.GetChild(1).gameObject);
			play.Do("wait 0.5");
			string debris = play.Show(BAG + "/ListPanel");
			Assert.Contains("進度: 12/10", debris);
			Assert.Contains("進度: [dd0000]5[4a190a]/20", debris);
			ClickRow(play, BAG + "/ListPanel/List", 0, "Combine");
			// WaitFor keeps running frames until the predicate holds; the text names what was
			// awaited.
			play.WaitFor(() => play.Show("LabelAlert(Clone)").Contains("招募成功"), "the combining");
			// Four heroes plus the combined one gives 5, which matches the 5/300 read later.
			play.WaitFor(() => ModelManager.GetModel<GlobalModel>().Heroes.Count == 5, "the new hero");
			Assert.Equal(1, Sent(play, "2-3 {\"etid\":21}"));

			// Expanding: the first try is refused (no gold), the second adds 10 places.
			UICamera.Click(play.Find(BAG + "/Menu/Tab").transform.GetChild(0).gameObject);
			play.Do("wait 0.5");
			Assert.Contains("攜帶數: [00ff00]5/300", play.Show(BAG + "/Bottom"));
			play.Do("click " + BAG + "/Menu/ButtonExpand");
			// The confirmation is shown before anything is sent; only YesButton sends the request.
			Assert.Contains("購買10個英雄背包攜帶數量", play.Show("Alert/Message"));
			play.Do("click Alert/YesButton");
			play.WaitFor(() => play.Show("Alert/Message").Contains("元寶不足"), "the refusal");
			// This click closes the refusal alert so the button can be pressed again.
			play.Do("click Alert/YesButton");
			play.Do("click " + BAG + "/Menu/ButtonExpand");
			play.Do("click Alert/YesButton");
			play.WaitFor(() => play.Show(BAG + "/Bottom").Contains("攜帶數: [00ff00]5/310"), "the new capacity");
			// Both tries send the same request; only the second is accepted, and 300 + 10 gives
			// the 310.
			Assert.Equal(2, Sent(play, "3-8 {\"bid\":7}"));
		}
	}

	[Fact]
	public void HeroStrengthenRaisesLevelOnceAndFiveTimes()
	{
		using (Play play = ToHeroBag("Replies/hero-strengthen.json"))
		{
			const string PANEL = BAG + "/HeroPromotePopup(Clone)/HeroStrengthen/Bottom";
			// Row 2 is Zhang Fei, as the name check below shows.
			ClickRow(play, BAG + "/ListPanel/List", 2, "ButtonOperate");
			Assert.Contains("張飛", play.Show(BAG + "/HeroPromotePopup(Clone)/HeroInfo/HeroName"));
			Assert.Contains("等級: 3/30", play.Show(PANEL));
			// Show renders each node as its relative path followed by label="text", which is why
			// the expected strings take that form.
			Assert.Contains("Once/Price label=\"300\"", play.Show(PANEL));
			Assert.Contains("Hp/Label label=\"4629\"", play.Show(PANEL));

			play.Do("click " + PANEL + "/Once");
			play.WaitFor(() => play.Show(PANEL).Contains("等級: 4/30"), "level 4");
			play.Do("click " + PANEL + "/More");
			// One level from Once and five from More: 3 + 1 + 5 = 9.
			play.WaitFor(() => play.Show(PANEL).Contains("等級: 9/30"), "level 9");
			Assert.Equal(1, Sent(play, "2-10 {\"htid\":12,\"num\":1}"));
			Assert.Equal(1, Sent(play, "2-10 {\"htid\":12,\"num\":5}"));

			// Level 9 costs 2000 silver and 1700 are left: nothing is sent.
			play.WaitFor(() => GlobalModel.GetUser().silver == 1700, "the silver left");
			play.Do("click " + PANEL + "/Once");
			play.Do("wait 0.5");
			Assert.Equal(2, Sent(play, "2-10 "));
		}
	}

	[Fact]
	public void HeroReliveNeedsTheLevelThenRaisesRelive()
	{
		using (Play play = ToHeroBag("Replies/hero-relive.json"))
		{
			const string PANEL = BAG + "/HeroPromotePopup(Clone)/HeroRelive";
			// Zhang Fei at level 1 falls short of the level 5 the first relive needs.
			ClickRow(play, BAG + "/ListPanel/List", 3, "ButtonRelive");
			Assert.Contains("Relive/Price label=\"5000\"", play.Show(PANEL));
			Assert.Contains("Grid/Hp/NewLabel label=\"[00FF00]  +105[-]\"", play.Show(PANEL));
			play.Do("click " + PANEL + "/Bottom/Relive");
			Assert.Contains("5級才能繼續進階", play.Show("LabelAlert(Clone)"));
			// The level check refuses on the client, so no request is sent.
			Assert.Equal(0, Sent(play, "2-9 "));

			// The costs of each relive level: +2 takes one copy of the hero.
			Click(play, BAG + "/HeroPromotePopup(Clone)/HeroInfo/Preview");
			Assert.Contains("Level/Label label=\"+2\"", play.Show("HeroReliveMaterialPopup(Clone)"));
			// Reads the raw label of the second layout row, which the assert above shows is the +2
			// row.
			Assert.Equal("1", play.Find("HeroReliveMaterialPopup(Clone)/ScrollView/Layout").transform.GetChild(1).Find("Materials/Material4/Number").GetComponent<UILabel>().text);
			Click(play, "HeroReliveMaterialPopup(Clone)/Title/Close");

			// Zhao Yun at level 10 pays the 5000 silver and rises to +1.
			play.Do("click " + BAG + "/HeroPromotePopup(Clone)/TabPanel/Close");
			play.Do("wait 0.5");
			ClickRow(play, BAG + "/ListPanel/List", 1, "ButtonRelive");
			play.Do("click " + PANEL + "/Bottom/Relive");
			// Matching only the leading 5 lets the wait end as soon as the result popup is filled;
			// the exact value is checked below.
			play.WaitFor(() => play.Show("HeroReliveSuccPopup(Clone)").Contains("TargetAttribute/Hp label=\"5"), "the relive result");
			Assert.Equal(1, Sent(play, "2-9 {\"htid\":11}"));
			Assert.Contains("+1", play.Show(BAG + "/HeroPromotePopup(Clone)/HeroInfo/ReliveLevel"));
			string result = play.Show("HeroReliveSuccPopup(Clone)/Attribute");
			// The relive raises Hp from 4950 to 5808.
			Assert.Contains("SourceAttribute/Hp label=\"4950\"", result);
			Assert.Contains("TargetAttribute/Hp label=\"5808\"", result);
		}
	}

	// Clicks a node, failing when it is missing or not clickable, and lets half a second pass.
	private static void Click(Play play, string path)
	{
		// Do answers with an empty string when the click succeeds, so any returned message fails
		// the test.
		Assert.Equal(string.Empty, play.Do("click " + path));
		play.Do("wait 0.5");
	}

	private const string FORMATION = "City/AnchorModule/Formation";
	/// <summary>
	/// Every lineup path in the formation tests is built on this root.
	/// </summary>
	private const string LINEUP = FORMATION + "/Lineup";

	/// <summary>
	/// Same start as ToHeroBag, opening the formation module instead.
	/// </summary>
	private static Play ToFormation(string replies)
	{
		Play play = Play.ToCity("Replies/heroes.json", replies);
		play.Do("click City/AnchorBottom/Navigations/Formation");
		play.Do("wait 0.5");
		return play;
	}

	[Fact]
	public void FormationLineupPutsAHeroOnAnEmptySlot()
	{
		using (Play play = ToFormation("Replies/formation-lineup.json"))
		{
			Assert.Contains("Tester", play.Show(LINEUP + "/HeroPanel/HeroAttribute/HeroName"));
			// Slot 3 is empty: its gear cannot be chosen, its body opens the bench.
			Click(play, LINEUP + "/HeadPanel/ScrollView/List/#2");
			Click(play, LINEUP + "/HeroPanel/HeroEquip/Equip1");
			// Equipping an empty slot is refused with an alert and no request.
			Assert.Contains("請先上陣英雄", play.Show("LabelAlert(Clone)"));
			Click(play, LINEUP + "/HeroPanel/HeroBody/Grid/Body2");
			Assert.Contains("選擇英雄", play.Show(FORMATION + "/Backup/Top/Title"));
			Click(play, FORMATION + "/Backup/ScrollView/List/#0/Lineup");
			// The bench closing is the sign that the lineup reply was applied.
			play.WaitFor(() => play.Find(FORMATION + "/Backup").activeSelf == false, "the lineup");
			Assert.Equal(1, Sent(play, "2-5 {\"pos\":3,\"htid\":12}"));
			Assert.Contains("張飛", play.Show(LINEUP + "/HeroPanel/HeroAttribute/HeroName"));
			// Zhang Fei's level 3 matches his level in the bag replies.
			Assert.Contains("label=\"3\"", play.Show(LINEUP + "/HeadPanel/ScrollView/List/#2/Level"));
		}
	}

	[Fact]
	public void HeroAssociationJoinsThenResets()
	{
		using (Play play = ToFormation("Replies/hero-association.json"))
		{
			const string PANEL = FORMATION + "/FormationOthersViewPopup(Clone)/HeroAssociation";
			// Head #1 can use associations; head #0 is the player's own hero, tried further down.
			Click(play, LINEUP + "/HeadPanel/ScrollView/List/#1");
			Click(play, LINEUP + "/HeroPanel/TabPanel/Association");
			Assert.Contains("HeroItems label=\"20\"", play.Show(PANEL + "/Top"));
			// The player's own hero has no association.
			Click(play, LINEUP + "/HeadPanel/ScrollView/List/#0");
			Assert.Contains("該英雄不能使用協會功能", play.Show("LabelAlert(Clone)"));

			Click(play, PANEL + "/Center/Hero");
			play.WaitFor(() => play.Show(PANEL + "/Center/Hero").Contains("Lv.1"), "the association");
			// Show with no path renders the whole scene, so the alert is found wherever it
			// appears.
			Assert.Contains("選擇協會成功", play.Show());
			// The Hero choice is sent as ctype 1 for hero 11.
			Assert.Equal(1, Sent(play, "2-21 {\"htid\":11,\"ctype\":1}"));

			// Choosing the other association offers the 8 hero marks back, then resets.
			Click(play, PANEL + "/Center/Wack");
			// The reset popup shows the 8 marks that would be returned.
			Assert.Contains("label=\"8\"", play.Show("FormationHeroAssociationResetPopup(Clone)/Popup/Reward"));
			Click(play, "FormationHeroAssociationResetPopup(Clone)/Popup/Confirm");
			play.WaitFor(() => play.Show().Contains("重置協會成功"), "the reset");
			Assert.Equal(1, Sent(play, "2-22 {\"htid\":11}"));
			// After the reset the level label is gone from the centre.
			Assert.DoesNotContain("Lv.1", play.Show(PANEL + "/Center"));
		}
	}

	[Fact]
	public void FormationPartnerBuysASlotAndSeatsAPartner()
	{
		using (Play play = ToFormation("Replies/formation-partner.json"))
		{
			const string HEADS = LINEUP + "/FormationPartner/PartnerControl/Heads/ScrollView/Grid";
			const string UNION = LINEUP + "/FormationPartner/PartnerControl/Union/Grid";
			Click(play, LINEUP + "/HeadPanel/Partner");
			// Opening the partner panel sends an empty-body request once.
			Assert.Equal(1, Sent(play, "2-4 {}"));
			Assert.Contains("Name label=\"[8A2BE2]趙雲[-]\"", play.Show(UNION));
			// The union text stays grey while incomplete and turns [FFFF00] once Zhang Fei is
			// seated, as checked at the end.
			Assert.Contains("[A4A4A4]五虎: 生命+10%", play.Show(UNION));

			// Slot 12 opens at level 60 or VIP 6 only; slot 11 may be bought (refused once for lack of gold).
			Click(play, HEADS + "/#5");
			Assert.Contains("需達到vip6或者達到60級", play.Show());
			// Head #4 is slot 11: the first confirm is refused for lack of gold, and the second is
			// accepted.
			Click(play, HEADS + "/#4");
			Assert.Contains("200", play.Show("Alert/Message"));
			Click(play, "Alert/YesButton");
			Assert.Contains("元寶不足", play.Show());
			// Addition shows only once the slot is bought, so it must still be missing after the
			// refusal.
			Assert.DoesNotContain("Addition", play.Show(HEADS + "/#4"));
			Click(play, HEADS + "/#4");
			Click(play, "Alert/YesButton");
			Assert.Equal(2, Sent(play, "2-20 {\"pos\":11}"));
			Assert.Contains("Addition", play.Show(HEADS + "/#4"));

			// Zhang Fei into slot 7 completes Zhao Yun's union.
			Click(play, HEADS + "/#0");
			Click(play, FORMATION + "/Backup/ScrollView/List/#0/Lineup");
			Assert.Equal(1, Sent(play, "2-6 {\"pos\":7,\"htid\":12}"));
			// The head shows the partner's sprite once the seating reply is applied.
			play.WaitFor(() => play.Show(HEADS + "/#0").Contains("sprite=2002"), "the partner");
			Assert.Contains("[FFFF00]五虎: 生命+10%", play.Show(UNION));
		}
	}

	[Fact]
	public void CheckFormationShowsAnotherPlayersLineup()
	{
		// Three reply files are loaded, in the order given.
		using (Play play = Play.ToCity("Replies/pvp.json", "Replies/arena.json", "Replies/check-formation.json"))
		{
			const string POPUP = "CheckFormationPopup(Clone)";
			const string HEADS = POPUP + "/Lineup/HeadPanel/ScrollView/List/";
			Click(play, "City/AnchorBottom/Navigations/Activity");
			// The arena row is found by its data rather than by path; Array.Find gives null when
			// no row matches, and the next line then fails.
			UIItemRenderer arena = Array.Find(play.Find("City/AnchorModule/Activity").GetComponentsInChildren<UIItemRenderer>(),
				row => row.Data is ActivityValue a && a.module == "Arena");
			Assert.True(UICamera.Click(arena.transform.Find("Image").gameObject));
			play.Do("wait 0.5");
			Click(play, "City/AnchorModule/Arena/TabBackground/Grid/#1");
			// The rival is picked by user id 30001, the id the lineup request must carry.
			UIItemRenderer rival = Array.Find(play.Find("City/AnchorModule/Arena/ScrollView/ListContent").GetComponentsInChildren<UIItemRenderer>(),
				row => row.Data is ArenaDefianterInfoValue d && d.userid == 30001);
			Assert.True(UICamera.Click(rival.transform.Find("LineUpBtn").gameObject));
			// Waits for head #1 to exist, then half a second for the rest of the popup to fill.
			play.WaitFor(() => play.Find(HEADS + "#1") != null, "the lineup");
			play.Do("wait 0.5");
			Assert.Equal(1, Sent(play, "2-11 {\"check_user_id\":30001}"));
			string attribute = play.Show(POPUP + "/Lineup/HeroPanel/HeroAttribute");
			Assert.Contains("諸葛亮", attribute);
			Assert.Contains("生命: [-][ffffff]9000", attribute);
			Assert.Contains("Lv.35", play.Show(POPUP + "/Lineup/HeadPanel"));

			// Zhao Yun's attributes; the stones open at 55 only; the collections.
			Click(play, HEADS + "#1");
			Assert.Contains("生命: [-][ffffff]7000", play.Show(POPUP + "/Lineup/HeroPanel/HeroAttribute"));
			// Head #3 is locked below level 55, so the alert shows and no 31-12 request goes out.
			Click(play, HEADS + "#3");
			Assert.Contains("需要55級開放", play.Show());
			Assert.Equal(0, Sent(play, "31-12 "));
			// Head #4 opens the collections, which costs one 36-6 request for the same user.
			Click(play, HEADS + "#4");
			Assert.Equal(1, Sent(play, "36-6 {\"userid\":30001}"));
			string collection = play.Show(POPUP + "/Collection");
			Assert.Contains("裝備圖鑑", collection);
			Assert.Contains("/Lock", collection);
		}
	}
}
