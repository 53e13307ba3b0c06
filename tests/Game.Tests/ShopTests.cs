/*
 * Plays shop, recharge, secret, hell and red-diamond stores, night fair, limit shop, sundries shop
 * and resource shortcut jobs from the city and checks the rendered text and the requests sent.
 * `using static Play` brings in Text and OpenDungeons. Until and WaitFor poll in real time because
 * replies arrive as frames run, and the Sent counts show which clicks reached the server and which
 * the client refused before sending. Many tests click the same button twice, expecting a refusal
 * and then a success, so their steps depend on order.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The shop and recharge jobs, each played from the city with its own replies.
/// </summary>
public class ShopTests
{
	private const string MODULES = "City/AnchorModule/";
	private const string SHOP = MODULES + "Shop/";

	/// <summary>
	/// Play.ToCity is written out in full; an unqualified ToCity here would resolve to this method
	/// and call itself.
	/// </summary>
	private static Play ToCity(string job)
	{
		return Play.ToCity("Replies/" + job + ".json");
	}

	private static int Sent(Play play, string request)
	{
		// Matches the request name alone or followed by a space, so "25-23" never counts a longer
		// name such as "25-230".
		return Array.FindAll(play.Requests, line => line.StartsWith(request + " ") || line == request).Length;
	}

	/// <summary>Runs frames until what the screen shows under path holds text (replies come in real time).</summary>
	private static void Until(Play play, string path, string text)
	{
		// The node must exist before its text is tested, so the wait cannot end on a node that is
		// still missing.
		play.WaitFor(() => play.Find(path) != null && play.Show(path).Contains(text), "\"" + text + "\" under " + path);
	}

	private static bool Active(Play play, string path)
	{
		GameObject go = play.Find(path);
		// activeInHierarchy is false when any parent is inactive, not just the node itself.
		return go != null && go.activeInHierarchy;
	}

	[Fact]
	public void ShopRecruitDrawsAHeroThenLacksGold()
	{
		using (Play play = ToCity("shop-recruit"))
		{
			string cards = SHOP + "PackageHeroCanvs/CenterCanvas/";
			play.Do("click City/AnchorBottom/Navigations/Shop");
			// The second card's price of 280 appears only once the shop data has arrived.
			Until(play, cards + "PackageHero1", "280");
			Assert.Equal("[00ff00]當前擁有：3[-]", Text(play, cards + "PackageHero0/BottomLabel"));
			Assert.True(Active(play, cards + "PackageHero0/NumberFlag"));

			play.Do("click " + cards + "PackageHero0/Image");
			Until(play, SHOP + "ShopHeroShowWin(Clone)/Infomation", "趙雲");
			// One draw sends buy_proc 1; the ten draw below sends buy_proc 10.
			Assert.Equal(1, Sent(play, "22-2 {\"shopid\":3101,\"buy_proc\":1}"));
			play.Do("click " + SHOP + "ShopHeroShowWin(Clone)/Infomation/Close");

			play.Do("click " + cards + "PackageHero1/Image");
			play.Do("wait 0.5");
			Assert.Contains("再購買[-][00ff00]4[-]", Text(play, SHOP + "GoldHeroTearWin/InfoLabel"));
			Assert.Equal("2500", Text(play, SHOP + "GoldHeroTearWin/TenBtn/TemNum"));
			play.Do("click " + SHOP + "GoldHeroTearWin/TenBtn");
			// The ten draw is refused, yet its request was still sent once.
			Until(play, "MoneyAlert(Clone)", "您的元寶不足");
			Assert.Equal(1, Sent(play, "22-2 {\"shopid\":3102,\"buy_proc\":10}"));
		}
	}

	[Fact]
	public void ShopItemsBuysGoodsAndIsRefusedAPack()
	{
		using (Play play = ToCity("shop-items"))
		{
			string list = SHOP + "Canvas/ScrollView/ListContent/";
			play.Do("click City/AnchorBottom/Navigations/Shop");
			play.Do("wait 0.5");
			play.Do("click " + SHOP + "Menu/Tab/#1");
			Until(play, list, "今天可買數量2次");
			// Two goods rows on this tab; #1 costs 50.
			Assert.Equal(2, play.Find(list).GetComponentsInChildren<UIShopGoodsItemRenderer>().Length);
			Assert.Equal("50", Text(play, list + "#1/JiaGeLabel/GoldNum"));

			play.Do("click " + list + "#0/BuyBtn");
			play.Do("wait 0.5");
			Assert.Equal("初級精煉石", Text(play, SHOP + "ShopBuyWin/Canvas/CenterLabel"));
			play.Do("click " + SHOP + "ShopBuyWin/Canvas/InputMenu/AddBtn");
			play.Do("click " + SHOP + "ShopBuyWin/Canvas/InputMenu/AddBtn");
			// Two AddBtn clicks raise the amount from 1 to 3, and the total of 30 means 10 a unit;
			// the request below sends num 3.
			Assert.Equal("30", Text(play, SHOP + "ShopBuyWin/Canvas/GoldNum"));
			play.Do("click " + SHOP + "ShopBuyWin/YesBtn");
			Until(play, "LabelAlert(Clone)", "購買成功,獲得3個初級精煉石");
			Assert.Equal(1, Sent(play, "22-9 {\"shopid\":1001,\"num\":3}"));

			play.Do("click " + SHOP + "Menu/Tab/#2");
			Until(play, list, "VIP2禮包");
			// Row #0 is already bought; row #1 is sent and then refused for VIP level.
			Assert.Equal("已購買", Text(play, list + "#0/BuyBtn/Label"));
			Assert.Equal("300", Text(play, list + "#1/YuanJiaLabel/GoldNum"));
			play.Do("click " + list + "#1/BuyBtn");
			Until(play, "LabelAlert(Clone)", "VIP等級不足");
			Assert.Equal(1, Sent(play, "25-25 {\"buyVipLv\":1}"));
		}
	}

	[Fact]
	public void ShopBuyWinStopsARisingPriceAtTheGoldHeld()
	{
		using (Play play = ToCity("shop-items"))
		{
			// 聚財牌 (1002) costs 50 a unit after the 3 bought today; a second unit would reach the 100 gold
			// held, so the window keeps one unit and its price.
			string win = SHOP + "ShopBuyWin/Canvas/";
			play.Do("click City/AnchorBottom/Navigations/Shop");
			play.Do("wait 0.5");
			play.Do("click " + SHOP + "Menu/Tab/#1");
			Until(play, SHOP + "Canvas/ScrollView/ListContent/", "聚財牌");
			play.Do("click " + SHOP + "Canvas/ScrollView/ListContent/#1/BuyBtn");
			play.Do("wait 0.5");
			Assert.Equal("50", Text(play, win + "GoldNum"));
			play.Do("click " + win + "InputMenu/AddBtn");
			// The amount stays at 1 and the price at 50, so AddBtn changed nothing.
			Assert.Equal("1", play.Find(win + "InputMenu/Input").GetComponent<UIInput>().value);
			Assert.Equal("50", Text(play, win + "GoldNum"));
		}
	}

	[Fact]
	public void RechargeShowsVipProgressAndChargeOptions()
	{
		using (Play play = ToCity("recharge"))
		{
			string popup = "RechargePopup(Clone)/";
			play.Do("click City/AnchorBottom/Navigations/Shop");
			play.Do("wait 0.5");
			play.Do("click " + SHOP + "Menu/RechargeBtn");
			// A progress of 0/60 marks the VIP info as loaded.
			Until(play, popup + "ProgressBar", "0/60");
			play.Do("wait 0.5");
			// One VIP info request is sent on opening.
			Assert.Equal(1, Sent(play, "25-23"));
			Assert.Contains("再儲值60元寶", Text(play, popup + "Canvas/TopInfoLabel"));
			Assert.Equal("首充禮包", Text(play, popup + "Canvas/FristCanvas/TitleCanvas/Label"));
			Assert.Equal(2, play.Find(popup + "Canvas/FristCanvas/ScrollView/ListContent").GetComponentsInChildren<UIGoodsItemRenderer>().Length);
			string rows = popup + "Canvas/RechargeCanvas/ScrollView/ListContent/";
			Assert.Equal(2, play.Find(rows).GetComponentsInChildren<UIRechargeItemRenderer>().Length);
			Assert.Equal("[FFFAAF]60[-]", Text(play, rows + "#0/Gold/RightGoldNum"));
			// Only the first row carries the first-charge gift label.
			Assert.True(Active(play, rows + "#0/LimitedLabel"));
			Assert.False(Active(play, rows + "#1/LimitedLabel"));

			play.Do("click " + rows + "#1/RechargeBtn");
			play.Do("wait 0.5");
			// The pay call carries amount 30, the order prefix and gold300 for user Tester.
			Assert.Contains(GameHost.Sdk.Calls, c => c.StartsWith("U3DSDKPay 30,1,10001,10001_1_") && c.Contains("gold300,Tester,1"));
			play.Do("click " + popup + "CloseBtn");
			play.Do("wait 0.5");
			// The closed popup is destroyed, so Find returns null.
			Assert.Null(play.Find("RechargePopup(Clone)"));

			// Reopened at VIP 1, the server's recharge prompt (100-130) for a payment of 6 comes: its message shows, the
			// VIP info is asked again and the 6 row has lost its first-charge gift.
			play.Do("click " + SHOP + "Menu/RechargeBtn");
			Until(play, "Alert/Message", "儲值成功，獲得60元寶");
			// Three requests in all: the first opening, the reopening and the ask after the
			// prompt.
			play.WaitFor(() => Sent(play, "25-23") == 3, "the VIP info asked again");
			play.Do("wait 0.5");
			Assert.Equal("60/300", Text(play, popup + "ProgressBar/NumLabel"));
			Assert.False(Active(play, rows + "#0/LimitedLabel"));
			// Row #0 now reads 6, with its gift label hidden.
			Assert.Equal("[FFFAAF]6[-]", Text(play, rows + "#0/Gold/RightGoldNum"));
			play.Do("click Alert/YesButton");
			// VIP 1 has no first-charge rewards: the check button opens the privilege table.
			Assert.False(Active(play, popup + "Canvas/FristCanvas"));
			play.Do("click " + popup + "Canvas/CheckBtn");
			string vip = "VipPrivilegeCanvas(Clone)/Background/";
			Until(play, vip + "ScrollView/UIListContent", "V8");
			Assert.Equal("60/300", Text(play, vip + "ProgressBar/NumLabel"));
			Assert.Contains("永久掛機", play.Show(vip + "TittlePnl/Grid"));
			string levels = vip + "ScrollView/UIListContent/";
			Assert.Equal("V5", Text(play, levels + "#1/VipLv"));
			Assert.Equal("7", Text(play, levels + "#1/Pnl/Grid/#0/Bg/Label"));
			// imgFalse and imgTrue flags mark whether a VIP level has a privilege column.
			Assert.Equal("imgFalse", play.Find(levels + "#1/Pnl/Grid/#1/Bg/Flag").GetComponent<UISprite>().spriteName);
			Assert.Equal("imgTrue", play.Find(levels + "#4/Pnl/Grid/#1/Bg/Flag").GetComponent<UISprite>().spriteName);
			play.Do("click " + vip + "Canvas/BtnClose");
			play.Do("wait 0.5");
			Assert.Null(play.Find("VipPrivilegeCanvas(Clone)"));
		}
	}

	[Fact]
	public void SecretStoreBuysRefreshesAndLacksJade()
	{
		using (Play play = ToCity("secret-store"))
		{
			string store = MODULES + "SecretStore/";
			// The secret store is reached through the More menu and then the Dragon smelt screen's
			// shop button.
			play.Do("click City/AnchorBottom/SubNavigations/More/Other");
			play.Do("click City/AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/Dragon");
			play.Do("wait 1");
			play.Do("click " + MODULES + "Dragon/DragonSmelt/Border/BtnShop");
			// The balance of 100 marks the store as loaded.
			Until(play, store + "TopInfo/JingyuanValue", "100");
			play.Do("wait 0.5");
			string grid = store + "GoodsBackground/GoodsGrid/";
			Assert.Equal(8, play.Find(grid).GetComponentsInChildren<UISecretStoreItemRenderer>().Length);
			Assert.Equal("可免費重新整理[00FF00]1[-]次", Text(play, store + "BottomInfo/RefreshTime"));
			play.Do("wait 1.5");
			// After 1.5 seconds the countdown may still read 01:00:00 or have ticked into
			// 00:59:5x, so both are accepted.
			Assert.Matches("(01:00:00|00:59:5\\d)", Text(play, store + "BottomInfo/RefreshCountDown"));
			Assert.Equal("50", Text(play, grid + "#0/ItemPrice/Price"));
			Assert.Equal("初級精煉石", Text(play, grid + "#0/ItemName"));
			// Row #2 cannot be bought, so its button is disabled.
			Assert.False(play.Find(grid + "#2/Buy").GetComponent<UIButton>().isEnabled);

			play.Do("click " + grid + "#0/Buy");
			Until(play, "LabelAlert(Clone)", "兌換成功!");
			Assert.Equal(1, Sent(play, "22-6 {\"sid\":1,\"id\":12061}"));
			play.Do("wait 0.5");
			// After the exchange, row #0 still shows the same item.
			Assert.Equal("初級精煉石", Text(play, grid + "#0/ItemName"));
			play.Do("click " + grid + "#1/Buy");
			play.Do("wait 0.5");
			Assert.Equal("將玉不足，可以從以下途徑中獲得更多的將玉", Text(play, "DropForwardPopup(Clone)/Background/LabelDesc"));
			Assert.True(Active(play, "DropForwardPopup(Clone)/Background/Grid/Explore"));
			// Lacking currency opens the drop popup on the client, and nothing is sent.
			Assert.Equal(0, Sent(play, "22-6 {\"sid\":2,\"id\":12062}"));
			play.Do("click DropForwardPopup(Clone)/Background/BtnBack");
			play.Do("click " + store + "BottomInfo/Refresh");
			Until(play, "LabelAlert(Clone)", "重新整理成功!");
			// One refresh request, answered with success.
			Assert.Equal(1, Sent(play, "22-7"));
		}
	}

	[Fact]
	public void HellStoreOpensFromTheMoreMenuBuysAndIsRefusedARefresh()
	{
		using (Play play = ToCity("hell-store-old"))
		{
			string store = MODULES + "HellStore/";
			string grid = store + "GoodsBackground/GoodsGrid/";
			play.Do("click City/AnchorBottom/SubNavigations/More/Other");
			play.Do("click City/AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/Other");
			play.Do("wait 0.5");
			play.Do("click " + MODULES + "Other/Center/Navigation/HellStore");
			// The refresh hint text marks the hell store as loaded.
			Until(play, store + "BottomInfo/RefreshTime", "可煉獄幣重新整理");
			play.Do("wait 0.5");
			Assert.Equal("監獄商人", Text(play, store + "TopInfo/Title"));
			Assert.Equal("[FFFF00]您當前煉獄幣數:", Text(play, store + "TopInfo/Jingyuan"));
			Assert.Equal("30", Text(play, grid + "#0/ItemPrice/Price"));
			Assert.Equal("初級精煉石", Text(play, grid + "#0/ItemName"));
			Assert.Equal("daoju_05", play.Find(grid + "#1/ItemPrice/TypeIcon").GetComponent<UISprite>().spriteName);
			// Row #1 is priced in another currency icon and cannot be bought.
			Assert.False(play.Find(grid + "#1/Buy").GetComponent<UIButton>().isEnabled);

			play.Do("click " + grid + "#0/Buy");
			Until(play, "LabelAlert(Clone)", "兌換成功");
			Assert.Equal(1, Sent(play, "33-11 {\"sid\":1,\"id\":12061}"));
			// Two 33-10 requests have been sent by this point.
			Assert.Equal(2, Sent(play, "33-10"));
			play.Do("click " + store + "BottomInfo/Refresh");
			Until(play, "LabelAlert(Clone)", "煉獄幣不足");
			// The refresh is sent with from 0 and refused for lack of hell coins.
			Assert.Equal(1, Sent(play, "33-12 {\"from\":0}"));
		}
	}

	[Fact]
	public void DiamondBattleStoreOpensFromTheForgeBuysAndRefreshes()
	{
		using (Play play = Play.ToCity("Replies/equipment.json", "Replies/forge-equip.json", "Replies/diamond-battle-store.json"))
		{
			string store = MODULES + "DiamondBattleStore/";
			string grid = store + "GoodsBackground/GoodsGrid/";
			play.Do("click City/AnchorBottom/Navigations/Equip");
			play.Do("wait 1");
			play.Do("click City/AnchorModule/Equip/ScrollView/List/EquipItemRenderer(Clone)/ButtonStrengthen");
			play.Do("wait 0.5");
			play.Do("click EquipPromotePopup(Clone)/TabPanel/Forge");
			play.Do("wait 1");
			play.Do("click EquipPromotePopup(Clone)/ForgeEquipView/RedDiamond");
			// Two free refreshes mark the red-diamond store as loaded.
			Until(play, store + "BottomInfo/RefreshTime", "可免費重新整理[00FF00]2[-]次");
			play.Do("wait 0.5");
			Assert.Equal("紅鑽商城", Text(play, store + "TopInfo/Title"));
			Assert.Equal("[FFFF00]您當前紅鑽數:", Text(play, store + "TopInfo/Jingyuan"));
			Assert.Equal("20", Text(play, grid + "#0/ItemPrice/Price"));
			Assert.Equal("初級精煉石", Text(play, grid + "#0/ItemName"));
			Assert.Equal("12113", play.Find(grid + "#0/ItemPrice/TypeIcon").GetComponent<UISprite>().spriteName);
			Assert.False(play.Find(grid + "#6/Buy").GetComponent<UIButton>().isEnabled);

			play.Do("click " + grid + "#0/Buy");
			// The first purchase is refused and the second accepted; both are sent, hence the
			// count of 2.
			Until(play, "LabelAlert(Clone)", "紅鑽不足");
			play.Do("wait 2");
			play.Do("click " + grid + "#0/Buy");
			Until(play, "LabelAlert(Clone)", "兌換成功");
			Assert.Equal(2, Sent(play, "39-34 {\"sid\":3,\"id\":12061}"));
			play.Do("wait 2");
			play.Do("click " + store + "BottomInfo/Refresh");
			Until(play, "LabelAlert(Clone)", "重新整理成功");
			// Two 39-33 requests have been sent by this point.
			Assert.Equal(2, Sent(play, "39-33"));
		}
	}

	[Fact]
	public void NightFairBuysAnOfferLacksPowerAndGivesUp()
	{
		using (Play play = ToCity("night-fair"))
		{
			string popup = "NightFairPopup(Clone)/";
			// The hang-up screen shows the chances left once the offer has come (42-7).
			Until(play, "City/AnchorHangUp/Foreground/Top/ShopSale/Red/Label", "2");
			play.Do("click City/AnchorHangUp/Foreground/Top/ShopSale");
			Until(play, popup + "CoinBuy", "100");
			Assert.Equal("200", Text(play, popup + "CoinBuy/Origin"));
			Assert.Equal("購買", Text(play, popup + "btnGet/Label"));
			// The offer counts down from thirty minutes.
			Assert.Equal("倒計時：00:30:00", Text(play, popup + "Time"));

			play.Do("click " + popup + "btnGet");
			Until(play, "LabelAlert(Clone)", "購買成功");
			Assert.Equal(1, Sent(play, "42-8 {\"stype\":1}"));
			Assert.Contains("洞府戰力 : [00ff00]5000", Text(play, popup + "FightNum"));
			// After buying, the coin price block is hidden.
			Assert.False(Active(play, popup + "CoinBuy"));
			play.Do("wait 2");
			play.Do("click " + popup + "btnGet");
			Until(play, "LabelAlert(Clone)", "戰鬥力不足，請先提升戰鬥力");
			// The second buy is refused on the client for lack of power, so the count stays at 1.
			Assert.Equal(1, Sent(play, "42-8 {\"stype\":1}"));
			play.Do("click " + popup + "btnCancel");
			Until(play, "", "達到機緣上限");
			Assert.Contains("放棄成功", play.Show());
			// Giving up sends stype 0 and closes the popup.
			Assert.Equal(1, Sent(play, "42-8 {\"stype\":0}"));
			Assert.Null(play.Find("NightFairPopup(Clone)"));
		}
	}

	[Fact]
	public void NightFairShowsNoSuccessForARefusedPurchase()
	{
		// With the refused replies added, the purchase is still sent but no success text appears.
		using (Play play = Play.ToCity("Replies/night-fair.json", "Replies/night-fair-refused.json"))
		{
			string popup = "NightFairPopup(Clone)/";
			Until(play, "City/AnchorHangUp/Foreground/Top/ShopSale/Red/Label", "2");
			play.Do("click City/AnchorHangUp/Foreground/Top/ShopSale");
			Until(play, popup + "CoinBuy", "100");
			play.Do("click " + popup + "btnGet");
			play.Do("wait 1");
			Assert.Equal(1, Sent(play, "42-8 {\"stype\":1}"));
			Assert.DoesNotContain("購買成功", play.Show());
		}
	}

	[Fact]
	public void LimitShopOffersAfterTheEliteTabAndBuys()
	{
		using (Play play = Play.ToCity("Replies/dungeon-elite.json", "Replies/limit-shop.json"))
		{
			string popup = "LimitShopPopup(Clone)/";
			OpenDungeons(play);
			Until(play, MODULES + "Dungeon/ScrollView", "黃巾之亂");
			play.Do("click " + MODULES + "Dungeon/Tabs/Elite");
			Until(play, popup + "Goods", "折扣價");
			// Choosing the elite tab brings up the limit shop with one type 2 request.
			Assert.Equal(1, Sent(play, "53-1 {\"type\":2}"));
			Assert.Equal("[4A190A]原價:   500", Text(play, popup + "Goods/OldPrice"));
			Assert.Equal("[4A190A]折扣價:   200", Text(play, popup + "Goods/NewPrice"));
			Assert.Equal("恭喜你通關成功，以下是為你特意準備的優惠", Text(play, popup + "Description/Desc"));
			play.Do("wait 1.5");
			Assert.Contains("領取剩餘時間:00:", Text(play, popup + "Description/Time"));

			play.Do("click " + popup + "Button/Confirm");
			Until(play, "LabelAlert(Clone)", "元寶不足");
			// The popup stays open after the refusal and closes only after the purchase succeeds.
			Assert.NotNull(play.Find("LimitShopPopup(Clone)"));
			play.Do("click " + popup + "Button/Confirm");
			Until(play, "GoodsAlert(Clone)", "數量: 5");
			// Refused and accepted purchases both send the same request.
			Assert.Equal(2, Sent(play, "53-2 {\"type\":2}"));
			Assert.Equal("中級精煉石", Text(play, "GoodsAlert(Clone)/Alert/GoodsInfo/Name"));
			Assert.Null(play.Find("LimitShopPopup(Clone)"));
		}
	}

	/// <summary>Opens the events hub from the city and picks the sundries shop's tab.</summary>
	private static void OpenSundriesShop(Play play, string hub)
	{
		play.Do("click City/AnchorTop/SubNavigations/MoreActivity");
		play.Do("wait 1");
		// The tab is found by its data's module name; the cast assumes every tab's data is a
		// MoreActivityBtnValue.
		UIMoreActivityBtnItemRenderer tab = Array.Find(play.Find(hub).GetComponentsInChildren<UIMoreActivityBtnItemRenderer>(),
			t => t.Data != null && ((MoreActivityBtnValue)t.Data).moduleName == "SundriesShop");
		Assert.True(UICamera.Click(tab.gameObject));
	}

	[Fact]
	public void SundriesShopBuysAQuantityAfterARefusal()
	{
		using (Play play = ToCity("sundries-shop"))
		{
			string hub = MODULES + "MoreActivity/";
			OpenSundriesShop(play, hub);
			string shop = hub + "SundriesShop/";
			string rows = shop + "Goods/ScrollView/ListContent/";
			// The first row's 3/5 marks the goods as loaded.
			Until(play, rows, "3/5");
			Assert.Equal(1, Sent(play, "24-30 {\"activity_id\":29}"));
			Assert.StartsWith("[00ff00]活動剩餘時間：", Text(play, shop + "ActivityTime/Time"));
			// Row #1 has no purchases left, so its button is disabled.
			Assert.Equal("[00FF00]剩餘次數:[-]\n[FFFFFF]0/1", Text(play, rows + "#1/Times"));
			Assert.False(play.Find(rows + "#1/Change").GetComponent<UIButton>().isEnabled);

			string win = shop + "SundriesShopBuyWin(Clone)/";
			play.Do("click " + rows + "#0/Change");
			play.Do("wait 0.5");
			play.Do("click " + win + "Canvas/InputMenu/AddBtn");
			// One AddBtn click makes 2 units at 100 in all, sent as num 2.
			Assert.Equal("100", Text(play, win + "Canvas/GoldNum"));
			play.Do("click " + win + "YesBtn");
			Until(play, "LabelAlert(Clone)", "元寶不足");
			play.Do("click " + rows + "#0/Change");
			play.Do("wait 0.5");
			play.Do("click " + win + "Canvas/InputMenu/AddBtn");
			play.Do("click " + win + "YesBtn");
			Until(play, "RewardPopup(Clone)", "精煉石");
			// The refused try and the accepted try send identical requests.
			Assert.Equal(2, Sent(play, "24-31 {\"activity_id\":29,\"id\":1,\"num\":2}"));
			// Buying 2 of the remaining 3 leaves 1/5.
			Assert.Contains("1/5", Text(play, rows + "#0/Times"));
		}
	}

	[Fact]
	public void SundriesShopHoldsATypedNegativeQuantityAtZero()
	{
		using (Play play = ToCity("sundries-shop"))
		{
			string hub = MODULES + "MoreActivity/";
			OpenSundriesShop(play, hub);
			string rows = hub + "SundriesShop/Goods/ScrollView/ListContent/";
			string win = hub + "SundriesShop/SundriesShopBuyWin(Clone)/";
			Until(play, rows, "3/5");
			play.Do("click " + rows + "#0/Change");
			play.Do("wait 0.5");
			// Typing -2 is held at 0, and so is the price.
			play.Do("type " + win + "Canvas/InputMenu/Input -2");
			Assert.Equal("0", play.Find(win + "Canvas/InputMenu/Input").GetComponent<UIInput>().value);
			Assert.Equal("0", Text(play, win + "Canvas/GoldNum"));
		}
	}

	[Fact]
	public void ResourceShortcutBuysAndUsesAnEndurancePill()
	{
		using (Play play = Play.ToCity("Replies/arena.json", "Replies/resource-shortcut.json"))
		{
			string alert = "ItemAlert(Clone)/Background/";
			play.Do("click City/AnchorBottom/Navigations/Activity");
			play.Do("wait 0.5");
			// Every row whose data is the Arena activity is clicked, with no assert on the click.
			foreach (UIItemRenderer row in play.Find(MODULES + "Activity").GetComponentsInChildren<UIItemRenderer>())
			{
				if (row.Data is ActivityValue data && data.module == "Arena")
				{
					UICamera.Click(row.transform.Find("Image").gameObject);
				}
			}
			Until(play, MODULES + "Arena/ScrollView/ListContent", "乙");
			// The rival with user id 20002 is clicked by its multiple-challenge button.
			foreach (UIItemRenderer row in play.Find(MODULES + "Arena/ScrollView/ListContent").GetComponentsInChildren<UIItemRenderer>())
			{
				if (row.Data is ArenaDefianterInfoValue data && data.userid == 20002)
				{
					UICamera.Click(row.transform.Find("MutiDareBtn").gameObject);
				}
			}
			Until(play, alert + "BtnRecharge", "60");
			// The pill alert opens on the client before any 14-7 request is sent.
			Assert.Equal(0, Sent(play, "14-7"));
			Assert.Equal("耐力", Text(play, alert + "LabelItem"));
			Assert.Equal("耐力丹", Text(play, alert + "Label/Label"));
			Assert.Equal("[ffff00]當前擁有：[00ff00]2", Text(play, alert + "BtnUse/LabelHave"));

			play.Do("click " + alert + "BtnRecharge");
			Until(play, "LabelAlert(Clone)", "購買成功,獲得1個耐力丹");
			Assert.Equal(1, Sent(play, "22-9 {\"shopid\":3210,\"num\":1}"));
			// After one purchase the pill's price rises from 60 to 80.
			Assert.Equal("80", Text(play, alert + "BtnRecharge/Gold/Label"));
			play.Do("click " + alert + "BtnUse");
			play.Do("wait 0.5");
			// Using the pill sends etid 601 with num 1.
			Assert.Equal(1, Sent(play, "3-13 {\"etid\":601,\"num\":1,\"inkey\":0}"));
		}
	}
}
