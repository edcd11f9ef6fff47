// Stand-in for the Wizzo tracking SDK (Wizzo): no tracking service; each call does nothing.
public class Wizzo
{
	public enum ACTION { HIGHSCORE }

	public Wizzo(bool enabled) { }

	public void OnPause() { }

	public void OnResume() { }

	public void TrackAction(ACTION action) { }
}
