// Stand-in for the Wizzo tracking SDK (Wizzo): no tracking service; it records the session pauses and the tracked actions.
using System.Collections.Generic;

public class Wizzo
{
	public enum ACTION { HIGHSCORE }

	public readonly bool Enabled;
	public bool Paused;
	public readonly List<ACTION> Tracked = new List<ACTION>();

	public Wizzo(bool enabled)
	{
		Enabled = enabled;
	}

	public void OnPause()
	{
		Paused = true;
	}

	public void OnResume()
	{
		Paused = false;
	}

	public void TrackAction(ACTION action)
	{
		Tracked.Add(action);
	}
}
