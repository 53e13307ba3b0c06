using System;
using System.IO;
using Xunit;
public class DungeonDebugTests
{
	[Fact]
	public void Debug()
	{
		string script = Environment.GetEnvironmentVariable("DUNGEON_SCRIPT") ?? "/tmp/dungeons/script.txt";
		string[] lines = File.ReadAllLines(script);
		var outp = new System.Text.StringBuilder();
		var oldOut = Console.Out;
		var sw = new StringWriter();
		Console.SetOut(sw);
		try
		{
			using (Play play = Play.Start(lines[0].Split(' ')))
			{
				for (int i = 1; i < lines.Length; i++)
				{
					outp.AppendLine("> " + lines[i]);
					if (lines[i] == "city") { var sw2 = System.Diagnostics.Stopwatch.StartNew(); int n = 0; play.Do("wait 1"); play.Do("click Login/Bottom/EnterButton"); while (play.Find("City") == null && sw2.Elapsed.TotalSeconds < 60) { GameHost.Wait(GameHost.FrameTime); n++; } outp.AppendLine("city after " + sw2.Elapsed + " frames " + n); play.Do("wait 1"); continue; }
					if (lines[i].StartsWith("open ")) { ModuleManager.Show(lines[i].Substring(5)); play.Do("wait 1"); continue; }
					if (lines[i].StartsWith("requests")) { outp.AppendLine(string.Join("\n", play.Requests)); continue; }
					try { outp.AppendLine(play.Do(lines[i])); } catch (Exception e) { outp.AppendLine("EXC " + e); }
				}
			}
		}
		finally
		{
			Console.SetOut(oldOut);
			File.WriteAllText("/tmp/dungeons/out.txt", outp.ToString() + "\n==== LOG\n" + sw.ToString());
		}
	}
}
