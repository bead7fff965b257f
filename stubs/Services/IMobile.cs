// Stand-in for the i-mobile ads plugin: a full-screen spot that is ready 0.5 s after start and
// closes 1 s after it is shown, reported to the observer object by message.
using UnityEngine;

public static class IMobileSdkAdsUnityPlugin
{
	static string observer;

	public static void addObserver(string objectName) { observer = objectName; }

	public static void registerFullScreen(string publisherId, string mediaId, string spotId) { Runner.Print("[ad] i-mobile full screen spot " + spotId + " registered"); }

	public static void start(string spotId)
	{
		Runner.After(0.5f, () => Runner.SendTo(observer, "imobileSdkAdsSpotDidReady", spotId));
	}

	public static void show(string spotId)
	{
		Runner.Print("[ad] i-mobile full screen ad shown");
		Runner.After(1f, () => Runner.SendTo(observer, "imobileSdkAdsSpotDidClose", spotId));
	}
}
