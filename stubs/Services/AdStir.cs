// Stand-in for the AdStir rewarded video SDK: a video loads 1 s after Load and is watched to the
// end unless a test sets Skipping.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdstirVideoReward
{
	public static Action<int> OnLoad, OnFailToLoad, OnComplete, OnCancel, OnClose;
	static HashSet<int> loaded = new HashSet<int>();

	// Whether the viewer skips the video. Only a test's own call sets it.
	public static bool Skipping;

	public static void SetMediaUserID(string id) { Runner.Print("[ad] AdStir media user " + id); }

	public static void Init(string mediaId, int[] spots) { Runner.Print("[ad] AdStir init " + mediaId + " spots " + string.Join(",", spots)); }

	public static void Load(int spot)
	{
		Runner.After(1f, () => {
			loaded.Add(spot);
			if (OnLoad != null) OnLoad(spot);
		});
	}

	public static void Show(int spot)
	{
		if (!loaded.Contains(spot)) {
			Runner.Print("[ad] no reward video loaded");
			return;
		}
		loaded.Remove(spot);
		if (Skipping) {
			Runner.Print("[ad] reward video skipped");
			if (OnCancel != null) OnCancel(spot);
			return;
		}
		Runner.Print("[ad] reward video played");
		if (OnComplete != null) OnComplete(spot);
		if (OnClose != null) OnClose(spot);
	}

	public static void AndroidPause() { Runner.Print("[ad] AdStir paused"); }
	public static void AndroidResume() { Runner.Print("[ad] AdStir resumed"); }
}
