// The start: boots the game and carries out the commands typed on standard input, one a line, pacing frames in
// real time between them.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(delegate ()
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lines.Add(line);
			}
			lines.Add("quit");
		});
		reader.IsBackground = true;
		reader.Start();

		GameHost.Boot();
		// A player taps once the Login screen shows the server list: typed commands wait for it (10 s at most).
		for (int i = 0; i < 300 && !GameHost.IsLoginReady && !EngineLoop.QuitRequested; i++)
		{
			GameHost.Wait(GameHost.FrameTime, true);
		}
		while (!EngineLoop.QuitRequested)
		{
			string line;
			if (lines.TryTake(out line))
			{
				string output = GameHost.Execute(line, true);
				if (output.Length > 0)
				{
					Console.WriteLine(output.TrimEnd('\n'));
				}
				continue;
			}
			GameHost.Wait(GameHost.FrameTime, true);
		}
		return 0;
	}
}
