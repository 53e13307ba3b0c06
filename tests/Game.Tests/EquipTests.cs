/*
 * Plays the equipment, bag, treasure, dress and collection screens end to end. Each test starts
 * Play from the equipment player plus a job reply file, clicks by hierarchy path, and checks the
 * Show dump, object presence and the logged requests with their payloads. Reply files are passed
 * as full paths here, and Sent counts lines by plain prefix. A test can therefore require a
 * request to go out twice, with the first attempt refused and the second accepted. The helpers
 * wait for different times: ClickChild one second, Click and ClickRow 0.3 seconds by default.
 * Click also requires the command itself to return an empty string.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The equipment, bag and treasure jobs, each played from the city over the player of
/// Replies/equipment.json.
/// </summary>
public class EquipTests
{
	/// <summary>
	/// Root of the Equip module under the module anchor.
	/// </summary>
	private const string EQUIP = "City/AnchorModule/Equip";
	/// <summary>
	/// Path of an equipment row in the Equip list. The tests press its Strengthen and Refine
	/// buttons to open the promote popup.
	/// </summary>
	private const string GEAR = EQUIP + "/ScrollView/List/EquipItemRenderer(Clone)";

	private static Play ToModule(string button, string replies)
	{
		// The equipment player is always loaded first and the job's replies second. A bottom
		// navigation button is then clicked, with a second's wait. The caller owns the returned
		// Play.
		Play play = Play.ToCity("Replies/equipment.json", replies);
		play.Do("click City/AnchorBottom/Navigations/" + button);
		play.Do("wait 1");
		return play;
	}

	// Tabs and list rows share one name, so the n-th one is clicked by its place.
	private static void ClickChild(Play play, string path, int index)
	{
		// The assertion message names both the path and the index, so a failure shows which child
		// refused the click.
		Assert.True(UICamera.Click(play.Find(path).transform.GetChild(index).gameObject), "not clickable: " + path + "#" + index);
		play.Do("wait 1");
	}

	private static void Click(Play play, string path, float wait = 0.3f)
	{
		// A click command must return an empty string. The wait uses the invariant culture so 0.3
		// is sent as "0.3", never "0,3", under a locale that writes commas.
		Assert.Equal(string.Empty, play.Do("click " + path));
		play.Do("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	private static int Sent(Play play, string request)
	{
		// Counts by plain prefix, including the payload given. For example, two expansion attempts
		// leave two lines starting with 3-8 {"bid":1}, so the count is 2.
		return Array.FindAll(play.Requests, line => line.StartsWith(request)).Length;
	}

	[Fact]
	public void EquipBagListsGearCombinesFragmentsAndExpands()
	{
		using (Play play = ToModule("Equip", "Replies/equip-bag.json"))
		{
			string bag = play.Show(EQUIP);
			Assert.Contains("青龍劍", bag);
			Assert.Contains("玄武甲", bag);
			Assert.Contains("@趙雲", bag);
			// The carrying label shows the gear held over the capacity, here 3 of 100.
			Assert.Contains("攜帶數:[00CC00]3/100", bag);

			ClickChild(play, EQUIP + "/Menu/Tab", 1);
			// The fragments tab shows 10/10, and composing sends 3-7 for the gear the fragments
			// make.
			Assert.Contains("10/10", play.Show(EQUIP + "/ScrollView"));
			Click(play, EQUIP + "/ScrollView/List/EquipFragmentItemRenderer(Clone)/ButtonCompose");
			Assert.Contains("3-7 {\"etid\":201}", play.Requests);
			Assert.Contains("恭喜你獲得青龍劍", play.Show(""));
			play.Do("wait 2");

			ClickChild(play, EQUIP + "/Menu/Tab", 0);
			// The composed gear raises the count from 3 to 4.
			Assert.Contains("攜帶數:[00CC00]4/100", play.Show(EQUIP));
			Click(play, EQUIP + "/Menu/ExpansionBtn");
			Click(play, "Alert/YesButton");
			Assert.Contains("元寶不足", play.Show(""));
			Click(play, EQUIP + "/Menu/ExpansionBtn");
			Click(play, "Alert/YesButton");
			// The first expansion is refused for lack of currency and the second succeeds, so two
			// 3-8 lines are logged and the capacity moves from 100 to 110.
			Assert.Equal(2, Sent(play, "3-8 {\"bid\":1}"));
			Assert.Contains("擴儲成功", play.Show(""));
			Assert.Contains("攜帶數:[00CC00]4/110", play.Show(EQUIP));

			// The sword's detail: both set pieces are worn, so the first tier is lit; Strengthen opens the hub.
			Click(play, GEAR + "/Item/Icon");
			string popup = play.Show("EquipSuitPopup(Clone)");
			Assert.Contains("等級: 5/60", popup);
			Assert.Contains("青龍套裝", popup);
			Assert.Contains("攻擊: +100", popup);
			Assert.Contains("Name label=\"玄武甲\"", popup);
			// Index 1 in the popup's bottom row is Strengthen. It closes the popup and opens the
			// promote popup at the same gear's level.
			ClickRow(play, "EquipSuitPopup(Clone)/Border/Bottom", 1, "Button");
			Assert.Null(play.Find("EquipSuitPopup(Clone)"));
			Assert.Contains("等級: 5", play.Show(PROMOTE + "/EquipStrengthenView"));
			Click(play, PROMOTE + "/HeadPanel/Back");

			// Selling: nothing ticked is refused, then the two spare swords (rows 3 and 4) go.
			Click(play, EQUIP + "/Menu/SellBtn");
			// Selling with nothing ticked is refused on the client side.
			Click(play, EQUIP + "/SellItemWin/Bottom/Sell");
			Assert.Contains("還沒有選擇需要出售的物品", play.Show(""));
			// Indices 2 and 3 are the third and fourth rows. Ticking both totals 1000 in the price
			// label.
			ClickRow(play, EQUIP + "/SellItemWin/ScrollView/ListContent", 2, "CheckToggle");
			ClickRow(play, EQUIP + "/SellItemWin/ScrollView/ListContent", 3, "CheckToggle");
			Assert.Contains("Price label=\"1000\"", play.Show(EQUIP + "/SellItemWin/Bottom"));
			Click(play, EQUIP + "/SellItemWin/Bottom/Sell");
			// Items are sent as id:count pairs, each followed by a bar, including the last.
			Assert.Contains("3-5 {\"bid\":1,\"istr\":\"103:1|104:1|\"}", play.Requests);
			Assert.Contains("出售成功，獲得1000銀幣", play.Show(""));
			// The sell window is hidden after the sale, not removed.
			Assert.False(play.Find(EQUIP + "/SellItemWin").activeSelf);
			ClickChild(play, EQUIP + "/Menu/Tab", 1);
			// Switching tabs away and back rebuilds the list, which now holds two rows with the
			// count at 2 of 110.
			ClickChild(play, EQUIP + "/Menu/Tab", 0);
			Assert.Contains("攜帶數:[00CC00]2/110", play.Show(EQUIP));
			Assert.Equal(2, play.Find(EQUIP + "/ScrollView/List").transform.childCount);
		}
	}

	/// <summary>
	/// The promote popup is created at the top level, so its path has no anchor prefix.
	/// </summary>
	private const string PROMOTE = "EquipPromotePopup(Clone)";

	[Fact]
	public void EquipStrengthenOnceAndFiveTimes()
	{
		using (Play play = ToModule("Equip", "Replies/equip-strengthen.json"))
		{
			Click(play, GEAR + "/ButtonStrengthen");
			string view = play.Show(PROMOTE + "/EquipStrengthenView");
			Assert.Contains("等級: 5", view);
			// Level 5 costs 250 silver for one strengthening.
			Assert.Contains("Once/Price label=\"250\"", view);
			Click(play, PROMOTE + "/EquipStrengthenView/Bottom/Once");
			// A single strengthening sends num 1. After the two-second wait the level is 6 and the
			// next cost is 300.
			Assert.Contains("3-2 {\"etid\":101,\"num\":1}", play.Requests);
			Assert.Contains("強化成功", play.Show(""));
			play.Do("wait 2");
			view = play.Show(PROMOTE + "/EquipStrengthenView");
			Assert.Contains("等級: 6", view);
			Assert.Contains("Once/Price label=\"300\"", view);
			// The five-times reply leaves the level as it was: the silver shortage popup opens.
			Click(play, PROMOTE + "/EquipStrengthenView/Bottom/More");
			// The five-times request goes out with num 5, and no success text appears.
			Assert.Contains("3-2 {\"etid\":101,\"num\":5}", play.Requests);
			play.Do("wait 1");
			Assert.DoesNotContain("強化成功", play.Show(""));
			Assert.Contains("等級: 6", play.Show(PROMOTE + "/EquipStrengthenView"));
		}
	}

	[Fact]
	public void EquipSuccinctFeedsRefineStones()
	{
		using (Play play = ToModule("Equip", "Replies/equip-succinct.json"))
		{
			Click(play, GEAR + "/ButtonRefine");
			string view = play.Show(PROMOTE + "/EquipSuccinctView");
			// The refine bar starts at 30 of 100 at stage 0.
			Assert.Contains("Exp/Label label=\"30/100\"", view);
			Assert.Contains("Exp/Level label=\"0階\"", view);
			// The basic stone gives 10 exp: 7 of them fill the 70 still missing.
			Click(play, PROMOTE + "/EquipSuccinctView/Bottom/Grid/EquipSuccinctMaterialItemRender(Clone)/GoodsItemRenderer(Clone)", 1.5f);
			// One click on the basic stone sends 7 of them: 30 + 7 × 10 = 100 fills the bar
			// exactly. The bar then restarts at 0 of 200 at stage 1.
			Assert.Contains("3-48 {\"etid\":101,\"item_str\":\"12061:7\"}", play.Requests);
			Assert.Contains("精煉等級提升↑", play.Show(""));
			view = play.Show(PROMOTE + "/EquipSuccinctView");
			Assert.Contains("Exp/Label label=\"0/200\"", view);
			Assert.Contains("Exp/Level label=\"1階\"", view);
			// The quick refine to level 2 needs 200 exp: the 13 basic stones left, then 3 of the 25-exp ones.
			Click(play, PROMOTE + "/EquipSuccinctView/Bottom/Once");
			string quick = "EquipSuccinctQuickPopup(Clone)";
			// The quick popup previews stage 1 going to 2.
			Assert.Contains("Level label=\"精煉等級: 1->[00ff00]2\"", play.Show(quick));
			// Of the 25-exp stones, 3 are used, as the label shows against 5.
			Assert.Contains("Material2/Label label=\"3/5\"", play.Show(quick));
			Click(play, quick + "/Bottom/Confirm", 1.5f);
			// 13 × 10 + 3 × 25 = 205 covers the 200 needed, while only two larger stones would
			// give 180. Stones are joined by a bar with none at the end, unlike the sell string.
			Assert.Contains("3-48 {\"etid\":101,\"item_str\":\"12061:13|12062:3\"}", play.Requests);
			Assert.Null(play.Find(quick));
			Assert.Contains("Exp/Level label=\"2階\"", play.Show(PROMOTE + "/EquipSuccinctView"));
		}
	}

	[Fact]
	public void ForgeEquipAddsForgeValue()
	{
		using (Play play = ToModule("Equip", "Replies/forge-equip.json"))
		{
			Click(play, GEAR + "/ButtonStrengthen");
			// Switching to the Forge tab sends 3-33 for the gear. The view fills in when the reply
			// arrives, so the test polls for the attack line.
			Click(play, PROMOTE + "/TabPanel/Forge", 1);
			Assert.Contains("3-33 {\"etid\":101}", play.Requests);
			play.WaitFor(() => play.Show(PROMOTE + "/ForgeEquipView").Contains("攻擊：[-][00ff00]+50"), "the forge view");
			string view = play.Show(PROMOTE + "/ForgeEquipView");
			Assert.Contains("鍛造值 3/10", view);
			Assert.Contains("較低概率", view);
			Assert.Contains("[FFFFFF]1000", view);
			Assert.Contains("攻擊：[-][00ff00]+50", view);
			Click(play, PROMOTE + "/ForgeEquipView/Bottom/Forge");
			Assert.Contains("3-34 {\"etid\":101,\"type\":0}", play.Requests);
			// Forging sends type 0 and moves the forge value from 3 to 4 of 10, which also changes
			// the chance text.
			play.WaitFor(() => play.Show(PROMOTE + "/ForgeEquipView").Contains("鍛造值 4/10"), "the new forge value");
			Assert.Contains("鍛造成功！增加1點鍛造值", play.Show(""));
			view = play.Show(PROMOTE + "/ForgeEquipView");
			Assert.Contains("鍛造值 4/10", view);
			Assert.Contains("中等概率", view);
			// The red-diamond store is closed (ctime > 0).
			Click(play, PROMOTE + "/ForgeEquipView/RedDiamond");
			Assert.Contains("鑽石商城暫未開放", play.Show(""));
			// Choosing the gear again from the list of forgeable gear (both swords), then the grade-up.
			Click(play, PROMOTE + "/ForgeEquipView/Top/OldEquip/Equip");
			string list = PROMOTE + "/ForgeEquipView/ForgeEquipListPopup/ScrollPanel/ListContent";
			// The forgeable-gear list holds both swords.
			Assert.Equal(2, play.Find(list).transform.childCount);
			ClickRow(play, list, 0, "Setup");
			// Choosing a gear from the list asks for its forge data again, which makes two 3-33
			// lines, and closes the list popup.
			Assert.Equal(2, Sent(play, "3-33 {\"etid\":101}"));
			Assert.Null(play.Find(PROMOTE + "/ForgeEquipView/ForgeEquipListPopup"));
			// This forge reaches the grade-up. Its effect popup appears under the module anchor
			// within the three-second wait.
			Click(play, PROMOTE + "/ForgeEquipView/Bottom/Forge", 3);
			string effect = "City/AnchorModule/ForgeEquipLevelUpEffectPopup";
			Assert.Contains("Quality sprite=evolve_1", play.Show(effect));
			Click(play, effect + "/Overlay");
			Assert.Null(play.Find(effect));
			// After the effect closes, the top shows the gear at the new quality sprite.
			Assert.Contains("OldEquip/Quality sprite=evolve_1", play.Show(PROMOTE + "/ForgeEquipView/Top"));
		}
	}

	[Fact]
	public void EquipPromoteSwitchesItemsAndTabs()
	{
		using (Play play = ToModule("Equip", "Replies/equip-strengthen.json"))
		{
			Click(play, GEAR + "/ButtonStrengthen");
			Transform heads = play.Find(PROMOTE + "/HeadPanel/ScrollView/ListContent").transform;
			// The head list has three entries: the hero, then his two pieces of gear.
			Assert.Equal(3, heads.childCount);
			// The hero first, then his sword (level 5) and armour (level 3).
			Assert.Contains("Level/Label label=\"5\"", play.Show(PROMOTE + "/HeadPanel"));
			// Child 2 is the armour. Clicking its item switches the strengthen view to that gear.
			Assert.True(UICamera.Click(heads.GetChild(2).Find("GoodsItemRenderer(Clone)").gameObject));
			play.Do("wait 0.3");
			Assert.Contains("等級: 3", play.Show(PROMOTE + "/EquipStrengthenView"));
			Assert.Contains("生命", play.Show(PROMOTE + "/EquipStrengthenView"));
			// The armour has no forging.
			Click(play, PROMOTE + "/TabPanel/Forge");
			// The Forge tab is refused for the armour, and the strengthen view stays open.
			Assert.Contains("該裝備不能鍛造", play.Show(""));
			Assert.NotNull(play.Find(PROMOTE + "/EquipStrengthenView"));
			Click(play, PROMOTE + "/TabPanel/Succinct");
			Assert.Contains("0/100", play.Show(PROMOTE + "/EquipSuccinctView"));
			Click(play, PROMOTE + "/HeadPanel/Back");
			// Back removes the whole promote popup, not only the current view.
			Assert.Null(play.Find(PROMOTE));
		}
	}

	[Fact]
	public void IntensifyMasterShowsTheGearTier()
	{
		using (Play play = ToModule("Formation", "Replies/equip-promote.json"))
		{
			Click(play, "City/AnchorModule/Formation/Lineup/HeroPanel/HeroAttribute/Attribute/IntensifyMaster");
			string panel = "City/AnchorModule/Formation/FormationIntensifyMasterPanel(Clone)";
			// The armour at level 8 holds the four pieces below the first tier (level 10).
			Assert.Contains("Title/Label label=\"裝備強化大師0級\"", play.Show(panel));
			Assert.Contains("四件裝備強化到10級", play.Show(panel + "/Attribute"));
			Assert.Contains("Progress/Label label=\"8/10\"", play.Show(panel + "/Equip/Grid"));
			Click(play, panel + "/Top/EquipRefine");
			Assert.Contains("裝備精煉大師0級", play.Show(panel + "/Attribute"));
			Click(play, panel + "/Top/EquipStrength");
			// The second sword is at the cap (twice the player's level); the armour opens the hub.
			ClickChild(play, panel + "/Equip/Grid", 1);
			// Grid child 1 is the sword already at its cap. Tapping it shows the cap message and
			// opens no promote popup.
			Assert.Contains("強化等級已達上限！", play.Show(""));
			Assert.Null(play.Find(PROMOTE));
			ClickChild(play, panel + "/Equip/Grid", 3);
			// Grid child 3 is the armour, which opens the promote popup at level 8.
			Assert.Contains("等級: 8", play.Show(PROMOTE + "/EquipStrengthenView"));
		}
	}

	[Fact]
	public void IntensifyMasterReopensOnTheFirstTab()
	{
		using (Play play = ToModule("Formation", "Replies/equip-promote.json"))
		{
			string button = "City/AnchorModule/Formation/Lineup/HeroPanel/HeroAttribute/Attribute/IntensifyMaster";
			string panel = "City/AnchorModule/Formation/FormationIntensifyMasterPanel(Clone)";
			// Left on the refine tab, the panel is opened again while shown, then closed and opened.
			Click(play, button);
			Click(play, panel + "/Top/EquipRefine");
			Click(play, button);
			// Clicking the button while the panel is shown resets it to the strengthen tab.
			Assert.Contains("EquipStrength toggle=True", play.Show(panel + "/Top"));
			Assert.Contains("Progress/Label label=\"8/10\"", play.Show(panel + "/Equip/Grid"));
			Click(play, panel + "/Top/EquipRefine");
			Click(play, panel + "/Close");
			Click(play, button);
			// After close and reopen, the refine toggle is off again and the strengthen tier text
			// is shown.
			Assert.Contains("EquipRefine toggle=False", play.Show(panel + "/Top"));
			Assert.Contains("裝備強化大師0級", play.Show(panel + "/Attribute"));
		}
	}

	[Fact]
	public void EquipWashRollsAndKeepsExtraStats()
	{
		using (Play play = Play.ToCity("Replies/equipment.json", "Replies/equip-wash.json"))
		{
			// Nothing in the game calls the wash: the model is driven as its callers would.
			EquipModel model = ModelManager.GetModel<EquipModel>();
			EquipValue washed = null;
			// The callback keeps the payload only when it is an EquipValue; anything else leaves
			// washed null.
			model.AddObserver("Wash", data => washed = data as EquipValue);
			model.DoWash(101, 1, 0);
			play.Do("wait 0.3");
			// The first wash is refused with the stone-shortage message and notifies nothing.
			Assert.Null(washed);
			Assert.Contains("洗練石不足", play.Show(""));
			model.DoWash(101, 1, 0);
			play.Do("wait 0.3");
			// The second wash notifies with the rolled value in wash_data.
			Assert.Equal(30, washed.wash_data.attack_add);
			model.DoReplaceWash(101);
			play.Do("wait 0.3");
			// Replacing commits the rolled attack into the gear's property_add in the global
			// model.
			Assert.Equal(30, ModelManager.GetModel<GlobalModel>().GetEquipByTID(101).property_add.attack_add);
			// The payload carries the three DoWash arguments as etid, wtype and proc.
			Assert.Contains("3-3 {\"etid\":101,\"wtype\":1,\"proc\":0}", play.Requests);
			Assert.Contains("3-4 {\"etid\":101}", play.Requests);
		}
	}

	private const string BAG = "City/AnchorModule/Bag";

	private static void ClickRow(Play play, string list, int index, string button)
	{
		// Takes the index-th child of the list and then the named descendant within that row. The
		// message names only the descendant.
		Assert.True(UICamera.Click(play.Find(list).transform.GetChild(index).Find(button).gameObject), "not clickable: " + button);
		play.Do("wait 0.3");
	}

	[Fact]
	public void BagUsesItemsOpensAChestAndExpands()
	{
		using (Play play = ToModule("Bag", "Replies/bag.json"))
		{
			string bag = play.Show(BAG);
			Assert.Contains("自選寶箱", bag);
			Assert.Contains("銀幣袋", bag);
			// The bag count shows 4 items held against a capacity of 200.
			Assert.Contains("攜帶數: [00ff00]4/200", bag);

			// Three silver bags: the count window, all of them.
			ClickRow(play, BAG + "/ListPanel/List", 2, "ButtonUse");
			Click(play, BAG + "/BagUseWindow(Clone)/Window/Max");
			// Max sets the count to all 3 owned, and confirming sends num 3.
			Assert.Contains("3/3", play.Show(BAG + "/BagUseWindow(Clone)"));
			Click(play, BAG + "/BagUseWindow(Clone)/Window/Confirm");
			Assert.Contains("3-13 {\"etid\":301,\"num\":3,\"inkey\":0}", play.Requests);
			Assert.Contains("您獲得了 2000 銀幣", play.Show(""));

			// The chest: confirming with nothing chosen is refused, then the first reward is taken.
			ClickRow(play, BAG + "/ListPanel/List", 0, "ButtonUse");
			Click(play, BAG + "/BagSelectRewardWindow(Clone)/Window/Confirm");
			// Confirming the chest with no reward chosen is refused. Clicking grid child 0 chooses
			// the first reward.
			Assert.Contains("請選擇一個獎勵", play.Show(""));
			Assert.True(UICamera.Click(play.Find(BAG + "/BagSelectRewardWindow(Clone)/Window/Grid").transform.GetChild(0).gameObject));
			Click(play, BAG + "/BagSelectRewardWindow(Clone)/Window/Confirm");
			Assert.Contains("3-13 {\"etid\":302,\"num\":1,\"inkey\":0}", play.Requests);
			// The extra half second lets the reward popup open before it is read.
			play.Do("wait 0.5");
			string reward = play.Show("RewardPopup(Clone)");
			Assert.Contains("初級精煉石", reward);
			Assert.Contains("500", reward);
			Click(play, "RewardPopup(Clone)/Popup/Confirm");

			Click(play, BAG + "/Menu/ButtonExpand");
			Click(play, "Alert/YesButton");
			// The refusal comes in a message box.
			Assert.Contains("元寶不足", play.Show("Alert"));
			Click(play, "Alert/YesButton");
			Click(play, BAG + "/Menu/ButtonExpand");
			Click(play, "Alert/YesButton");
			// Two 3-8 lines for bid 6 mean both attempts were sent. The capacity moves from 200 to
			// 210.
			Assert.Equal(2, Sent(play, "3-8 {\"bid\":6}"));
			Assert.Contains("擴儲成功", play.Show(""));
			Assert.Contains("/210", play.Show(BAG + "/Bottom"));

			// Selling treasures: the quality filter ticks the two spare quality-4 ones.
			ClickChild(play, BAG + "/Menu/Tab", 1);
			Click(play, BAG + "/Menu/ButtonSell");
			string sell = "SellItemPopup(Clone)";
			Click(play, sell + "/Bottom/Sell");
			Assert.Contains("還沒有選擇需要出售的物品", play.Show(""));
			Click(play, sell + "/Top/Filter");
			Click(play, sell + "/TreasureSellFilterPanel(Clone)/Qualities/Quality4");
			Click(play, sell + "/TreasureSellFilterPanel(Clone)/Confirm");
			// The quality 4 filter ticks two treasures worth 2000 together. They are sent in the
			// order 405 then 404.
			Assert.Contains("Select/Label label=\"2\"", play.Show(sell));
			Assert.Contains("Price/Label label=\"2000\"", play.Show(sell));
			Click(play, sell + "/Bottom/Sell");
			Assert.Contains("3-5 {\"bid\":3,\"istr\":\"405:1|404:1|\"}", play.Requests);
			// After the sale the selection count returns to 0.
			Assert.Contains("Select/Label label=\"0\"", play.Show(sell));
			// The rows are removed once the reply is handled, so the test polls for two rows left.
			play.WaitFor(() => play.Find(sell + "/ScrollView/ListContent").transform.childCount == 2, "two rows left");
			Assert.DoesNotContain("孫子兵法", play.Show(BAG + "/ListPanel"));
		}
	}

	[Fact]
	public void TreasureUpgradeFeedsTreasuresAndRefines()
	{
		using (Play play = ToModule("Bag", "Replies/treasure-upgrade.json"))
		{
			ClickChild(play, BAG + "/Menu/Tab", 1);
			Assert.Contains("等級: 1", play.Show(BAG + "/ListPanel/List/BagTreasureRenderer(Clone)"));
			// The exp treasure's detail, then the worn seal's, whose Strengthen opens the hub.
			ClickRow(play, BAG + "/ListPanel/List", 4, "Item");
			string popup = play.Show("TreasureBasePopup(Clone)");
			Assert.Contains("Name label=\"聚寶盆\"", popup);
			Assert.Contains("強化攻擊寶物的經驗", popup);
			ClickRow(play, "TreasureBasePopup(Clone)/Content/ButtonGrid", 0, "Button");
			Assert.Null(play.Find("TreasureBasePopup(Clone)"));
			ClickRow(play, BAG + "/ListPanel/List", 0, "Item");
			popup = play.Show("TreasureUnionPopup(Clone)");
			Assert.Contains("Normal label=\"攻擊 +110\"", popup);
			Assert.Contains("Level label=\"等級: 1\"", popup);
			// Row 0 is the worn seal. The first bottom button of its popup opens the promote popup
			// on its strengthen view.
			ClickRow(play, "TreasureUnionPopup(Clone)/Border/Bottom", 0, "Button");
			Assert.Null(play.Find("TreasureUnionPopup(Clone)"));
			string view = PROMOTE + "/TreasureStrengthenView";
			Assert.Contains("Exp label=\"50/200\"", play.Show(view));
			// Nothing chosen yet, then the two exp treasures are added.
			Click(play, view + "/Border/Bottom/Strengthen");
			// Strengthening with no material chosen is refused on the client side.
			Assert.Contains("請選擇作為強化材料的寶物", play.Show(""));
			Click(play, view + "/Border/Bottom/AutoAdd");
			// AutoAdd picks the two exp treasures for 200 exp at 3000 silver.
			Assert.Contains("獲得經驗: 200", play.Show(view));
			Assert.Contains("消耗銀幣:    3000", play.Show(view));
			Click(play, view + "/Border/Bottom/Strengthen", 3);
			// Material ids are joined by commas here, not by the id:count bars of the sell
			// request.
			Assert.Contains("3-15 {\"etid\":401,\"istr\":\"402,403\"}", play.Requests);
			Assert.Contains("Level label=\"2\"", play.Show(view));
			// 50 + 200 = 250 passes the 200 needed. The level becomes 2, with the remaining 50
			// counted against its 300.
			Assert.Contains("Exp label=\"50/300\"", play.Show(view));
			Assert.Contains("獲得經驗: 0", play.Show(view));

			// Refining needs a second seal, which the server finds missing.
			Click(play, PROMOTE + "/TabPanel/Succinct");
			view = PROMOTE + "/TreasureRefineView";
			Assert.Contains("Target/Attribute label=\"攻擊 +20\"", play.Show(view));
			Assert.Contains("消耗銀幣:    1000", play.Show(view));
			Click(play, view + "/Border/Bottom/Refine");
			Assert.Contains("3-16 {\"etid\":401}", play.Requests);
			// The first refine sends 3-16 and is refused for missing material.
			Assert.Contains("精煉材料不足", play.Show(""));
			// The second try succeeds: the effect, then the success popup at refine 1; the view moves on to +2.
			Click(play, view + "/Border/Bottom/Refine", 4);
			Assert.Contains("Refine label=\"精煉等級: 1\"", play.Show("TreasureRefineSuccPopup(Clone)"));
			// The second refine, with four seconds for the effect, shows the success popup at
			// refine 1. The view then targets +2.
			Assert.Contains("Target/Level label=\"+2\"", play.Show(view));
			// Clicking the popup itself closes it.
			Click(play, "TreasureRefineSuccPopup(Clone)");
			Assert.Null(play.Find("TreasureRefineSuccPopup(Clone)"));
		}
	}

	[Fact]
	public void TreasureStrengthenTabStopsAtTheTreasureLevel()
	{
		using (Play play = ToModule("Bag", "Replies/treasure-maxed.json"))
		{
			// The seal at its strengthen cap, never refined: refining opens, the strengthen tab is refused.
			ClickChild(play, BAG + "/Menu/Tab", 1);
			ClickRow(play, BAG + "/ListPanel/List", 0, "ButtonRefine");
			Click(play, PROMOTE + "/TabPanel/Strengthen");
			// The strengthen tab is refused, the strengthen view does not exist (its dump is
			// empty), and the Succinct toggle stays on.
			Assert.Contains("該寶物強化已達上限", play.Show(""));
			Assert.Equal(string.Empty, play.Show(PROMOTE + "/TreasureStrengthenView"));
			Assert.Contains("Succinct toggle=True", play.Show(PROMOTE + "/TabPanel"));
		}
	}

	[Fact]
	public void DressStrengthensAndTakesOffTheWornDress()
	{
		using (Play play = ToModule("Hero", "Replies/dress.json"))
		{
			// The hero row's operate button opens the Dress module; one second lets it build.
			Click(play, "City/AnchorModule/Hero/ListPanel/List/HeroItemRenderer(Clone)/ButtonOperate", 1);
			string dress = "City/AnchorModule/Dress";
			Assert.Contains("攻擊 [00ff00]+65[-]", play.Show(dress));
			Assert.Contains("Icon sprite=5001", play.Show(dress));
			// The worn dress: replace, strengthen and take off.
			Click(play, dress + "/DressForm/Center/DressItem");
			Assert.Contains("白龍袍 Lv.3", play.Show("DressPopup(Clone)"));
			// Index 1 in the dress popup's buttons opens strengthening.
			ClickRow(play, "DressPopup(Clone)/Popup/Buttons", 1, "Button");
			string popup = dress + "/DressStrengthenPopup(Clone)";
			Assert.Contains("Lv.3", play.Show(popup));
			Click(play, popup + "/Popup/Strengthen");
			Assert.Contains("時裝強化石不足", play.Show(""));
			Click(play, popup + "/Popup/Strengthen");
			// The first strengthening is refused for lack of stones and the second succeeds, so
			// two 49-1 lines are logged. The level goes from 3 to 4 and the attack from 65 to 70.
			Assert.Equal(2, Sent(play, "49-1 {\"etid\":501}"));
			Assert.Contains("Lv.4", play.Show(popup));
			Assert.Contains("攻擊 [00ff00]+70[-]", play.Show(dress + "/DressForm"));
			Click(play, popup + "/Popup/Close");
			Assert.Null(play.Find(popup));

			Click(play, dress + "/DressForm/Center/DressItem");
			// Index 2 takes the dress off. It sends 49-2, drops the attack bonus to 0 and hides
			// the slot's icon.
			ClickRow(play, "DressPopup(Clone)/Popup/Buttons", 2, "Button");
			Assert.Contains("49-2 {\"etid\":501}", play.Requests);
			Assert.Contains("攻擊 [00ff00]+0[-]", play.Show(dress + "/DressForm"));
			Assert.False(play.Find(dress + "/DressForm/Center/DressItem/Icon").activeSelf);
			// With none worn the slot opens the wardrobe's list: both dresses; the red one goes on.
			Click(play, dress + "/DressForm/Center/DressItem");
			Assert.Equal(2, play.Find(dress + "/DressList/ScrollView/ListContent").transform.childCount);
			Assert.Contains("赤焰甲", play.Show(dress + "/DressList"));
			// Row 1 is the second dress. Setup sends 49-3 for it, hides the list, and shows its
			// attack and icon in the slot.
			ClickRow(play, dress + "/DressList/ScrollView/ListContent", 1, "Setup");
			Assert.Contains("49-3 {\"etid\":502}", play.Requests);
			Assert.False(play.Find(dress + "/DressList").activeSelf);
			Assert.Contains("攻擊 [00ff00]+88[-]", play.Show(dress + "/DressForm"));
			Assert.Contains("Icon sprite=5002", play.Show(dress + "/DressForm"));
		}
	}

	[Fact]
	public void TreasureEvolutionFusesTwoTreasures()
	{
		using (Play play = Play.ToCity("Replies/equipment.json", "Replies/treasure-evolution.json"))
		{
			Click(play, "City/AnchorBottom/SubNavigations/More/Other");
			Click(play, "City/AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/TreasureEvoluation", 1);
			string evo = "City/AnchorModule/TreasureEvoluation";
			// Opening the module sends 3-46 with an empty payload. The table starts at level 1.
			Assert.Contains("3-46 {}", play.Requests);
			Assert.Contains("PeiTai sprite=peitai_1", play.Show(evo));
			Assert.Contains("25%[00FF00]+5%", play.Show(evo));
			// The parts store: the refine stones for 20 of the 60 parts.
			Click(play, evo + "/Top/Shop", 1);
			string store = evo + "/TreasureEvoluationStore(Clone)";
			Assert.Contains("JingyuanValue label=\"[FFFF00]60[-]\"", play.Show(store + "/TopInfo"));
			Assert.Contains("Price label=\"20\"", play.Show(store + "/GoodsBackground/GoodsGrid"));
			Assert.Contains("高級精煉石", play.Show(store + "/GoodsBackground/GoodsGrid"));
			ClickRow(play, store + "/GoodsBackground/GoodsGrid", 0, "Buy");
			// Row 0 of the store is bought with sid 1. The balance drops from 60 to 40 by its
			// price of 20, and its button is disabled.
			Assert.Contains("3-38 {\"sid\":1,\"id\":12063}", play.Requests);
			Assert.Contains("兌換成功", play.Show(""));
			Assert.Contains("JingyuanValue label=\"[FFFF00]40[-]\"", play.Show(store + "/TopInfo"));
			Assert.False(play.Find(store + "/GoodsBackground/GoodsGrid").transform.GetChild(0).GetComponentInChildren<UIButton>().isEnabled);
			Click(play, store + "/Back");
			// Back removes the store popup.
			Assert.Null(play.Find(store));
			// Both treasure slots empty.
			Click(play, evo + "/Bottom/SupperEvolution");
			// Evolving with empty slots is refused.
			Assert.Contains("請先填充滿材料寶物", play.Show(""));
			// Rows 1 and 2 of the list are the two material slots. Slot n takes the (n − 1)th
			// treasure in its popup, so the two slots get different treasures.
			for (int slot = 1; slot <= 2; slot++)
			{
				ClickRow(play, evo + "/Bottom/ScrollView/ListContent", slot, "GoodsItemRenderer(Clone)");
				play.Do("wait 1");
				Assert.Contains("孫子兵法", play.Show(evo + "/CommonListPopup"));
				ClickRow(play, evo + "/CommonListPopup/Popup/ScrollView/List", slot - 1, "ButtonEvoluation");
			}
			Assert.Contains("傳國玉璽", play.Show(evo + "/Bottom"));
			Click(play, evo + "/Bottom/SupperEvolution", 1);
			// The two material ids are sent joined by a colon.
			Assert.Contains("3-40 {\"idstr\":\"405:404\"}", play.Requests);
			// No orange treasure: the consolation popup, and the table is now at level 2.
			string result = play.Show("TreasureEvoluationPopup(Clone)");
			Assert.Contains("聚寶盆", result);
			Assert.Contains("Icon sprite=peitai_2", result);
			// The table moves to level 2, which changes the shown rate.
			Assert.Contains("30%[00FF00]+10%", play.Show(evo));
		}
	}

	[Fact]
	public void TreasureEvolutionTakesATreasureHoldingACrystal()
	{
		// The extra reply file gives the first listed treasure a crystal. Choosing it for slot 1
		// still yields the result preview.
		using (Play play = Play.ToCity("Replies/equipment.json", "Replies/treasure-evolution.json", "Replies/treasure-evolution-crystal.json"))
		{
			Click(play, "City/AnchorBottom/SubNavigations/More/Other");
			Click(play, "City/AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/TreasureEvoluation", 1);
			string evo = "City/AnchorModule/TreasureEvoluation";
			ClickRow(play, evo + "/Bottom/ScrollView/ListContent", 1, "GoodsItemRenderer(Clone)");
			play.Do("wait 1");
			ClickRow(play, evo + "/CommonListPopup/Popup/ScrollView/List", 0, "ButtonEvoluation");
			Assert.Contains("傳國玉璽", play.Show(evo + "/Bottom"));
		}
	}

	[Fact]
	public void CollectionBonusShowsCollectedGear()
	{
		using (Play play = ToModule("Equip", "Replies/collection-bonus.json"))
		{
			ClickChild(play, EQUIP + "/Menu/Tab", 2);
			string panel = play.Show(EQUIP + "/EquipCollectfPanel");
			Assert.Contains("Buff label=\"攻擊+50\"", panel);
			Assert.Contains("Buff label=\"生命+200\"", panel);
			Assert.Contains("Count label=\"1/2\"", panel);
			Assert.Contains("攻擊: [00ff00]+50", panel);
			// The collection tab hides the equipment scroll view.
			Assert.False(play.Find(EQUIP + "/ScrollView").activeInHierarchy);
			// Only the active sword can be raised a level.
			Assert.Equal(1, panel.Split("/BuffUp\n").Length - 1);
			// Its level-up popup: level 1 now, 2 next, for 1000 silver, two 煉獄幣 (none owned) and the spare sword.
			Assert.True(UICamera.Click(play.Find(EQUIP + "/EquipCollectfPanel/ItemPanel/Grid").transform.GetChild(0).Find("BuffUp").gameObject));
			play.Do("wait 0.5");
			string popup = "EquipBuffUp(Clone)/Content";
			string up = play.Show(popup);
			Assert.Contains("收集等級: [00ff00]2級", up);
			Assert.Contains("當前屬性: [00ff00]攻擊+100", up);
			Assert.Contains("label=\"[ffff00]1000\"", up);
			Assert.Contains("Material2/Number label=\"0/2\"", up);
			// The second material shows 0 of 2 owned, and the spare sword gives 1 of 1.
			Assert.Contains("Material1/Number label=\"1/1\"", up);
			Click(play, popup + "/BtnYes");
			Assert.Contains("煉獄幣不足", play.Show(""));
			Click(play, popup + "/BtnYes");
			// The first level-up is refused for the missing currency and the second succeeds, so
			// two 36-2 lines are logged.
			Assert.Equal(2, Sent(play, "36-2 {\"itemid\":2001}"));
			Assert.Contains("升級成功", play.Show(""));
			play.Do("wait 2");
			Assert.Contains("收集等級: [00ff00]3級", play.Show(popup));
			// After the level-up the model holds level 2, and the popup moves on to offer level 3.
			Assert.Equal(2, ModelManager.GetModel<GlobalModel>().GetEquipCollectByID(2001).level);
			Click(play, popup + "/BtnNo");
			// The armour's collection is ready: its alert, then the activation.
			Assert.True(UICamera.Click(play.Find(EQUIP + "/EquipCollectfPanel/ItemPanel/Grid").transform.GetChild(1).Find("Icon").gameObject));
			play.Do("wait 0.3");
			// Grid child 1 is the armour, whose collection is ready. Its alert shows the cost
			// line.
			Assert.Contains("2 / 800", play.Show(EQUIP + "/EquipCollectfPanel/HeroBuffAlert/Content/Cost"));
			Click(play, EQUIP + "/EquipCollectfPanel/HeroBuffAlert/Content/Activate");
			Assert.Contains("36-7 {\"item_id\":2002}", play.Requests);
			Assert.Contains("啟用成功", play.Show(""));
			// Activation sends 36-7, completes the set at 2 of 2, and adds the life bonus.
			Assert.Contains("Count label=\"2/2\"", play.Show(EQUIP + "/EquipCollectfPanel"));
			Assert.Contains("生命: [00ff00]+200", play.Show(EQUIP + "/EquipCollectfPanel"));
		}
	}

	private static Play ToTreasureStone()
	{
		// Reaches the Training hub from the equipment player, one second after clicking.
		Play play = Play.ToCity("Replies/equipment.json", "Replies/treasure-stone.json");
		Click(play, "City/AnchorBottom/Navigations/Training", 1);
		foreach (UITrainingItemRenderer row in play.Find("City/AnchorModule/Training").GetComponentsInChildren<UITrainingItemRenderer>())
		{
			// Every row is checked and each TreasureStone row is clicked. The cast throws if a row
			// holds another data type.
			if (((TrainningValue)row.Data).module == "TreasureStone")
			{
				Assert.True(UICamera.Click(row.transform.Find("Image").gameObject));
			}
		}
		play.Do("wait 1");
		return play;
	}

	[Fact]
	public void TreasureStoneGamblesACrystalAndBuysOne()
	{
		using (Play play = ToTreasureStone())
		{
			string gamble = "City/AnchorModule/TreasureStone/TreasureStoneGamble(Clone)";
			Click(play, "City/AnchorModule/TreasureStone/Top/GambleStone");
			// The gamble starts with 120 shards.
			Assert.Contains("結晶碎片：120", play.Show(gamble + "/Top"));
			Click(play, gamble + "/Center/Start");
			// Starting with no crystal chosen is refused. RollPlate opens the crystal list, and
			// Insert takes its first row.
			Assert.Contains("請先選擇一個結晶", play.Show(""));
			Click(play, gamble + "/Center/LuckPlate/RollPlate");
			ClickRow(play, gamble + "/CommonListPopup/Popup/ScrollView/List", 0, "Insert");
			Click(play, gamble + "/Center/Start", 2);
			Assert.Contains("52-4 {\"etid\":602}", play.Requests);
			Assert.Contains("初級精煉石", play.Show("RewardPopup(Clone)"));
			// The spin sends 52-4 for the crystal, and the shard count drops from 120 to 100.
			Assert.Contains("結晶碎片：100", play.Show(gamble + "/Top"));
			Click(play, "RewardPopup(Clone)/Popup/Confirm");
			// The second spin wins two crystal gift packs, which are opened at once.
			Click(play, gamble + "/Center/LuckPlate/RollPlate");
			ClickRow(play, gamble + "/CommonListPopup/Popup/ScrollView/List", 0, "Insert");
			Click(play, gamble + "/Center/Start", 2);
			Assert.Contains("Name label=\"結晶禮包\"", play.Show("TreasureStoneRewardPopup(Clone)/Popup/Grid"));
			Click(play, "TreasureStoneRewardPopup(Clone)/Popup/Open");
			// Open uses both packs at once through the bag's use request, with num 2, and then
			// closes the popup.
			Assert.Contains("3-13 {\"etid\":320,\"num\":2,\"inkey\":0}", play.Requests);
			Assert.Null(play.Find("TreasureStoneRewardPopup(Clone)"));
			Assert.Contains("中級精煉石", play.Show("RewardPopup(Clone)"));
			Click(play, "RewardPopup(Clone)/Popup/Confirm");
			// The store: the attack crystal for 50 shards.
			Click(play, gamble + "/Top/Stone");
			string store = "City/AnchorModule/TreasureStone/TreasureStoneStore(Clone)";
			Assert.Contains("攻擊結晶", play.Show(store + "/List"));
			ClickRow(play, store + "/List", 1, "Exchange");
			Assert.Contains("52-3 {\"id\":1}", play.Requests);
			Assert.Contains("兌換成功", play.Show(""));
			// Exchanging store row 1 sends 52-3 with id 1 and leaves 50 shards.
			Assert.Contains("結晶碎片：50", play.Show(store + "/Top/Cuilian"));
		}
	}

	[Fact]
	public void TreasureStoneSocketsACrystal()
	{
		using (Play play = ToTreasureStone())
		{
			string stone = "City/AnchorModule/TreasureStone";
			// Opening the module sends 52-1 with an empty payload.
			Assert.Contains("52-1 {}", play.Requests);
			Click(play, stone + "/Center/Treasure");
			Assert.Contains("孫子兵法", play.Show(stone + "/CommonListPopup"));
			ClickChild(play, stone + "/CommonListPopup/Popup/ScrollView/List", 0);
			Assert.Contains("傳國玉璽[-] [00FF00]精煉+3", play.Show(stone + "/Center/Treasure/TreasureDesc"));
			Assert.Contains("攻擊 +50", play.Show(stone + "/Bottom/AttributeAdd"));
			// Slot 3 opens at refine stage 5: tapping it asks nothing.
			Assert.Contains("精煉+5", play.Show(stone + "/Bottom/Grid"));
			// Grid index 2 is the third slot. It opens at refine stage 5 while the treasure is at
			// +3, so the tap only shows the message.
			ClickChild(play, stone + "/Bottom/Grid", 2);
			Assert.Contains("開啟孔位需要提升寶物的精煉等級", play.Show(""));
			// Slot 2 is open and empty: the life crystal (highest level first) goes in.
			ClickChild(play, stone + "/Bottom/Grid", 1);
			Assert.Contains("生命結晶", play.Show(stone + "/CommonListPopup"));
			ClickRow(play, stone + "/CommonListPopup/Popup/ScrollView/List", 0, "Insert");
			// The request's pos is one above the grid index: index 1 is sent as pos 2.
			Assert.Contains("52-2 {\"etid\":401,\"gtid\":602,\"pos\":2}", play.Requests);
			Assert.Contains("生命 +300", play.Show(stone + "/Bottom/AttributeAdd"));
			// No insert for the attack crystal has been sent yet, so the later 603 request comes
			// from the Replace step.
			Assert.Equal(0, Sent(play, "52-2 {\"etid\":401,\"gtid\":603"));
			// The attack crystal in slot 1: its detail, then Replace lists the crystals to put in instead.
			ClickChild(play, stone + "/Bottom/Grid", 0);
			Assert.Contains("Name label=\"攻擊結晶\"", play.Show("TreasureStonePopup(Clone)"));
			Click(play, "TreasureStonePopup(Clone)/Popup/Replace");
			Assert.Null(play.Find("TreasureStonePopup(Clone)"));
			ClickRow(play, stone + "/CommonListPopup/Popup/ScrollView/List", 0, "Insert");
			// Slot 1 at grid index 0 is sent as pos 1.
			Assert.Contains("52-2 {\"etid\":401,\"gtid\":603,\"pos\":1}", play.Requests);
		}
	}

	[Fact]
	public void CollectionBonusActivatesAHero()
	{
		using (Play play = ToModule("Hero", "Replies/collection-bonus.json"))
		{
			string panel = "City/AnchorModule/Hero/HeroBuffPanel";
			ClickChild(play, "City/AnchorModule/Hero/Menu/Tab", 2);
			Assert.Contains("Count label=\"1/2\"", play.Show(panel));
			Assert.Contains("攻擊: [00ff00]+50", play.Show(panel));
			// The collection tab hides the hero list.
			Assert.False(play.Find("City/AnchorModule/Hero/ListPanel").activeInHierarchy);
			foreach (HeroBuffItemRenderer row in play.Find(panel).GetComponentsInChildren<HeroBuffItemRenderer>())
			{
				// Only the row whose data has hero_id 2005 is clicked. The cast assumes every row
				// holds a DaoHengHeroValue.
				if (((DaoHengHeroValue)row.Data).hero_id == 2005)
				{
					Assert.True(UICamera.Click(row.transform.Find("Icon").gameObject));
				}
			}
			play.Do("wait 0.3");
			Assert.Contains("8 / 5000", play.Show(panel + "/HeroBuffAlert/Content/Cost"));
			Click(play, panel + "/HeroBuffAlert/Content/Activate");
			// Activation sends 27-5 for that hero.
			Assert.Contains("27-5 {\"hero_id\":2005}", play.Requests);
			Assert.Contains("啟用成功", play.Show(""));
		}
	}

	[Fact]
	public void CollectionBonusActivatesATreasure()
	{
		using (Play play = ToModule("Bag", "Replies/collection-bonus.json"))
		{
			string panel = "City/AnchorModule/Bag/TreasureCollectfPanel";
			ClickChild(play, "City/AnchorModule/Bag/Menu/Tab", 2);
			Assert.False(play.Find("City/AnchorModule/Bag/ListPanel").activeInHierarchy);
			// The seal at level 2 gives 60 + 20 attack; the art of war is not active yet.
			Assert.Contains("Buff label=\"攻擊+80\"", play.Show(panel));
			Assert.Contains("Buff label=\"生命+300\"", play.Show(panel));
			Assert.Contains("Count label=\"1/2\"", play.Show(panel));
			Transform grid = play.Find(panel + "/ItemPanel/Grid").transform;
			for (int i = 0; i < 2; i++)
			{
				// Grid child 1 is tapped on both passes. The first activation is refused for the
				// missing currency and the second succeeds.
				Assert.True(UICamera.Click(grid.GetChild(1).Find("Icon").gameObject));
				play.Do("wait 0.3");
				Assert.Contains("10 / 3000", play.Show(panel + "/HeroBuffAlert/Content/Cost"));
				Click(play, panel + "/HeroBuffAlert/Content/Activate");
				Assert.Contains(i == 0 ? "收集令不足" : "啟用成功", play.Show(""));
			}
			// Both passes send 36-5 for item 4002. The set then counts 2 of 2 and shows the life
			// bonus.
			Assert.Equal(2, Sent(play, "36-5 {\"item_id\":4002}"));
			Assert.Contains("Count label=\"2/2\"", play.Show(panel));
			Assert.Contains("生命: [00ff00]+300", play.Show(panel));
		}
	}
}
