// Stand-in for the game's AdColony wrapper (UnityAdColonyManager): a rewarded video completes on the next frame.
using System;
using UnityEngine;
using UnityEngine.StandIn;

public class UnityAdColonyManager : MonoBehaviour
{
	public void ShowRewardedAd(Action<bool> callback)
	{
		Runtime.Post(() => callback(true));
	}
}
