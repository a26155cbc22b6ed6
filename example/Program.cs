// The start: Unity's part for the game's scripts. Options, then commands on stdin, the text screen on stdout.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Options o;
			try
			{
				o = Options.Parse(args);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine("usage: Example [--platform NAME] [--gcluster] [--standalone] [--prefs FILE] [--server URL]");
				return 2;
			}
			if (o.Server == null)
			{
				o.Server = Environment.GetEnvironmentVariable("http_proxy");
			}
			Game.Out = Console.Out;
			Game.Start(o);

			// Lines are read on their own thread and applied on this one between frames.
			ConcurrentQueue<string> qLines = new ConcurrentQueue<string>();
			Thread reader = new Thread(() =>
			{
				string s;
				while ((s = Console.In.ReadLine()) != null)
				{
					qLines.Enqueue(s);
				}
				qLines.Enqueue("quit");
			});
			reader.IsBackground = true;
			reader.Start();

			while (true)
			{
				string line;
				if (qLines.TryDequeue(out line) && !Game.Execute(line))
				{
					break;
				}
				Game.Frame();
			}
			return 0;
		}
	}
}
