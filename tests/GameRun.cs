using System;
using System.IO;
using System.Text.Json.Nodes;

// Runs the game as the host's start command does (each player's client in its own load context, a data
// folder, typed commands) and returns everything it printed.
public static class GameRun
{
	public static string NewDataFolder()
	{
		return Directory.CreateTempSubdirectory("belote-test").FullName;
	}

	public static string Script(string script, string data = null, int players = 1, params string[] flags)
	{
		return Run(_ => new StringReader(script), data ?? NewDataFolder(), players, flags);
	}

	// input: the commands, given what has been printed so far
	public static string Run(Func<StringWriter, TextReader> input, string data, int players = 1, params string[] flags)
	{
		var args = new System.Collections.Generic.List<string>(flags) { "--data", data, "--players", players.ToString() };
		var output = new StringWriter();
		TextWriter old = Console.Out;
		// Output is caught by swapping Console.Out. The finally puts the old writer back even when
		// the run throws, so later tests don't print into this one.
		Console.SetOut(output);
		try { Host.Program.Run(args.ToArray(), input(output)); }
		finally { Console.SetOut(old); }
		return output.ToString();
	}

	/// <summary>
	/// Built once per test run: four players signed up in one folder. Returning copies that folder
	/// so each test edits only its own copy.
	/// </summary>
	static readonly Lazy<string> signedUp = new Lazy<string>(() => { string d = NewDataFolder(); Script("wait 3", d, 4); return d; });

	// a data folder of four returning players (user00001..4) with these names, the cloud's data edited
	public static string Returning(string names, Action<JsonNode> edit = null)
	{
		string data = NewDataFolder(), from = signedUp.Value;
		foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			File.Copy(f, Directory.CreateDirectory(data + Path.GetDirectoryName(f).Substring(from.Length)).FullName + "/" + Path.GetFileName(f));
		JsonNode cloud = JsonNode.Parse(File.ReadAllText(data + "/kii-cloud.json"));
		string[] each = names.Split(' ');
		// The i-th name goes to user0000(i+1), so "A B" names user00001 and user00002.
		for (int i = 0; i < each.Length; i++) cloud["Buckets"]["mydata"]["user0000" + (i + 1)]["Fields"]["name"] = each[i];
		edit?.Invoke(cloud);
		File.WriteAllText(data + "/kii-cloud.json", cloud.ToJsonString());
		return data;
	}
}
