// The host's (engine's) part: starts the player and feeds it commands from standard input.
using System;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			PortalNames portal = PortalNames.Play;
			string dataDir = "game-data";
			// Arguments are read in pairs, so a lone trailing argument is ignored. An unknown flag
			// prints the usage and returns exit code 2. Enum.Parse ignores case, so "play" works,
			// but it throws on a name that is not in PortalNames.
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--portal")
					portal = (PortalNames)Enum.Parse(typeof(PortalNames), args[i + 1], true);
				else if (args[i] == "--data")
					dataDir = args[i + 1];
				else
				{
					Console.Error.WriteLine("usage: dotnet run --project example [-- --portal Play|Bazaar|PlayBazaar] [--data DIR]");
					return 2;
				}
			}
			Player player = new Player(dataDir, portal);
			Console.Write(player.Startup);
			Console.WriteLine(Player.Commands);
			Console.Write(player.Run("show"));
			string line;
			// Reading stops at end of input or after a command that makes Quit true. Blank lines
			// and lines starting with # are skipped without being echoed.
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				Console.WriteLine("> " + line);
				Console.Write(player.Run(line));
				if (player.Quit)
					break;
			}
			return 0;
		}
	}
}
