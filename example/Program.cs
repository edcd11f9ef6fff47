using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace Host
{
	// Starts the game: one client per player, each in its own AssemblyLoadContext (own copy of the game and
	// of the client stand-ins); the server stand-ins (Server.dll) are loaded once and shared.
	// Usage: dotnet run --project example -- [--data DIR] [--players N] [--offline] [--admin] [SCRIPT]
	public static class Program
	{
		/// <summary>
		/// The context is collectible. Returning null from Load falls back to the default context,
		/// so that assembly is shared.
		/// </summary>
		class PlayerContext : AssemblyLoadContext
		{
			readonly string dir;
			public PlayerContext(string dir) : base(true) { this.dir = dir; }
			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(dir, name.Name + ".dll");
				// Server always resolves in the default context, giving one shared copy for all
				// players.
				if (name.Name == "Server" || !File.Exists(path)) return null;
				return LoadFromAssemblyPath(path);
			}
		}

		public static int Main(string[] args)
		{
			if (args.Length > 0 && args[0] == "--console") { UnityEngine.StandIn.Runtime.Log = Console.Error.WriteLine; ConsoleGame.Run(); return 0; }
			Run(args, null);
			return 0;
		}

		// Runs the game with these arguments, reading the commands from input (else the script or standard input).
		public static void Run(string[] args, TextReader input)
		{
			string data = "playerdata", script = null;
			int players = 1;
			bool offline = false, admin = false;
			for (int i = 0; i < args.Length; i++)
			{
				// --data and --players take the next argument. Any other word is the script, and
				// the last one wins.
				if (args[i] == "--data") data = args[++i];
				else if (args[i] == "--players") players = int.Parse(args[++i]);
				else if (args[i] == "--offline") offline = true;
				else if (args[i] == "--admin") admin = true;
				else script = args[i];
			}
			Directory.CreateDirectory(data);
			KiiCloud.Reset();
			PhotonRelay.Reset();
			// All players share one data file at the top of the data directory.
			KiiCloud.DataFile = Path.Combine(Path.GetFullPath(data), "kii-cloud.json");
			string dir = AppContext.BaseDirectory;
			var clients = new List<Func<string, bool>>();
			for (int p = 1; p <= players; p++)
			{
				Assembly host = new PlayerContext(dir).LoadFromAssemblyPath(Path.Combine(dir, "Host.dll"));
				// Created by reflection because Player belongs to another context. The arguments
				// must match Player(int, string, bool, bool, bool).
				object player = Activator.CreateInstance(host.GetType("Host.Player"), p, Path.Combine(Path.GetFullPath(data), "player" + p), offline, players > 1, admin);
				clients.Add((Func<string, bool>)Delegate.CreateDelegate(typeof(Func<string, bool>), player, "Execute"));
			}
			using StreamReader file = input == null && script != null ? new StreamReader(script) : null;
			input = input ?? file ?? Console.In;
			int current = 0;
			string line;
			while ((line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (players > 1) Console.WriteLine("[" + (current + 1) + "]> " + line);
				else Console.WriteLine("> " + line);
				// quit is not forwarded here; every client gets it once after the loop.
				if (line == "quit") break;
				if (line.StartsWith("player "))
				{
					// Player numbers count from 1.
					current = int.Parse(line.Substring(7)) - 1;
					continue;
				}
				if (line.StartsWith("wait "))
				{
					// every client's frames advance together, so messages between them flow
					int frames = Math.Max(1, (int)Math.Round(float.Parse(line.Substring(5), System.Globalization.CultureInfo.InvariantCulture) / Player.FrameStep));
					for (int f = 0; f < frames; f++)
						foreach (var c in clients) c("frame");
					continue;
				}
				// The command goes to the current client, then every client runs one frame.
				clients[current](line);
				foreach (var c in clients) c("frame");
			}
			foreach (var c in clients) c("quit");
		}
	}
}
