/*
 * Plays the sign-in, pay and log-out path against the SDK calls that GameHost.Sdk.Calls records.
 * Sign-in happens inside Play.ToCity; the test then pays from the recharge popup, checks that gold
 * did not change, and logs out through the settings screen until the Login screen replaces the
 * city.
 */
using System.Linq;
using Xunit;

/// <summary>Sign-in, pay and log-out through the SDK stand-in.</summary>
public class SdkTests
{
	private const string BOTTOM = "City/AnchorBottom/";
	private const string MODULES = "City/AnchorModule/";

	[Fact]
	public void SdkSignsInThenLogsOutToLogin()
	{
		using (Play play = Play.ToCity("Replies/recharge.json"))
		{
			// First throws when no login request was sent, which fails the test.
			string login = play.Requests.First(r => r.StartsWith("99-1 "));
			Assert.Contains("\"userName\":\"tester\"", login);
			Assert.Contains(GameHost.Sdk.Calls, c => c.StartsWith("U3DSDKLogin"));

			// Pay from the recharge screen: the SDK stand-in answers unpaid, so no gold comes in.
			string gold = MODULES + "Shop/SubUserInfoBattle(Clone)/GoldValue";
			play.Do("click " + BOTTOM + "Navigations/Shop");
			play.Do("wait 0.5");
			play.Do("click " + MODULES + "Shop/Menu/RechargeBtn");
			string row = "RechargePopup(Clone)/Canvas/RechargeCanvas/ScrollView/ListContent/#0/RechargeBtn";
			play.WaitFor(() => play.Find(row) != null, "the charge options");
			play.Do("click " + row);
			play.Do("wait 1");
			// The pay call carries the amount 6 of the first charge row.
			Assert.Contains(GameHost.Sdk.Calls, c => c.StartsWith("U3DSDKPay 6,1,10001,"));
			Assert.Equal("100", play.Find(gold).GetComponent<UILabel>().text);
			// Label and model both stay at 100 gold, so the unpaid answer changed nothing.
			Assert.Equal(100, GlobalModel.GetUser().gold);
			play.Do("click RechargePopup(Clone)/CloseBtn");
			play.Do("wait 0.5");

			// The setting screen is reached through the More and Other menus, each needing half a
			// second to open.
			play.Do("click " + BOTTOM + "SubNavigations/More/Other");
			play.Do("wait 0.5");
			play.Do("click " + BOTTOM + "SubNavigations/More/OtherNavigations/Buttons/Other");
			play.Do("wait 0.5");
			play.Do("click " + MODULES + "Other/Center/Navigation/Setting");
			play.Do("wait 0.5");
			play.Do("click " + MODULES + "Setting/ScrollView/Grid/Login/Button");
			play.Do("wait 0.5");
			Assert.Contains("注销", play.Show("Alert"));
			play.Do("click Alert/YesButton");
			// Both conditions are needed: the Login button present and the City gone.
			play.WaitFor(() => play.Find("Login/Bottom/EnterButton") != null && play.Find("City") == null, "the Login screen");
			Assert.Contains(GameHost.Sdk.Calls, c => c.StartsWith("U3DSDKLogout"));
		}
	}
}
