// A stand-in for the ad service: no ad network is reached and nothing is shown. A rewarded video
// "plays" at once and rewards; an interstitial closes at once and the game goes on. It is compiled
// into the game's assembly, since it calls the GameFlowManager back.
using UnityEngine;

public static class AdManager
{
	/// <summary>Whether a rewarded video is ready; only a test sets it false.</summary>
	public static bool rewardAvailable = true;
	public static bool bannerShown;

	public static bool RewardIsAvailable()
	{
		return rewardAvailable;
	}

	public static void ShowRewarded()
	{
		Object.FindObjectOfType<GameFlowManager>().RewardVideoComplete();
	}

	public static void ShowInterstitial()
	{
		Object.FindObjectOfType<GameFlowManager>().ContinueNextLevel();
	}

	public static void ShowBanner()
	{
		bannerShown = true;
	}

	public static void HideBanner()
	{
		bannerShown = false;
	}
}
