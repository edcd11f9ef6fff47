using System;
using System.IO;

// Runs the game as the host's start command does (each player's client in its own load context, a data
// folder, typed commands) and returns everything it printed.
public static class GameRun
{
	public static string NewDataFolder()
	{
		return Directory.CreateTempSubdirectory("belote-test").FullName;
	}

	public static string Script(string script, string data = null, int players = 1, bool offline = false)
	{
		var args = new System.Collections.Generic.List<string> { "--data", data ?? NewDataFolder(), "--players", players.ToString() };
		if (offline) args.Add("--offline");
		var output = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(output);
		try { Host.Program.Run(args.ToArray(), new StringReader(script)); }
		finally { Console.SetOut(old); }
		return output.ToString();
	}
}
