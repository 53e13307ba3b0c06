using System.Linq;
using Xunit;

/// <summary>The job platform-sdk: sign-in, pay and log-out through the SDK stand-in.</summary>
public class SdkTests
{
	private const string BOTTOM = "City/AnchorBottom/";
	private const string MODULES = "City/AnchorModule/";

	[Fact]
	public void SdkSignsInThenLogsOutToLogin()
	{
		using (Play play = Play.ToCity())
		{
			string login = play.Requests.First(r => r.StartsWith("99-1 "));
			Assert.Contains("\"userName\":\"tester\"", login);
			Assert.Contains(GameHost.Sdk.Calls, c => c.StartsWith("U3DSDKLogin"));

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
			play.WaitFor(() => play.Find("Login/Bottom/EnterButton") != null && play.Find("City") == null, "the Login screen");
			Assert.Contains(GameHost.Sdk.Calls, c => c.StartsWith("U3DSDKLogout"));
		}
	}
}
