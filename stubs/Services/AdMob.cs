// Stand-in for Google Mobile Ads (AdMob): banners and interstitials that always load.
using System;
using UnityEngine;

#pragma warning disable 67

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }

	public class AdSize
	{
		public int Width { get; private set; }
		public int Height { get; private set; }
		public AdSize(int width, int height) { Width = width; Height = height; }
		public static AdSize Banner { get { return new AdSize(320, 50); } }
		public static AdSize MediumRectangle { get { return new AdSize(300, 250); } }
		public override string ToString() { return Width + "x" + Height; }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; }
	}

	public class CustomNativeEventArgs : EventArgs { }

	public class BannerView
	{
		string what;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { what = "AdMob banner " + adSize + " at " + position; }

		/// <summary>
		/// Loading always succeeds at once, so OnAdFailedToLoad is never raised here; the real SDK
		/// loads asynchronously and raises it on failure.
		/// </summary>
		public void LoadAd(AdRequest request) { Runner.Print("[ad] " + what + " loaded"); }
		public void Show() { Runner.Print("[ad] " + what + " shown"); }
		public void Hide() { Runner.Print("[ad] " + what + " hidden"); }
		public void Destroy() { Runner.Print("[ad] " + what + " destroyed"); }
	}

	public class InterstitialAd
	{
		bool loaded;

		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request)
		{
			// IsLoaded is true as soon as LoadAd is called; the real interstitial counts as loaded
			// only after its asynchronous request succeeds.
			loaded = true;
			Runner.Print("[ad] AdMob interstitial loaded");
		}

		public bool IsLoaded() { return loaded; }

		// Plays at once and closes: the closed event comes before Show returns.
		public void Show()
		{
			if (!loaded) {
				Runner.Print("[ad] AdMob interstitial not loaded, nothing shown");
				return;
			}
			loaded = false;
			Runner.Print("[ad] AdMob interstitial shown");
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
			Runner.Print("[ad] AdMob interstitial destroyed");
		}
	}
}

// src/ResultMng.cs has `using admob;` and uses nothing from it.
namespace admob
{
	public static class Admob { }
}
