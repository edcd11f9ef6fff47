// Stand-in for the game's Facebook SDK wrapper (UnityFacebookManager): nobody is signed in to Facebook here, so no token, id or friends.
using System;
using UnityEngine;
using UnityEngine.StandIn;

public class UnityFacebookManager : MonoBehaviour
{
	public string FacebookAccessToken;
	public string FacebookId;

	// Sign-in fails: the callback gets null, which the game reports as "Failed to fetch facebook data".
	public void GetFriendIds(Action<string[]> callback, int limit)
	{
		Runtime.Post(() => callback(null));
	}

	public void ShareScreen(string title, string description)
	{
		Debug.Log("Facebook ShareScreen (not signed in): " + title + " " + description);
	}

	public void TrackUser()
	{
	}
}
