// Stand-in of the game's web service: starts the server on 127.0.0.1 and waits.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8765;
			string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (!string.IsNullOrEmpty(portText))
			{
				port = int.Parse(portText);
			}
			Server server = new Server();
			port = server.Start(port);
			Console.WriteLine("listening on http://127.0.0.1:" + port);
			Console.Out.Flush();
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
