// Stand-in for the game's Unity Ads wrapper (UnityAdsManager): an interstitial does nothing, a rewarded video completes on the next frame.
using System;
using UnityEngine;
using UnityEngine.StandIn;

public class UnityAdsManager : MonoBehaviour
{
	public void ShowAd()
	{
	}

	public void ShowRewardedAd(Action<bool> callback)
	{
		Runtime.Post(() => callback(true));
	}
}
