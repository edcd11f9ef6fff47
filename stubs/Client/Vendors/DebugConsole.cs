// Stand-in for the in-game DebugConsole asset: its lines go to the Unity log.
using UnityEngine;

public static class DebugConsole
{
	public static void Log(string message, string type)
	{
		Debug.Log("[" + type + "] " + message);
	}
}
