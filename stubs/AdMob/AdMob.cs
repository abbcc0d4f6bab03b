// Stand-in for the AdMob ad service: interstitials load and show as printed lines.
using System;

public class AdmobAd
{
	static readonly AdmobAd instance = new AdmobAd();

	public static AdmobAd Instance() => instance;

	public void LoadInterstitialAd(bool isTesting)
	{
		// isTesting is ignored; the ad counts as received at once, with no network load.
		Console.WriteLine("[device] AdMob interstitial loaded");
		AdmobAdAgent.Receive();
	}

	public void ShowInterstitialAd()
	{
		Console.WriteLine("[device] AdMob interstitial shown");
	}
}

public static class AdmobAdAgent
{
	public static event Action<string> OnFailedToReceiveAdInterstitial;
	public static event Action OnReceiveAdInterstitial;

	internal static void Receive() => OnReceiveAdInterstitial?.Invoke();

	public static void FailToReceive(string error)
	{
		Console.WriteLine("[device] AdMob interstitial failed: " + error);
		OnFailedToReceiveAdInterstitial?.Invoke(error);
	}
}
