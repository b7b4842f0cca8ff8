// Stand-ins for the game's thin wrappers around ad networks (AdMob, Chartboost, Google Mobile Ads, Supersonic), which
// can't be had: an ad is always available, and showing a video fires its completion at once, so the game's reward
// code runs; an interstitial shows nothing.
using System;

public class AdMobController
{
	public static AdMobController Instance = new AdMobController();
	public static event Action OnAdVideoCompleted;
	public static event Action OnAdVideoFailed;

	public bool IsAdAvailable() { return true; }
	public void ShowRewardedVideo() { if (OnAdVideoCompleted != null) OnAdVideoCompleted(); }
}

public class ChartboostAdsController
{
	public static ChartboostAdsController instance = new ChartboostAdsController();

	public bool IsInterstitialAvailable(bool fromFail) { return true; }
	public void ShowInterstitial(int location) { }
}

public class GoogleMobieAdController
{
	public static GoogleMobieAdController instance = new GoogleMobieAdController();

	public bool IsInterstitialAvailable(bool fromFail) { return true; }
	public void ShowInterstitial(int location) { }
}

public class SuperSonicController
{
	public static SuperSonicController instance = new SuperSonicController();
	public static event Action onSupersonicVideoEnd;

	public bool IsVideoAvailable(bool fromFail = false) { return true; }
	public void ShowVideoAd(float delay, bool rewarded, bool fromFail) { if (onSupersonicVideoEnd != null) onSupersonicVideoEnd(); }
}
