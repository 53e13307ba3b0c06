// Stands in for the game's servers (see GameServer.cs) as a console program.
// Usage: GameServer <socket port> <http port> <replies file> <data folder>   (a port of 0 picks a free one)
// The first line of standard output is "<socket port> <http port>"; each request follows as one line.
using System;
using System.IO;
using System.Threading;

static class Program
{
	public static void Main(string[] args)
	{
		GameServer server = new GameServer(File.ReadAllText(args[2]), args[3], int.Parse(args[0]), int.Parse(args[1]));
		server.Start();
		Console.WriteLine(server.SocketPort + " " + server.HttpPort);
		Thread.Sleep(Timeout.Infinite);
	}
}
