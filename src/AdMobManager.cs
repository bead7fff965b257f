using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobManager : MonoBehaviour {
	public string Android_Banner;
	public string Android_Rectangle;
	public string Android_Interstitial;
	public string ios_Banner;
	public string ios_Rectangle;
	public string ios_Interstitial;
	public static InterstitialAd interstitial;
	BannerView bannerView;
	BannerView rectView;
	AdRequest request;
	bool is_close_interstitial = false;
	public static bool BannerInit;
	public static bool RectInit;
	bool hideFlag;
	public static ResultMng rsltMng;

	void Awake()
	{
		BannerInit = false;
		RectInit = false;
		hideFlag = false;
	}

	public void RequestBanner()
	{
		#if UNITY_EDITOR

		string adUnitId = "unused";

		#elif UNITY_ANDROID

		string adUnitId = Android_Banner;

		#elif UNITY_IOS

		string adUnitId = ios_Banner;

		#else

		string adUnitId = "unexpected_platform";

		#endif

		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

		// 通常
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
		bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;

		BannerInit = true;
	}

	public void RequestRect()
	{
		#if UNITY_EDITOR

		string adUnitId = "unused";

		#elif UNITY_ANDROID

		string adUnitId = Android_Rectangle;

		#elif UNITY_IOS

		string adUnitId = ios_Rectangle;

		#else

		string adUnitId = "unexpected_platform";

		#endif

		rectView = new BannerView(adUnitId, AdSize.MediumRectangle, AdPosition.Bottom);

		// 通常
		AdRequest request = new AdRequest.Builder().Build();
		rectView.LoadAd(request);
		rectView.OnAdFailedToLoad += HandleRectAdFailedToLoad;

		RectInit = true;
	}

	public void HandleBannerAdLoaded(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("HandleBannerAdLoaded: " + args.Message);
	}

	public void HandleRectAdLoaded(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("HandleRectAdLoaded: " + args.Message);
	}


	// いつでも読み込めるようにしときたい場合はここに
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("Ad Failed to load: " + args.Message);
		BannerInit = false;
	}

	public void HandleRectAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("Ad Failed to load: " + args.Message);
		RectInit = false;
	}

	public void ShowBannar()
	{
		bannerView.Show();
		hideFlag = false;
	}

	public void ShowRect()
	{
		rectView.Show();
		hideFlag = false;
	}

	public void HideBannar()
	{
		bannerView.Hide();
		hideFlag = true;
	}

	public void HideRect()
	{
		rectView.Hide();
		hideFlag = true;
	}

	public void DestroyBannar()
	{
		bannerView.Destroy();
	}

	public void DestroyRect()
	{
		rectView.Destroy();
	}

	public void RequestInterstitial()
	{
		#if UNITY_EDITOR

		string adUnitId = "unused";

		#elif UNITY_ANDROID
		string adUnitId = Android_Interstitial;

		#elif UNITY_IPHONE
		string adUnitId = ios_Interstitial;

		#else

		string adUnitId = "unexpected_platform";

		#endif

		if(is_close_interstitial == true){
			interstitial.Destroy();
		}
		interstitial = new InterstitialAd(adUnitId);
		// 通常
		request = new AdRequest.Builder().Build();

		interstitial.LoadAd(request);

		// 閉じられたら
		interstitial.OnAdClosed += HandleAdClosed;

		is_close_interstitial = false;
	}

	private void HandleAdClosed(object sender, System.EventArgs e)
	{
		is_close_interstitial = true;
		RequestInterstitial();
	}

}
