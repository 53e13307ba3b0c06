using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The hero growth jobs, each played from the city as a player does.</summary>
public class GrowthTests
{
	[Fact]
	public void Fate()
	{
		using (Play play = Play.ToCity("Replies/fate.json"))
		{
			const string FATE = "City/AnchorModule/Fate/";
			play.Do("click City/AnchorBottom/Navigations/Fate");
			play.Do("wait 1");
			Assert.Contains("X4", play.Show(FATE + "Costs/Stars/StarsValue"));
			Assert.Contains("+200", play.Show(FATE + "FatePanel/FateMain/AttributeBackground/AddAttribute"));
			// Slot 3 holds the next orb (6102, 3 stars): lighting it answers level 6103 with 1 star left.
			Transform ring = play.Find(FATE + "FatePanel/FateMain/FateBall").transform;
			Assert.True(UICamera.Click(ring.GetChild(3).gameObject));
			play.Do("wait 3");
			Assert.Contains("5-2 {}", play.Requests);
			Assert.Contains("X1", play.Show(FATE + "Costs/Stars/StarsValue"));
			Assert.Contains("物防[00FF00]+30", play.Show(FATE + "FatePanel/FateMain/AttributeBackground/AddAttribute"));
			// The next orb (6103) costs 3 stars: the screen refuses it without a request.
			UICamera.Click(ring.GetChild(4).gameObject);
			play.Do("wait 1");
			Assert.Single(play.Requests, r => r.StartsWith("5-2"));
			Assert.Contains("星數不足", play.Show("Alert/Message"));
		}
	}

	[Fact]
	public void FateLightsTheLastOrbAndFreesTheScreen()
	{
		using (Play play = Play.ToCity("Replies/fate.json", "Replies/fate-last.json"))
		{
			const string FATE = "City/AnchorModule/Fate/";
			play.Do("click City/AnchorBottom/Navigations/Fate");
			play.Do("wait 1");
			Transform ring = play.Find(FATE + "FatePanel/FateMain/FateBall").transform;
			Assert.True(UICamera.Click(ring.GetChild(3).gameObject));
			play.Do("wait 3");
			Assert.Contains("已點亮全部天命", play.Show(FATE + "FatePanel/FateMain/AttributeBackground/AddAttribute"));
			// Past the table's last orb the ring stops, and the full-screen overlay no longer holds the screen.
			Assert.False(play.Find(FATE + "Overlay/Overlay").activeSelf);
		}
	}

	private const string MORE = "City/AnchorBottom/SubNavigations/More/";

	[Fact]
	public void DragonSmelt()
	{
		using (Play play = Play.ToCity("Replies/dragon-smelt.json"))
		{
			const string SMELT = "City/AnchorModule/Dragon/DragonSmelt/";
			play.Do("click " + MORE + "Other");
			play.Do("click " + MORE + "OtherNavigations/Buttons/Dragon");
			play.Do("wait 1");
			// No equipment to break down: the screen says so.
			play.Do("click " + SMELT + "Bottom/BtnEquip");
			play.Do("wait 1");
			Assert.Contains("沒有符合分解條件的裝備", play.Show("LabelAlert(Clone)"));
			// The three bag heroes fill the slots, lowest qualifications first.
			play.Do("click " + SMELT + "Bottom/BtnHero");
			play.Do("wait 1");
			play.Do("click " + SMELT + "Materials/btnPnl/BtnSmelt");
			play.Do("wait 2");
			Assert.Contains("26-3 {\"type\":1,\"smelt_list\":\"22,23,21,\"}", play.Requests);
			string reward = play.Show("RewardPopup(Clone)");
			Assert.Contains("本次分解獲得", reward);
			Assert.Contains("label=\"3000\"", reward);
		}
	}

	[Fact]
	public void DragonRecast()
	{
		using (Play play = Play.ToCity("Replies/dragon-smelt.json"))
		{
			const string RECAST = "City/AnchorModule/Dragon/DragonRecast/";
			play.Do("click " + MORE + "Other");
			play.Do("click " + MORE + "OtherNavigations/Buttons/Dragon");
			play.Do("wait 1");
			play.Do("click City/AnchorModule/Dragon/Border/Tab/Grid/#3");
			play.Do("wait 1");
			// Picked by hand: Guan Yu is the one hero that may be recast; the preview asks 50 gold.
			play.Do("click " + RECAST + "Materials/Item");
			play.Do("wait 1");
			Transform list = play.Find("DragonSelect(Clone)/ListPanel/ListContent").transform;
			Assert.Equal(1, list.childCount);
			Assert.True(UICamera.Click(list.GetChild(0).Find("HeroSellItemRenderer(Clone)/CheckBox").gameObject));
			play.Do("click DragonSelect(Clone)/Bottom/Bottom/BtnOK");
			play.Do("wait 1");
			Assert.Contains("26-4 {\"type\":1,\"recastid\":21,\"is_start\":0}", play.Requests);
			Assert.Contains("50", play.Show(RECAST + "Bottom/Money/LabelMoney"));
			play.Do("click " + RECAST + "Materials/btnPnl/BtnRecast");
			play.Do("wait 1");
			Assert.Contains("26-4 {\"type\":1,\"recastid\":21,\"is_start\":1}", play.Requests);
			string reward = play.Show("RewardPopup(Clone)");
			Assert.Contains("重鑄完成", reward);
			Assert.Contains("label=\"8000\"", reward);
		}
	}

	[Fact]
	public void HeroExchange()
	{
		using (Play play = Play.ToCity("Replies/hero-exchange.json"))
		{
			const string EXCHANGE = "City/AnchorModule/Dragon/HeroExchangeModule(Clone)/";
			play.Do("click " + MORE + "Other");
			play.Do("click " + MORE + "OtherNavigations/Buttons/Dragon");
			play.Do("wait 1");
			UICamera.Click(play.Find("City/AnchorModule/Dragon/Border/Tab/Grid").transform.GetChild(2).gameObject);
			play.Do("wait 1");
			play.Do("click " + EXCHANGE + "Center/HeroMain/Add");
			play.Do("wait 1");
			// The picker lists the two level 1 heroes of qualifications 12/13; tick Guan Yu and confirm.
			Transform list = play.Find("HeroExchangeSelect(Clone)/ListPanel/ListContent").transform;
			Assert.Equal(2, list.childCount);
			Assert.True(UICamera.Click(list.GetChild(0).Find("CheckBox").gameObject));
			play.Do("click HeroExchangeSelect(Clone)/Bottom/Bottom/BtnOK");
			play.Do("wait 1");
			Assert.Contains("2-25 {\"htid\":21,\"dir\":1,\"proc\":0}", play.Requests);
			Assert.Contains("50", play.Show(EXCHANGE + "Bottom/Displace/Price"));
			Assert.Contains("諸葛亮", play.Show(EXCHANGE + "Center/HeroTarget"));
			// Swapping before a target is picked is refused.
			play.Do("click " + EXCHANGE + "Bottom/Displace");
			Assert.Contains("請先選擇目標置換英雄", play.Show("LabelAlert(Clone)"));
			UICamera.Click(play.Find(EXCHANGE + "Center/HeroTarget").transform.GetChild(1).gameObject);
			play.Do("click " + EXCHANGE + "Bottom/Displace");
			play.Do("wait 1");
			Assert.Contains("2-26 {\"htid\":21,\"dir\":2003}", play.Requests);
			Assert.Contains("置換成功", play.Show(""));
		}
	}

	[Fact]
	public void Linkage()
	{
		using (Play play = Play.ToCity("Replies/linkage.json"))
		{
			const string LINKAGE = "City/AnchorModule/Linkage/";
			play.Do("click City/AnchorBottom/Navigations/Linkage");
			play.Do("wait 1");
			Transform slots = play.Find(LINKAGE + "Setting/ScrollView").transform;
			// Slot 2 cannot be filled while slot 1 is empty.
			UICamera.Click(slots.GetChild(1).Find("Head").gameObject);
			play.Do("wait 1");
			Assert.Contains("技能1不能為空", play.Show("LabelAlert(Clone)"));
			// Slot 1: the selector lists both learned skills; equip the second.
			UICamera.Click(slots.GetChild(0).Find("Head").gameObject);
			play.Do("wait 1");
			Transform skills = play.Find(LINKAGE + "ScrollView/Layout").transform;
			Assert.Equal(2, skills.childCount);
			Assert.True(UICamera.Click(skills.GetChild(1).Find("Button").gameObject));
			play.Do("wait 1");
			Assert.Contains("37-2 {\"id\":102,\"pos\":1}", play.Requests);
			Assert.Contains("雷霆一擊", play.Show(LINKAGE + "Setting/ScrollView"));
			// Strengthen it: level 2 to 3 costs 2000 silver and 20 souls.
			Assert.True(UICamera.Click(slots.GetChild(0).Find("Strengthen").gameObject));
			play.Do("wait 1");
			string popup = LINKAGE + "LinkageStrengthenPopup(Clone)/";
			Assert.Contains("2000", play.Show(popup + "Silver/Label"));
			play.Do("click " + popup + "Confirm");
			play.Do("wait 1");
			Assert.Contains("37-3 {\"id\":102}", play.Requests);
			Assert.Contains("升級成功", play.Show("LabelAlert(Clone)"));
			Assert.Contains("Lv.3", play.Show(popup + "Head1/Level"));
		}
	}

	[Fact]
	public void Tactics()
	{
		using (Play play = Play.ToCity("Replies/tactics.json"))
		{
			const string CHECK = "City/AnchorModule/Tactics/Check/";
			play.Do("click City/AnchorBottom/Navigations/Tactics");
			play.Do("wait 1");
			// The wheel centres the tactic that is on.
			Assert.Contains("魚鱗陣", play.Show(CHECK + "Bottom/Name/Label"));
			Assert.True(play.Find(CHECK + "Bottom/ActiveIcon").activeSelf);
			// Crane Wing, from the catalog: putting it on fails once, then succeeds.
			PickTactic(play, "f502");
			play.Do("click " + CHECK + "Bottom/Active");
			play.Do("wait 1");
			Assert.Contains("陣法正在使用中", play.Show(""));
			play.Do("click " + CHECK + "Bottom/Active");
			play.Do("wait 1");
			Assert.Equal(2, play.Requests.Count(r => r == "31-3 {\"tid\":2}"));
			Assert.Contains("成功出戰", play.Show("LabelAlert(Clone)"));
			Assert.False(play.Find(CHECK + "Bottom/Active").activeSelf);
			// Eight Trigrams, not composed: 10/10 fragments, compose it.
			PickTactic(play, "f503");
			Assert.Contains("10/10", play.Show(CHECK + "Bottom/Compose/FragmentNumber"));
			play.Do("click " + CHECK + "Bottom/Compose/Confirm");
			play.Do("wait 1");
			Assert.Contains("31-2 {\"fargment_id\":603,\"form_id\":503}", play.Requests);
			Assert.Contains("合成成功", play.Show(""));
			Assert.Contains("八卦陣", play.Show(CHECK + "Bottom/Name/Label"));
			Assert.True(play.Find(CHECK + "Bottom/Active").activeSelf);
		}
	}

	[Fact]
	public void TacticsStrengthen()
	{
		using (Play play = Play.ToCity("Replies/tactics.json"))
		{
			const string STRENGTHEN = "City/AnchorModule/Tactics/Strengthen/";
			play.Do("click City/AnchorBottom/Navigations/Tactics");
			play.Do("wait 1");
			play.Do("click City/AnchorModule/Tactics/Menu/Tab/TabStrengthen");
			play.Do("wait 1");
			// Fish Scale, the tactic that is on, at 0 of 100 exp; two of its seven fragments are absorbed.
			Assert.Contains("魚鱗陣", play.Show(STRENGTHEN + "Top/Attribute/Name"));
			Assert.Contains("0/100", play.Show(STRENGTHEN + "Bottom/Experience/ProgressBar/Label"));
			play.Do("click " + STRENGTHEN + "Bottom/Fragment/Confirm");
			play.Do("wait 1");
			const string USE = STRENGTHEN + "Center/TacticsUseFragmentPopup(Clone)/";
			Assert.Contains("共擁有 [ffff00]7[-] 個", play.Show(USE + "Form/Number"));
			play.Do("click " + USE + "Form/Increase");
			play.Do("click " + USE + "Confirm");
			play.Do("wait 1");
			Assert.Contains("31-10 {\"tid\":1,\"fargment_tid\":9002,\"num\":2}", play.Requests);
			Assert.Contains("20/100", play.Show(STRENGTHEN + "Bottom/Experience/ProgressBar/Label"));
		}
	}

	// Opens the tactics catalog and taps the tactic with that icon.
	private static void PickTactic(Play play, string icon)
	{
		const string BUTTON = "City/AnchorModule/Tactics/Check/Top/BtnCatalog/";
		play.Do("click " + BUTTON + "Button");
		play.Do("wait 1");
		Transform layout = play.Find(BUTTON + "TacticsCatalog(Clone)/Content/ScrollView/Layout").transform;
		for (int i = 0; i < layout.childCount; i++)
		{
			if (layout.GetChild(i).Find("Icon").GetComponent<UISprite>().spriteName == icon)
			{
				Assert.True(UICamera.Click(layout.GetChild(i).gameObject));
			}
		}
		play.Do("wait 1");
	}

	[Fact]
	public void BecomeStrong()
	{
		using (Play play = Play.ToCity("Replies/become-strong.json"))
		{
			const string GROUP = "City/AnchorModule/BecomeStrong/Canvas/ActivityGroup/";
			play.Do("click City/AnchorHangUp/Foreground/Top/BecomeStrong");
			play.Do("wait 1");
			Assert.Contains("45-1 {}", play.Requests);
			Assert.Contains("當前活躍度:65", play.Show(GROUP + "ActivityBg/ActivityNum"));
			Transform chests = play.Find(GROUP + "Grid").transform;
			Assert.Contains("active_chest_1", play.Show(GROUP + "Grid"));
			// Chest 3 is not reached: a tap asks nothing. Chest 2 is ready: its reward shows.
			UICamera.Click(chests.GetChild(2).gameObject);
			play.Do("wait 1");
			Assert.DoesNotContain(play.Requests, r => r.StartsWith("45-3"));
			UICamera.Click(chests.GetChild(1).gameObject);
			play.Do("wait 1");
			Assert.Single(play.Requests, r => r == "45-3 {\"id\":2}");
			string reward = play.Show("RewardPopup(Clone)");
			Assert.Contains("label=\"2000\"", reward);
			Assert.Contains("label=\"10\"", reward);
			play.Do("click RewardPopup(Clone)/Popup/Confirm");
			// Task 1 is done: its reward is claimed and the list asked again; task 2 still offers "Go".
			const string LIST = "City/AnchorModule/BecomeStrong/Canvas/ScrollView/ListContent";
			Transform tasks = play.Find(LIST).transform;
			Assert.Contains("1/1", play.Show(LIST));
			Assert.False(tasks.GetChild(1).Find("Receive").gameObject.activeSelf);
			Assert.True(UICamera.Click(tasks.GetChild(0).Find("Receive").gameObject));
			play.Do("wait 1");
			Assert.Contains("45-2 {\"id\":1}", play.Requests);
			Assert.Contains("label=\"500\"", play.Show("RewardPopup(Clone)"));
			play.Do("click RewardPopup(Clone)/Popup/Confirm");
			play.Do("wait 1");
			Assert.Equal(2, play.Requests.Count(r => r == "45-1 {}"));
			Assert.True(tasks.GetChild(0).Find("Claimed").gameObject.activeSelf);
			// The achievement tab: the first stage (10 heroes) is reached and claimed.
			UICamera.Click(play.Find("City/AnchorModule/BecomeStrong/Canvas/Top/Tab").transform.GetChild(1).gameObject);
			play.Do("wait 1");
			Assert.Contains("招兵買馬", play.Show(LIST));
			Assert.True(UICamera.Click(tasks.GetChild(0).Find("Receive").gameObject));
			play.Do("wait 1");
			Assert.Contains("45-5 {\"id\":101}", play.Requests);
			Assert.Contains("label=\"30\"", play.Show("RewardPopup(Clone)"));
		}
	}

	[Fact]
	public void CollectActivity()
	{
		using (Play play = Play.ToCity("Replies/collect-activity.json"))
		{
			// The training list offers it only when Config.IsHideNewModules is cleared; the More menu opens it.
			play.Do("click " + MORE + "Other");
			play.Do("click " + MORE + "OtherNavigations/Buttons/CollectActivity");
			play.Do("wait 1");
			const string GRID = "City/AnchorModule/CollectActivity/ItemPanel/Grid";
			Assert.Contains("[01fd30]20", play.Show("City/AnchorModule/CollectActivity/TopCanvas/ItemHave"));
			Assert.Contains("攻擊+50", play.Show(GRID));
			Transform guanYu = play.Find(GRID).transform.GetChild(0);
			Assert.Contains("關羽", play.Show(GRID + "/" + guanYu.name + "/Name"));
			Assert.True(guanYu.Find("RedDot").gameObject.activeSelf);
			// Activating Guan Yu (8 items, 5000 silver): refused once by the server, then done.
			for (int i = 0; i < 2; i++)
			{
				Assert.True(UICamera.Click(guanYu.Find("Icon").gameObject));
				play.Do("wait 1");
				Assert.Contains("8 / 5000", play.Show("HeroBuffAlert(Clone)/Content/Cost"));
				play.Do("click HeroBuffAlert(Clone)/Content/Activate");
				play.Do("wait 1");
				Assert.Contains(i == 0 ? "煉獄幣不足" : "啟用成功", play.Show(""));
			}
			Assert.Equal(2, play.Requests.Count(r => r == "27-5 {\"hero_id\":2004}"));
			// Guan Yu now shows as activated: nothing left to activate on him.
			Assert.False(guanYu.Find("RedDot").gameObject.activeSelf);
		}
	}

	[Fact]
	public void Chart()
	{
		using (Play play = Play.ToCity("Replies/chart.json"))
		{
			const string CHART = "City/AnchorModule/Chart/Canvas/";
			play.Do("click " + MORE + "Other");
			play.Do("click " + MORE + "OtherNavigations/Buttons/Chart");
			play.Do("wait 1");
			// Three heroes known, Guan Yu owned; the first tab lists the two of race 1.
			Assert.Contains("1/3", play.Show(CHART + "Minor/ProgressBgHero/Label"));
			Assert.Contains("完成度1/2", play.Show(CHART + "LabelNum"));
			Transform grid = play.Find(CHART + "HeroPanel/Grid").transform;
			Assert.False(grid.GetChild(0).Find("Black").gameObject.activeSelf);
			Assert.True(grid.GetChild(1).Find("Black").gameObject.activeSelf);
			// Huang Zhong's popup, "view drops": only the red-diamond shop, which is closed now.
			Assert.True(UICamera.Click(grid.GetChild(1).gameObject));
			play.Do("wait 1");
			Assert.True(UICamera.Click(play.Find("HeroPopup(Clone)/Border/Bottom").transform.GetChild(1).Find("Button").gameObject));
			play.Do("wait 1");
			const string DROP = "DropSearchCanvas(Clone)/Background/LabelDesc/";
			Assert.Contains("紅鑽商城", play.Show(DROP + "Label"));
			play.Do("click " + DROP + "BtnRedShop");
			play.Do("wait 1");
			Assert.Contains(play.Requests, r => r.StartsWith("39-1 "));
			Assert.Contains("紅鑽商店暫未開放", play.Show("LabelAlert(Clone)"));
			// The race 2 sub-tab lists Ma Chao.
			play.Do("click " + DROP.Replace("LabelDesc/", "BtnBack"));
			UICamera.Click(play.Find(CHART + "BtnGrid").transform.GetChild(1).gameObject);
			play.Do("wait 1");
			Assert.Contains("馬超", play.Show(CHART + "HeroPanel/Grid"));
		}
	}

	[Fact]
	public void Genuine()
	{
		using (Play play = Play.ToCity("Replies/genuine.json"))
		{
			const string GET = "City/AnchorModule/Genuine/GenuineGet/";
			play.Do("click City/AnchorBottom/Navigations/Genuine");
			play.Do("wait 1");
			Assert.Contains("綠色真氣", play.Show(GET + "Panel/Content"));
			Assert.Contains("5000", play.Show(GET + "GenuineCtrl/BtnGenuine/Price"));
			// One training (5000 silver) gives a blue orb and raises the next to 20000 silver.
			play.Do("click " + GET + "GenuineCtrl/BtnGenuine");
			play.Do("wait 2");
			Assert.Contains("6-2 {\"num\":1}", play.Requests);
			Assert.Contains("藍色真氣", play.Show(GET + "Panel/Content"));
			Assert.Contains("恭喜獲得新的真氣", play.Show(""));
			Assert.Contains("20000", play.Show(GET + "GenuineCtrl/BtnGenuine/Price"));
			// 10000 silver is not enough: the screen points to where silver comes from instead.
			play.Do("wait 2");
			play.Do("click " + GET + "GenuineCtrl/BtnGenuine");
			play.Do("wait 1");
			Assert.Single(play.Requests, r => r.StartsWith("6-2 "));
			Assert.Contains("銀幣不足", play.Show("DropForwardPopup(Clone)/Background/LabelDesc"));
		}
	}

	[Fact]
	public void GenuineExchangeAndStorage()
	{
		using (Play play = Play.ToCity("Replies/genuine.json"))
		{
			const string GENUINE = "City/AnchorModule/Genuine/";
			play.Do("click City/AnchorBottom/Navigations/Genuine");
			play.Do("wait 1");
			// Exchange: the blue orb costs 20 of the 25 fragments held.
			play.Do("click " + GENUINE + "Border/Tab/#1");
			play.Do("wait 1");
			Assert.Contains("需要碎片：20", play.Show(GENUINE + "GenuineShop/Panel/ListContent"));
			play.Do("click " + GENUINE + "GenuineShop/Panel/ListContent/#0/BagTreasureRenderer(Clone)/ButtonRefine");
			play.Do("wait 1");
			Assert.Contains("6-5 {\"item_id\":71003}", play.Requests);
			Assert.Contains("label=\"5\"", play.Show(GENUINE + "GenuineShop/Top/TitleBg/LabelPiece"));
			// Storage holds the two orbs owned and the one got.
			play.Do("click " + GENUINE + "Border/Tab/#2");
			play.Do("wait 1");
			Assert.Contains("攜帶數: [00ff00]3/", play.Show(GENUINE + "GenuineBag/Bottom/LabelCapacity"));
			Assert.Contains("藍色真氣", play.Show(GENUINE + "GenuineBag/Panel/ListContent"));
		}
	}

	[Fact]
	public void GenuineUpgradeByStar()
	{
		using (Play play = Play.ToCity("Replies/genuine.json"))
		{
			play.Do("click City/AnchorBottom/Navigations/Genuine");
			play.Do("wait 1");
			UICamera.Click(play.Find("City/AnchorModule/Genuine/GenuineGet/Panel/Content").transform.GetChild(0).gameObject);
			play.Do("wait 1");
			Assert.Contains("白色真氣", play.Show("GenuineAlert(Clone)/Info/Name"));
			UICamera.Click(play.Find("GenuineAlert(Clone)/Grid").transform.GetChild(1).gameObject);
			play.Do("wait 1");
			const string STRENG = "GenuineStreng(Clone)/";
			Assert.Contains("lv.1", play.Show(STRENG + "GenuineContent/Level"));
			// Nothing picked: the screen asks for orbs instead of sending.
			play.Do("click " + STRENG + "Button/BtnOk");
			Assert.Contains("請選擇要消耗的真氣", play.Show("Alert/Message"));
			play.Do("click Alert/YesButton");
			// Pick by star: the only other orb is green (2 stars); picking 2 ticks it and shows the exp it gives.
			play.Do("click " + STRENG + "Button/BtnAuto");
			play.Do("wait 1");
			Transform stars = play.Find("StarToSellWin(Clone)/Popup/Grid").transform;
			Assert.Equal(1, stars.childCount);
			Assert.Contains("2", play.Show("StarToSellWin(Clone)/Popup/Grid"));
			Assert.True(UICamera.Click(stars.GetChild(0).Find("BlueBtn").gameObject));
			play.Do("click StarToSellWin(Clone)/Popup/Confirm");
			play.Do("wait 1");
			Assert.Contains("300/100", play.Show(STRENG + "GenuineContent/ExpPnl/Label"));
			Assert.Contains("綠色真氣", play.Show(STRENG + "GenuineList"));
			play.Do("click " + STRENG + "Button/BtnOk");
			play.Do("wait 1");
			Assert.Contains("6-7 {\"etid\":801,\"istr\":\"802,\"}", play.Requests);
			Assert.Contains("lv.3", play.Show(STRENG + "GenuineContent/Level"));
			Assert.DoesNotContain("綠色真氣", play.Show(STRENG + "GenuineList"));
		}
	}

	[Fact]
	public void GenuineQualityUp()
	{
		using (Play play = Play.ToCity("Replies/genuine.json"))
		{
			play.Do("click City/AnchorBottom/Navigations/Genuine");
			play.Do("wait 1");
			UICamera.Click(play.Find("City/AnchorModule/Genuine/GenuineGet/Panel/Content").transform.GetChild(1).gameObject);
			play.Do("wait 1");
			Assert.Contains("綠色真氣", play.Show("GenuineAlert(Clone)/Info/Name"));
			UICamera.Click(play.Find("GenuineAlert(Clone)/Grid").transform.GetChild(2).gameObject);
			play.Do("wait 1");
			// The green orb (level 2) becomes blue: 2 of 2 essences, 5000 of the 10000 silver.
			const string VIEW = "GenuineStreng(Clone)/GenuineSuccinctView(Clone)/";
			Assert.True(play.Find(VIEW).activeInHierarchy);
			Assert.Contains("藍色真氣", play.Show(VIEW + "Top/NewGenuine"));
			Assert.Contains("+45", play.Show(VIEW + "Top/NowGenuine/Attribute"));
			Assert.Contains("2/2", play.Show(VIEW + "Center/Item/Number"));
			Assert.Contains("5000", play.Show(VIEW + "Center/SliverNeed"));
			// Refused once by the server, then the blue orb is shown.
			for (int i = 0; i < 2; i++)
			{
				play.Do("click " + VIEW + "Bottom/Confirm");
				play.Do("wait 1");
			}
			Assert.Equal(2, play.Requests.Count(r => r == "6-12 {\"etid\":802}"));
			Assert.Contains("藍色真氣", play.Show("GenuineAlert(Clone)/Info/Name"));
		}
	}

	[Fact]
	public void HeroFriendshipTab()
	{
		// The hero bag opens at level 30 (heroes.json); the cultivation replies give Zhao Yun alone.
		using (Play play = Play.ToCity("Replies/heroes.json", "Replies/daoheng.json"))
		{
			play.Do("click City/AnchorBottom/Navigations/Hero");
			play.Do("wait 1");
			Transform row = play.Find("City/AnchorModule/Hero/ListPanel/List").transform.GetChild(0);
			Assert.True(UICamera.Click(row.Find("ButtonRelive").gameObject));
			play.Do("wait 1");
			const string POPUP = "City/AnchorModule/Hero/HeroPromotePopup(Clone)/";
			Assert.Equal("", play.Do("click " + POPUP + "TabPanel/Friendship"));
			play.Do("wait 1");
			const string CANVAS = POPUP + "HeroFriendship/DaoHengCanvas/";
			Assert.True(play.Find(POPUP + "HeroFriendship").activeSelf);
			Assert.Contains("趙雲", play.Show(CANVAS + "HeroBody"));
			Assert.Contains("LabelExp label=\"50/200\"", play.Show(CANVAS + "Bottom"));
			Assert.Contains("趙雲的屬性加成", play.Show(CANVAS + "NatureCanvas/LabelDesc"));
			// A cake (+20) for him.
			Transform food = play.Find(CANVAS + "Bottom/Scrollview/ItemList").transform;
			Assert.True(UICamera.Click(food.GetChild(0).gameObject));
			play.Do("wait 1");
			Assert.Contains("27-3 {\"hero_id\":2001,\"food_id\":1,\"tid\":11}", play.Requests);
			Assert.Contains("LabelExp label=\"70/200\"", play.Show(CANVAS + "Bottom"));
			// The wine raises him to favour level 2: the bonus he gains floats up.
			Assert.True(UICamera.Click(food.GetChild(1).gameObject));
			play.Do("wait 0.5");
			Assert.Contains("27-3 {\"hero_id\":2001,\"food_id\":2,\"tid\":11}", play.Requests);
			Assert.Contains("生命+300", play.Show("FloatText(Clone)"));
			play.Do("wait 1");
			Assert.Contains("LabelExp label=\"50/300\"", play.Show(CANVAS + "Bottom"));
		}
	}

	[Fact]
	public void Awake()
	{
		using (Play play = Play.ToCity("Replies/awake.json"))
		{
			const string CANVAS = "City/AnchorModule/Awake/AwakeCanvas/";
			play.Do("click City/AnchorBottom/Navigations/Awake");
			play.Do("wait 1");
			// Choose the hero: only Wei Yan may be awakened.
			play.Do("click " + CANVAS + "HeroCanvas");
			play.Do("wait 1");
			Transform list = play.Find("City/AnchorModule/Awake/BagCanvas/ListPanel/ListContent").transform;
			Assert.Equal(1, list.childCount);
			Assert.True(UICamera.Click(list.GetChild(0).Find("BtnAwake").gameObject));
			play.Do("wait 1");
			Assert.Contains("2-27 {\"etid\":31}", play.Requests);
			Assert.Contains("突破 [00ff00]+0", play.Show(CANVAS + "Bottom/AwakeTittle/Label"));
			Assert.Contains("50000", play.Show(CANVAS + "Bottom/ItemCanvas/ItemSilver/Label"));
			Assert.Contains("覺醒頭冠", play.Show(CANVAS + "Bottom/ItemCanvas/ItemSelect"));
			// Awaken: refused once by the server, then done; the new awaken skill is shown.
			play.Do("click " + CANVAS + "Bottom/ItemCanvas/BtnAwake");
			play.Do("wait 1");
			Assert.Contains("突破條件不足", play.Show("Alert/Message"));
			play.Do("click Alert/YesButton");
			play.Do("click " + CANVAS + "Bottom/ItemCanvas/BtnAwake");
			play.Do("wait 4");
			Assert.Equal(2, play.Requests.Count(r => r == "2-29 {\"etid\":31}"));
			Assert.Contains("破軍", play.Show("City/AnchorModule/Awake/AwakeSkillPopup"));
			Assert.Contains("突破 [00ff00]+1", play.Show(CANVAS + "Bottom/AwakeTittle/Label"));
			Assert.Contains("80000", play.Show(CANVAS + "Bottom/ItemCanvas/ItemSilver/Label"));
			// Rerolling the new skill: the wheel runs over the pool and stops on the rolled skill.
			play.Do("click " + CANVAS + "Border/AwakeSkillCanvas/#0/BtnAwakeWash");
			play.Do("wait 1");
			const string WASH = "City/AnchorModule/Awake/AwakeSkillRandomCanvas/Background/Canvas/";
			Assert.Contains("2-30 {\"place\":1,\"etid\":31,\"op\":0}", play.Requests);
			Assert.Contains("3/10", play.Show(WASH + "Progress/Label"));
			play.Do("click " + WASH + "BtnWash");
			play.WaitFor(() => play.Show().Contains("洗練完成"), "the reroll");
			Assert.Contains("2-30 {\"place\":1,\"etid\":31,\"op\":1}", play.Requests);
			Assert.Contains("4/10", play.Show(WASH + "Progress/Label"));
		}
	}

	[Fact]
	public void RuneStone()
	{
		using (Play play = Play.ToCity("Replies/rune-stone.json"))
		{
			const string INSERT = "City/AnchorModule/Stone/Insert/";
			const string SELECT = INSERT + "StoneSelectRender(Clone)/";
			play.Do("click City/AnchorBottom/Navigations/Stone");
			play.Do("wait 1");
			// Zhao Yun is shown first, with his type 3 stone.
			Assert.Contains("Lv.3", play.Show(INSERT + "Top/Stone/Levels/Level3"));
			Assert.Contains("生命", play.Show(INSERT + "Bottom/ScrollView/Grid"));
			// No type 2 stone in the bag: nothing to socket.
			play.Do("click " + INSERT + "Top/Stone/Parts/Part2");
			play.Do("wait 1");
			play.Do("click " + SELECT + "Insert");
			Assert.Contains("沒有符石可以裝備", play.Show("LabelAlert(Clone)"));
			play.Do("click " + SELECT + "GoBack");
			play.Do("wait 1");
			// Type 1: both bag stones are listed, the first chosen; socket it.
			play.Do("click " + INSERT + "Top/Stone/Parts/Part1");
			play.Do("wait 1");
			Assert.Contains("白虎符石", play.Show(SELECT + "StoneListRender(Clone)/ScrollView/Layout"));
			Assert.Contains("青龍符石", play.Show(SELECT + "StoneDescRender(Clone)/Name"));
			play.Do("click " + SELECT + "Insert");
			play.Do("wait 1");
			Assert.Contains("31-7 {\"suit\":1,\"etid\":501}", play.Requests);
			Assert.Contains("Lv.5", play.Show(INSERT + "Top/Stone/Levels/Level1"));
			Assert.Contains("攻擊", play.Show(INSERT + "Bottom/ScrollView/Grid"));
			// The type 3 stone's popup shows the set the two stones now make; taking it off empties its slot.
			play.Do("click " + INSERT + "Top/Stone/Parts/Part3");
			play.Do("wait 1");
			Assert.Contains("2件套:攻擊+100", play.Show("StonePopup(Clone)/SuitAttribute"));
			play.Do("click StonePopup(Clone)/Drop");
			play.Do("wait 1");
			Assert.Contains("31-17 {\"etid\":503}", play.Requests);
			Assert.False(play.Find(INSERT + "Top/Stone/Levels/Level3").activeSelf);
		}
	}

	[Fact]
	public void RuneStoneUpgradeAndSell()
	{
		using (Play play = Play.ToCity("Replies/rune-stone.json"))
		{
			const string STONE = "City/AnchorModule/Stone/";
			const string UP = STONE + "StoneUpgradeRender(Clone)/";
			const string SELL = STONE + "Seller/";
			play.Do("click City/AnchorBottom/Navigations/Stone");
			play.Do("wait 1");
			play.Do("click " + STONE + "Insert/Top/Stone/Parts/Part1");
			play.Do("wait 1");
			play.Do("click " + STONE + "Insert/StoneSelectRender(Clone)/Upgrade");
			play.Do("wait 1");
			// Nothing fed yet: refused. Feeding the White Tiger stone previews level 6.
			play.Do("click " + UP + "StoneUpgradeDesc/Upgrade");
			Assert.Contains("請選擇下方符石進行強化", play.Show("LabelAlert(Clone)"));
			play.Do("click " + UP + "StoneListMutiSelectRender(Clone)/ScrollView/Layout/StoneItemMuriSelectRender(Clone)");
			Assert.Contains("6", play.Show(UP + "StoneUpgradeDesc/Progress/Level"));
			play.Do("click " + UP + "StoneUpgradeDesc/Upgrade");
			play.Do("wait 1");
			Assert.Contains("31-18 {\"etid\":501,\"istr\":\"502\"}", play.Requests);
			play.WaitFor(() => play.Show(UP + "StoneUpgradeDesc/Progress/Label").Contains("30/120"), "the upgrade");
			play.Do("click " + UP + "GoBack");
			play.Do("wait 1");
			// Sell: nothing ticked is refused; the Azure Dragon stone sells for 500.
			play.Do("click " + STONE + "Menu/TabSell");
			play.Do("wait 1");
			play.Do("click " + SELL + "Bottom/Sell");
			Assert.Contains("還沒有選擇需要出售的符石", play.Show("LabelAlert(Clone)"));
			play.Do("click " + SELL + "ScrollView/Layout/StoneSellRender(Clone)/CheckBox");
			Assert.Contains("500", play.Show(SELL + "Bottom/Price/Label"));
			play.Do("click " + SELL + "Bottom/Sell");
			play.Do("wait 1");
			Assert.Contains("3-5 {\"bid\":14,\"istr\":\"501:1|\"}", play.Requests);
			play.WaitFor(() => play.Show().Contains("label=\"出售成功\""), "the sale");
			Assert.Contains("label=\"0\"", play.Show(SELL + "Bottom/Price/Label"));
		}
	}

	[Fact]
	public void RuneStoneStorageUpgradeWithNoStone()
	{
		using (Play play = Play.ToCity("Replies/rune-stone.json", "Replies/rune-stone-none.json"))
		{
			const string STORAGE = "City/AnchorModule/Stone/StoneWarehouseRender(Clone)/";
			play.Do("click City/AnchorBottom/Navigations/Stone");
			play.Do("wait 1");
			play.Do("click City/AnchorModule/Stone/Insert/Bottom/BtnPackage");
			play.Do("wait 1");
			// The storage is empty, so no stone is chosen: Upgrade does nothing and the storage stays open.
			play.Do("click " + STORAGE + "Upgrade");
			play.Do("wait 1");
			Assert.NotNull(play.Find(STORAGE + "Upgrade"));
		}
	}

	[Fact]
	public void RuneStoneIdentifyAndRefine()
	{
		using (Play play = Play.ToCity("Replies/rune-stone.json"))
		{
			const string STONE = "City/AnchorModule/Stone/";
			const string TOP = STONE + "Identify/Top/";
			play.Do("click City/AnchorBottom/Navigations/Stone");
			play.Do("wait 1");
			// Identify: no grade 1 stone to appraise; grade 3 puts the Azure Dragon stone (level 5: attack 5 x 120, 3 books) in.
			play.Do("click " + STONE + "Menu/TabIdentify");
			play.Do("wait 1");
			play.Do("click " + TOP + "AutoPut");
			Assert.Contains("沒有可鑑定的符石", play.Show("LabelAlert(Clone)"));
			play.Do("click " + TOP + "Quality");
			play.Do("wait 1");
			play.Do("click " + STONE + "Identify/StoneQuality2Popup(Clone)/Grid/Button3");
			play.Do("click " + TOP + "AutoPut");
			Assert.Contains("攻擊+600", play.Show(TOP + "Attribute/Label"));
			Assert.Contains("鑑定花費:  3", play.Show(TOP + "BookNumber"));
			Assert.Contains("100", play.Show(TOP + "Perfect/Price"));
			// Refine it from the bag: its only stat cannot be locked; the refine rolls attack to 260 (x5 levels).
			play.Do("click " + STONE + "Menu/TabPackage");
			play.Do("wait 1");
			foreach (UIStonePackageRender row in play.Find(STONE + "Package/ScrollView/Layout").GetComponentsInChildren<UIStonePackageRender>())
			{
				if (((StoneValue)row.Data).etid == 501)
				{
					Assert.True(UICamera.Click(row.transform.Find("Refine").gameObject));
				}
			}
			play.Do("wait 1");
			const string REFINE = "StoneRefinePopup(Clone)/";
			Assert.Contains("2000", play.Show(REFINE + "Cost/Value"));
			play.Do("click " + REFINE + "Locker/Lock1");
			Assert.Contains("請至少解鎖一項精鑄屬性", play.Show("LabelAlert(Clone)"));
			play.Do("click " + REFINE + "Refine");
			play.Do("wait 1");
			Assert.Contains("31-13 {\"lock\":\"\",\"etid\":501}", play.Requests);
			Assert.Contains("攻擊+1300", play.Show(REFINE + "Attribute"));
		}
	}

	[Fact]
	public void RuneStoneForge()
	{
		using (Play play = Play.ToCity("Replies/rune-stone.json"))
		{
			const string FORGE = "City/AnchorModule/Stone/Forge/";
			play.Do("click City/AnchorBottom/Navigations/Stone");
			play.Do("wait 1");
			play.Do("click City/AnchorModule/Stone/Menu/TabForge");
			play.Do("wait 1");
			// Grade 2: only the White Tiger stone (attack 50) fills a slot, so fusing one is refused.
			play.Do("click " + FORGE + "AutoPut");
			Assert.Contains("攻擊+50", play.Show(FORGE + "Attributes/Label1"));
			play.Do("click " + FORGE + "Forge");
			Assert.Contains("請填滿3個需要熔鍊的符石", play.Show("LabelAlert(Clone)"));
			// Fusing all of grade 2 after the confirm gives an Azure Dragon stone and empties the slots.
			play.Do("click " + FORGE + "MultiForge");
			play.Do("click Alert/YesButton");
			play.Do("wait 1");
			Assert.Contains("31-9 {\"quality\":2}", play.Requests);
			Assert.Contains("青龍符石", play.Show("StoneRewardPopup(Clone)/Popup/Name"));
			Assert.False(play.Find(FORGE + "Attributes/Label1").activeSelf);
		}
	}

	[Fact]
	public void RuneStoneForgeListLeavesNoHiddenCopyWhenClosed()
	{
		using (Play play = Play.ToCity("Replies/rune-stone.json"))
		{
			const string FORGE = "City/AnchorModule/Stone/Forge/";
			const string LIST = "City/AnchorModule/Stone/StoneListPopup(Clone)";
			play.Do("click City/AnchorBottom/Navigations/Stone");
			play.Do("wait 1");
			play.Do("click City/AnchorModule/Stone/Menu/TabForge");
			play.Do("wait 1");
			// Backing out of the stone list, then picking the White Tiger stone from it, each leave no list behind.
			play.Do("click " + FORGE + "Stones/Stone1");
			play.Do("wait 1");
			play.Do("click " + LIST + "/Top/Back");
			play.Do("wait 1");
			Assert.Null(play.Find(LIST));
			play.Do("click " + FORGE + "Stones/Stone1");
			play.Do("wait 1");
			play.Do("click " + LIST + "/ScrollView/ListContent/StonePutOnRender(Clone)/Insert");
			play.Do("wait 1");
			Assert.Null(play.Find(LIST));
			Assert.Contains("攻擊+50", play.Show(FORGE + "Attributes/Label1"));
		}
	}

	[Fact]
	public void RuneStoneShop()
	{
		using (Play play = Play.ToCity("Replies/rune-stone.json"))
		{
			const string ROWS = "City/AnchorModule/Stone/ExploreShop(Clone)/ScrollView/Layout/";
			const string COUNT = "City/AnchorModule/Stone/ExploreExchange(Clone)/";
			play.Do("click City/AnchorBottom/Navigations/Stone");
			play.Do("wait 1");
			play.Do("click City/AnchorModule/Stone/Insert/Bottom/BtnShop");
			play.Do("wait 1");
			Assert.Contains("40", play.Show("City/AnchorModule/Stone/ExploreShop(Clone)/Fuzhi/Value"));
			// The rolled stone: refused for lack of gold, then bought.
			play.Do("click " + ROWS + "#0/Exchange");
			play.Do("wait 1");
			Assert.Contains("元寶不足", play.Show("LabelAlert(Clone)"));
			play.Do("click " + ROWS + "#0/Exchange");
			play.Do("wait 1");
			Assert.Contains("攻擊+60", play.Show("ExploreStonePopup(Clone)/Popup/Attribute"));
			play.Do("click ExploreStonePopup(Clone)/Popup/Confirm");
			// Two stone bags (40 coupons, 20 each) give two stones.
			play.Do("click " + ROWS + "#1/Exchange");
			play.Do("wait 1");
			play.Do("click " + COUNT + "Form/Increase");
			play.Do("click " + COUNT + "Confirm");
			play.Do("wait 1");
			Assert.Contains("19-2 {\"etid\":2,\"num\":2}", play.Requests);
			Assert.Equal(2, play.Find("ExploreStoneRewardPopup(Clone)/Popup/Reward").transform.childCount);
			Assert.Contains("青龍符石", play.Show("ExploreStoneRewardPopup(Clone)/Popup/Reward"));
		}
	}

	[Fact]
	public void DaoHeng()
	{
		using (Play play = Play.ToCity("Replies/daoheng.json"))
		{
			const string DAOHENG = "City/AnchorModule/DaoHeng/DaoHengCanvas/";
			Play.OpenFromHub(play, "Training", "DaoHeng");
			play.Do("wait 0.5");
			// Nobody chose a hero: the first owned one (Zhao Yun, level 1, 50 of 200) is shown.
			Assert.Contains("27-1 {}", play.Requests);
			Assert.Contains("LabelExp label=\"50/200\"", play.Show(DAOHENG + "Bottom"));
			Assert.Contains("趙雲的屬性加成", play.Show(DAOHENG + "NatureCanvas"));
			// A cake (+20) for him: one cake is left.
			Transform food = play.Find(DAOHENG + "Bottom/Scrollview/ItemList").transform;
			Assert.True(UICamera.Click(food.GetChild(0).gameObject));
			play.Do("wait 1");
			Assert.Contains("27-3 {\"hero_id\":2001,\"food_id\":1,\"tid\":11}", play.Requests);
			Assert.Contains("獲得20點好感度", play.Show(""));
			Assert.Contains("Number label=\"1\"", play.Show(DAOHENG + "Bottom/Scrollview/ItemList/" + food.GetChild(0).name));
			Assert.Contains("LabelExp label=\"70/200\"", play.Show(DAOHENG + "Bottom"));
			// The hero picker: Zhang Fei is not owned, Zhao Yun is chosen again.
			play.Do("click City/AnchorModule/DaoHeng/BtnPnl/BtnShenmo");
			play.Do("wait 0.5");
			Transform heroes = play.Find("City/AnchorModule/DaoHeng/DaoHengHeroPanel/HeroPanel/Grid").transform;
			Assert.Equal(2, heroes.childCount);
			Assert.True(heroes.GetChild(1).Find("Black").gameObject.activeSelf);
			Assert.True(UICamera.Click(heroes.GetChild(0).gameObject));
			play.Do("wait 0.5");
			Assert.False(play.Find("City/AnchorModule/DaoHeng/DaoHengHeroPanel").activeSelf);
			// Giving all is refused by the server.
			play.Do("click " + DAOHENG + "Bottom/BtnEatAll");
			play.Do("click Alert/YesButton");
			play.Do("wait 1");
			Assert.Contains("27-4 {\"hero_id\":2001,\"tid\":11}", play.Requests);
			Assert.Contains("今日贈送次數已用完", play.Show("Alert"));
		}
	}

	[Fact]
	public void DaoHengOpensOnAHeroAtTheTopLevel()
	{
		using (Play play = Play.ToCity("Replies/daoheng.json", "Replies/daoheng-top.json"))
		{
			Play.OpenFromHub(play, "Training", "DaoHeng");
			play.Do("wait 0.5");
			// Level 4 has no exp entry of its own; the screen still shows him.
			Assert.Contains("趙雲的屬性加成", play.Show("City/AnchorModule/DaoHeng/DaoHengCanvas/NatureCanvas"));
		}
	}
}
