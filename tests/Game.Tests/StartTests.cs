/*
 * Each test starts a Play session from a reply file and drives the UI with text commands such as
 * click, wait and type. It then checks the objects it can find and the request lines the client
 * sent. Requests are matched by their code plus a trailing space. Each session is disposed at the
 * end of its using block.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The way from the start to the city: login, pre-announcement, create-role, startup-load.</summary>
public class StartTests
{
	[Fact]
	public void LoginChoosesAServerShowsARefusalThenEnters()
	{
		using (Play play = Play.Start("Replies/login.json"))
		{
			Assert.Equal("Server 1", Text(play, "Login/Bottom/ChannelButton/Label"));
			play.Do("click Login/Bottom/ChannelButton");
			play.Do("wait 0.5");
			string rows = "Login/ChannelWindow(Clone)/ScrollView/Layout/";
			Assert.Equal("Server 2", Text(play, rows + "#1/Label"));
			play.Do("click " + rows + "#1");
			play.Do("wait 0.5");
			Assert.Equal("Server 2", Text(play, "Login/Bottom/ChannelButton/Label"));

			// The first 99-1 refuses: its message shows and the game stays on Login.
			play.Do("click Login/Bottom/EnterButton");
			// The trailing space in "99-1 " keeps codes like "99-10" from matching. The second
			// argument names what is awaited.
			play.WaitFor(() => play.Requests.Any(r => r.StartsWith("99-1 ")), "the login request");
			play.Do("wait 1");
			Assert.Contains("帳號或密碼錯誤", play.Show());
			Assert.Null(play.Find("City"));
			// No 1-2 request means the refused login went no further.
			Assert.DoesNotContain(play.Requests, r => r.StartsWith("1-2 "));

			// The second attempt must get through. The 1-2 request carries server_id 2, which is
			// the server picked above.
			play.Do("click Login/Bottom/EnterButton");
			play.WaitFor(() => play.Find("City") != null, "the city");
			Assert.Contains(play.Requests, r => r.StartsWith("1-2 ") && r.Contains("\"server_id\":2"));
		}
	}

	[Fact]
	public void PreAnnouncementShowsMaintenanceUntilTheServerClearsIt()
	{
		using (Play play = Play.Start("Replies/pre-announcement.json"))
		{
			play.WaitFor(() => play.Find("PreAnnouncement") != null && Text(play, "PreAnnouncement/StopTakingCanvas/Label").Contains("伺服器維護中"), "the maintenance notice");
			play.Do("click PreAnnouncement/Confirm");
			play.WaitFor(() => play.Find("PreAnnouncement") == null, "the notice to close");
			Assert.Contains(play.Requests, r => r.StartsWith("POST /api/loginmsg/getLoginMessage.php"));
		}
	}

	[Fact]
	public void CreateRoleOpensForANewAccountAndEnters()
	{
		using (Play play = Play.Start("Replies/create-role.json"))
		{
			play.Do("click Login/Bottom/EnterButton");
			play.WaitFor(() => play.Find("Create") != null, "the Create screen");
			play.Do("wait 0.5");
			play.Do("click Create/Sex/Female");
			// The type command is expected to return an empty string here.
			Assert.Equal("", play.Do("type Create/Input Hero"));
			play.Do("click Create/Create");
			play.WaitFor(() => play.Find("City") != null, "the city");
			string create = play.Requests.First(r => r.StartsWith("1-1 "));
			Assert.Contains("\"userName\":\"Hero\"", create);
			// sex_id 2 follows from the Female click above.
			Assert.Contains("\"sex_id\":2", create);
		}
	}

	[Fact]
	public void StartupLoadParsesTheTablesThenOpensTheCityOrTheGuide()
	{
		using (Play play = Play.Start("Replies/startup-load.json"))
		{
			play.Do("click Login/Bottom/EnterButton");
			play.WaitFor(() => play.Find("City") != null, "the city");
			foreach (string load in new[] { "2-1", "2-2", "3-1", "3-6", "3-9", "3-12", "3-14", "6-6", "27-2", "31-1", "31-6", "36-1", "36-4", "36-13", "3-35", "24-12", "3-41", "36-11" })
			{
				// Every listed load code must have been requested at least once before the city
				// appears.
				Assert.Contains(play.Requests, r => r.StartsWith(load + " "));
			}
			// A request containing "zip.ab" must also have been sent.
			Assert.Contains(play.Requests, r => r.Contains("zip.ab"));
			// The "Stone" open condition must now be readable from the parsed tables.
			Assert.NotNull(XmlModel.Get<XmlOpenConditions>("Stone"));
			Assert.Null(play.Find("Guide"));
		}
		// A second reply file leads to the Guide instead of a plain city entry.
		using (Play play = Play.Start("Replies/startup-load-guide.json"))
		{
			play.Do("click Login/Bottom/EnterButton");
			play.WaitFor(() => play.Find("Guide") != null, "the guide");
		}
	}
}
