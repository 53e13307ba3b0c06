using Xunit;
public class StoneScratch
{
	[Fact]
	public void Scratch()
	{
		using (Play play = Play.ToCity("Replies/rune-stone.json"))
		{
			const string S = "City/AnchorModule/Stone/";
			play.Do("click City/AnchorBottom/Navigations/Stone");
			play.Do("wait 1");
			play.Do("click " + S + "Insert/Bottom/BtnShop");
			play.Do("wait 1");
			System.IO.File.WriteAllText("/tmp/stone/s1.txt", play.Show(S + "ExploreShop(Clone)"));
			play.Do("click " + S + "ExploreShop(Clone)/ScrollView/Layout/ExploreShopRender(Clone)/Exchange");
			play.Do("wait 1");
			System.IO.File.WriteAllText("/tmp/stone/s2.txt", string.Join("\n", play.Requests) + "\n" + play.Show());
		}
	}
}
