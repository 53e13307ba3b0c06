using System.Linq;
using Xunit;

public class LoginTests
{
	[Fact]
	public void EnterReachesTheCity()
	{
		using (Play play = Play.ToCity())
		{
			Assert.Contains(play.Requests, r => r.StartsWith("99-1 "));
			Assert.Contains(play.Requests, r => r.StartsWith("1-2 "));
			Assert.NotNull(play.Find("City"));
		}
	}
}
