using System;
using Xunit;

/// <summary>
/// The hero jobs (issue 16), each played from the city over the shared hero team of Replies/heroes.json.
/// </summary>
public class HeroTests
{
	private const string BAG = "City/AnchorModule/Hero";

	private static Play ToHeroBag(string replies)
	{
		Play play = Play.ToCity("Replies/heroes.json", replies);
		play.Do("click City/AnchorBottom/Navigations/Hero");
		play.Do("wait 0.5");
		return play;
	}

	private static int Sent(Play play, string request)
	{
		return Array.FindAll(play.Requests, line => line.StartsWith(request)).Length;
	}

	// The index-th row of a list (rows share their prefab's name), clicked at the given child path.
	private static void ClickRow(Play play, string list, int index, string child)
	{
		UnityEngine.Transform row = play.Find(list).transform.GetChild(index);
		Assert.True(UICamera.Click(row.Find(child).gameObject), "not clickable: " + child);
		play.Do("wait 0.5");
	}

	[Fact]
	public void HeroBagListsHeroesCombinesFragmentsAndExpands()
	{
		using (Play play = ToHeroBag("Replies/hero-bag.json"))
		{
			string bag = play.Show(BAG);
			Assert.Contains("[ffff00]Lv.10[-] [ff00ff]趙雲[-]", bag);
			Assert.Contains("[ffff00]Lv.3[-] [00A8FF]張飛[-]", bag);
			Assert.Contains("攜帶數: [00ff00]4/300", bag);

			// A hero's detail.
			ClickRow(play, BAG + "/ListPanel/List", 1, "Head/Icon");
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
			play.WaitFor(() => play.Show("LabelAlert(Clone)").Contains("招募成功"), "the combining");
			play.WaitFor(() => ModelManager.GetModel<GlobalModel>().Heroes.Count == 5, "the new hero");
			Assert.Equal(1, Sent(play, "2-3 {\"etid\":21}"));

			// Expanding: the first try is refused (no gold), the second adds 10 places.
			UICamera.Click(play.Find(BAG + "/Menu/Tab").transform.GetChild(0).gameObject);
			play.Do("wait 0.5");
			Assert.Contains("攜帶數: [00ff00]5/300", play.Show(BAG + "/Bottom"));
			play.Do("click " + BAG + "/Menu/ButtonExpand");
			Assert.Contains("購買10個英雄背包攜帶數量", play.Show("Alert/Message"));
			play.Do("click Alert/YesButton");
			play.WaitFor(() => play.Show("Alert/Message").Contains("元寶不足"), "the refusal");
			play.Do("click Alert/YesButton");
			play.Do("click " + BAG + "/Menu/ButtonExpand");
			play.Do("click Alert/YesButton");
			play.WaitFor(() => play.Show(BAG + "/Bottom").Contains("攜帶數: [00ff00]5/310"), "the new capacity");
			Assert.Equal(2, Sent(play, "3-8 {\"bid\":7}"));
		}
	}

	[Fact]
	public void HeroStrengthenRaisesLevelOnceAndFiveTimes()
	{
		using (Play play = ToHeroBag("Replies/hero-strengthen.json"))
		{
			const string PANEL = BAG + "/HeroPromotePopup(Clone)/HeroStrengthen/Bottom";
			ClickRow(play, BAG + "/ListPanel/List", 2, "ButtonOperate");
			Assert.Contains("張飛", play.Show(BAG + "/HeroPromotePopup(Clone)/HeroInfo/HeroName"));
			Assert.Contains("等級: 3/30", play.Show(PANEL));
			Assert.Contains("Once/Price label=\"300\"", play.Show(PANEL));
			Assert.Contains("Hp/Label label=\"4629\"", play.Show(PANEL));

			play.Do("click " + PANEL + "/Once");
			play.WaitFor(() => play.Show(PANEL).Contains("等級: 4/30"), "level 4");
			play.Do("click " + PANEL + "/More");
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
			Assert.Equal(0, Sent(play, "2-9 "));

			// Zhao Yun at level 10 pays the 5000 silver and rises to +1.
			play.Do("click " + BAG + "/HeroPromotePopup(Clone)/TabPanel/Close");
			play.Do("wait 0.5");
			ClickRow(play, BAG + "/ListPanel/List", 1, "ButtonRelive");
			play.Do("click " + PANEL + "/Bottom/Relive");
			play.WaitFor(() => play.Show("HeroReliveSuccPopup(Clone)").Contains("TargetAttribute/Hp label=\"5"), "the relive result");
			Assert.Equal(1, Sent(play, "2-9 {\"htid\":11}"));
			Assert.Contains("+1", play.Show(BAG + "/HeroPromotePopup(Clone)/HeroInfo/ReliveLevel"));
			string result = play.Show("HeroReliveSuccPopup(Clone)/Attribute");
			Assert.Contains("SourceAttribute/Hp label=\"4950\"", result);
			Assert.Contains("TargetAttribute/Hp label=\"5808\"", result);
		}
	}
}
