using System.IO;
using Xunit;
[Collection("Engine")]
public class ZzBattleDebug
{
	[Fact]
	public void Dbg()
	{
		var w = new StringWriter();
		try {
		using (Play play = Play.Start("Replies/hangup.json", "Replies/battle-playback.json"))
		{
			play.Do("wait 1");
			w.WriteLine("click:" + play.Do("click Login/Bottom/EnterButton"));
			play.Do("wait 3");
			w.WriteLine(string.Join("\n", play.Requests));
			w.WriteLine(play.Show());
		}
		} finally { File.WriteAllText("/tmp/battle/dbg.txt", w.ToString()); }
	}
}
