/*
 * Sets the app up once at launch and keeps running across scenes. In Awake it keeps itself alive
 * across scene loads, creates or reloads a stored device ID and reports a startup view to
 * analytics. It also seeds default settings and configures the banner, rectangle, interstitial,
 * full-screen and reward-video ad units. Ad loading waits for ShowAds, which DataMng triggers only
 * after the country and remote settings are known. The static fields are shared state that the
 * scene managers and DataMng read and write; the ad SDK callbacks below update those flags and,
 * for reward video, report the outcome to startMng.RewardCtr.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class CmnMng : MonoBehaviour{
	// ゲーム自体の設定
	public static GameObject SceneManager;
	/// <summary>
	/// Filled in by other managers at runtime. SceneMng.Awake assigns sceneMng and SceneManager,
	/// and startMng and resultMng must be set before the reward-video and full-screen close
	/// callbacks fire.
	/// </summary>
	public static SceneMng sceneMng;
	public static StartMng startMng;
	public static ResultMng resultMng;

	public static string UUID;
	public static Vector3 tapPoint;
	public static Collider2D collider2d;
	public static bool processFlag;
	public static bool RecFlag;
	public static bool FaceFlag;
	public GameObject GoogleAnalyticsManager;
	public CGoogleAnalytics ga;

	/// <summary>
	/// DataMng.PropertyCheck fills InstWaitCnt and InstAdRatio, with defaults of 2 and a ten-slot
	/// list of three AdGen and seven imobile entries; a successful server response overwrites the
	/// list slot by slot.
	/// </summary>
	public static int InstWaitCnt;
	public static string[] InstAdRatio;
	/// <summary>
	/// Set from the remote settings in PropertyCheck, this chooses between the AdMobManager paths
	/// and the ADGUnitySDK paths in ShowAds and SceneMng; Awake resets it to false, so the ADG
	/// paths apply until settings arrive.
	/// </summary>
	public static bool AdMob;	
	public AdMobManager adMobManager;
	/// <summary>
	/// InitAds copies the inspector-assigned adMobManager here so that the static AdMobShow and
	/// AdMobHide can reach the instance.
	/// </summary>
	public static AdMobManager adMobMng;

	/// <summary>
	/// Adgen resets these to false or 0; SceneMng.Start sets BanaShow after calling
	/// ADGUnitySDK_BN.initADG, so later scene starts only call showADG.
	/// </summary>
	public static bool BanaShow;
	public static bool RectShow;
	public static bool RectShowC;
	public static bool InstShow;
	public static int InstCnt;
	/// <summary>
	/// FullScreenReady turns true when the spot named by imobileFullScreen reports ready, and the
	/// same ID is compared in the close callback.
	/// </summary>
	public static bool FullScreenReady;
	public static string imobileFullScreen;

	/// <summary>
	/// AdStirVideoCanPlay becomes true once a reward video has loaded; the private
	/// AdStirVideoReward records whether the current video was watched to the end and is cleared on
	/// each load and after each close.
	/// </summary>
	public static bool AdStirVideoCanPlay;
	private bool AdStirVideoReward;

	public GameObject SessionMObj;
	/// <summary>
	/// RakutenFlag comes from the remote settings and, together with Area "JP", gates RakutenCtr;
	/// RakutenInit is true only after that coroutine has presented its notification.
	/// </summary>
	public static bool RakutenFlag;
	public static bool RakutenInit;
	
	// シングルトン化のための処理
	void Awake () {
		// Passing the component keeps its GameObject alive across scene loads, so the static state
		// and the ad callbacks addressed to this object's name survive SceneMng reloading the
		// scene.
		DontDestroyOnLoad(this);

		// The recording and face-cam flags start false on each launch, and only the Everyplay
		// callbacks raise them.
		RecFlag = false;
		FaceFlag = false;
		AdMob = false;

		// On first launch the ID is created and saved, and that path also runs Analytics; later
		// launches read the ID back, so either path reports one startup view.
		if(!PlayerPrefs.HasKey("setUUIDmock")) {
			makeUUIDmock();
		} else {
			UUID = PlayerPrefs.GetString("setUUIDmock");
			Analytics();
		}

		// Defaults are written only for missing keys, so user choices persist: music and sound
		// start at 0, recording and face cam at 1.
		if(!PlayerPrefs.HasKey("setMusicFlag")) {
			PlayerPrefs.SetInt("setMusicFlag", 0);
		}
		if(!PlayerPrefs.HasKey("setSoundFlag")) {
			PlayerPrefs.SetInt("setSoundFlag", 0);
		}
		if(!PlayerPrefs.HasKey("setRecFlag")) {
			PlayerPrefs.SetInt("setRecFlag", 1);
		}
		if(!PlayerPrefs.HasKey("setFaceFlag")) {
			PlayerPrefs.SetInt("setFaceFlag", 1);
		}

		RankingMng.Auth();

		InitAds();
	}

	// Everyplayを使用する場合に初期化
	public void EveryplayInit() {
		Debug.Log("EveryplayInit");
		// Each += adds another subscription, so calling this twice would run each handler twice
		// per event.
		Everyplay.ReadyForRecording += OnReadyForRecording;
		Everyplay.FaceCamRecordingPermission += CheckForRecordingPermission;
	}
	
	void makeUUIDmock() {
		// Whatever UUID holds after Functions.makeUUID is stored under setUUIDmock; AdStir later
		// reads that key as its media user ID, so this save must come before InitAds.
		Functions.makeUUID();
		PlayerPrefs.SetString("setUUIDmock", UUID);
		PlayerPrefs.Save();
		Analytics();
    }

	void Analytics() {
		// The app name and view name are built from the platform and DataMng.AppVer; on Android
		// with AppVer 2.0.1 the tracked view is "イントリズム_And_2.0.1 | StartUp". It is sent between
		// opening and closing a session.
		GoogleAnalyticsManager.GetComponent<CGoogleAnalytics>().appversion = DataMng.AppVer;
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			GoogleAnalyticsManager.GetComponent<CGoogleAnalytics>().appname = "イントリズム_iOS_" + DataMng.AppVer;
		} else if(Application.platform == RuntimePlatform.Android) {
			GoogleAnalyticsManager.GetComponent<CGoogleAnalytics>().appname = "イントリズム_And_" + DataMng.AppVer;
		} else {
			GoogleAnalyticsManager.GetComponent<CGoogleAnalytics>().appname = "イントリズム_PC_" + DataMng.AppVer;
		}
		ga.analytics.TrackSession(true);
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			ga.analytics.TrackAppview("イントリズム_iOS_" + DataMng.AppVer + " | StartUp");
		} else if(Application.platform == RuntimePlatform.Android) {
			ga.analytics.TrackAppview("イントリズム_And_" + DataMng.AppVer + " | StartUp");
		} else {
			ga.analytics.TrackAppview("イントリズム_PC_" + DataMng.AppVer + " | StartUp");
		}
		ga.analytics.TrackSession(false);
	}

	// Everyplay に使用するコールバック
	public void OnReadyForRecording( bool enabled )
	{
		Debug.Log( "ReadyForRecording: " + enabled );
		// Only a true report raises RecFlag; a false one leaves it unchanged.
		if(enabled) {
			Debug.Log("OnReadyForRecording!");
			RecFlag = true;
		} else {
			Debug.Log("NotReadyForRecording!");
		}
	}
	
	// Everyplay に使用するコールバック
	private void CheckForRecordingPermission(bool granted) {
		// When permission is granted, this requests face-cam recording permission and raises
		// FaceFlag; a denial is only logged.
		if( granted )
		{
			Debug.Log( "Microphone access was granted" );
			Everyplay.FaceCamRequestRecordingPermission();
			FaceFlag = true;
		}
		else
		{
			Debug.Log( "Microphone access was DENIED" );
		}
	}

    // 広告の初期化
	void InitAds() {
		// The static copy must be set before any AdMobShow or AdMobHide call; the three ad setups
		// then run in order.
		adMobMng = adMobManager;
		Adgen();
		imobile();
		AdStir();
	}
    
    void ShowAds() {
    	// With the no-ads flag set, interstitial loading is skipped, but the reward video still
    	// loads and the RakutenCtr check still runs. This runs only after DataMng's PropertyCheck,
    	// so AdMob, RakutenFlag and Area are already set.
    	if(ZPlayerPrefs.GetInt("setNoAdsFlag") == 0) {
			if(AdMob) {
				adMobManager.RequestInterstitial();
			}
			ADGUnitySDK_IS.initInterADG();
			ADGUnitySDK_IS.loadInterADG();
		}
		AdstirVideoReward.Load(1);
		if(RakutenFlag && DataMng.Area == "JP") {
			StartCoroutine ("RakutenCtr");
		}
    }
    
	// AdMob の広告バナーを表示
	public static void AdMobShow(string type) {
		// Banners and rectangles are shown if already initialised and requested otherwise; "IS"
		// shows the interstitial that ShowAds requested when AdMob is on, and any other type does
		// nothing.
		if(type == "BN") {
			if(AdMobManager.BannerInit) {
				adMobMng.ShowBannar();
			} else {
				adMobMng.RequestBanner();
			}
		} else if(type == "RC") {
			if(AdMobManager.RectInit) {
				adMobMng.ShowRect();
			} else {
				adMobMng.RequestRect();
			}
		} else if(type == "IS") {
			AdMobManager.interstitial.Show();
		}
	}

	// AdMob の広告バナーを非表示
	public static void AdMobHide(string type) {
		// Units that were never initialised are not hidden, and "IS" or unknown types are ignored.
		if(type == "BN" && AdMobManager.BannerInit) {
			adMobMng.HideBannar();
		} else if(type == "RC" && AdMobManager.RectInit) {
			adMobMng.HideRect();
		}
	}

	// AG の広告バナーを初期化
	void Adgen() {
		float siz_w = 0;
		float siz_h = 0;
		// Ad width follows the device. iPads use half the screen, screens 1080 or wider use a
		// fixed 414 by 736, and other screens wider than 320 use half the screen; at 320 or
		// narrower both values stay 0. Screen.width/2 is integer division, so a width of 751 gives
		// 375.
		if (SystemInfo.deviceModel.Contains("iPad")) {
			siz_w = Screen.width/2;
			siz_h = Screen.height/2;
		} else if (Screen.width >= 1080) {
			siz_w = 414;
			siz_h = 736;
		} else if (Screen.width > 320) {
			siz_w = Screen.width/2;
			siz_h = Screen.height/2;
		}

		float scale;
		// iPads use a fixed scale of 2 regardless of siz_w. A width of 1080 gives 414/320, about
		// 1.29, and the int cast of 50 times that gives a 64-pixel banner on iPhone.
		if (SystemInfo.deviceModel.Contains("iPad")) {
			scale = 2;
		} else {
			// Scale against a 320-wide base, for example a 750-wide screen gives siz_w 375 and
			// scale about 1.17.
			scale = siz_w/320;
		}

		// AdMob変数
		BanaShow = false;
		RectShow = false;
		RectShowC = false;
		InstShow = false;
		InstCnt = 0;

		// バナー
		ADGUnitySDK_BN.AndroidLocationID = "ADG_BANNER_ANDROID_ID";
		ADGUnitySDK_BN.IOSLocationID = "ADG_BANNER_IOS_ID";
		// Android uses the fixed SP type at scale 1. iPhone uses a free-size banner siz_w wide and
		// 50*scale tall. Other platforms get only the shared position settings.
		if(Application.platform == RuntimePlatform.Android) {
			ADGUnitySDK_BN.AdType = "SP";
			ADGUnitySDK_BN.Scale = 1;
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			ADGUnitySDK_BN.AdType = "FREE";
			ADGUnitySDK_BN.Scale = scale;
			ADGUnitySDK_BN.Width = (int)siz_w;
			ADGUnitySDK_BN.Height = (int)(50*scale);
		}
		ADGUnitySDK_BN.IsIOSEasyPosition = true;
		ADGUnitySDK_BN.Horizontal = "CENTER";
		ADGUnitySDK_BN.Vertical = "BOTTOM";
		ADGUnitySDK_BN.MessageObjName = this.name;

		// レクタングル
		ADGUnitySDK_RC.AndroidLocationID = "ADG_RECT_ANDROID_ID";
		ADGUnitySDK_RC.IOSLocationID = "ADG_RECT_IOS_ID";
		if(Application.platform == RuntimePlatform.Android) {
			ADGUnitySDK_RC.AdType = "RECT";
			ADGUnitySDK_RC.Scale = 1;
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			ADGUnitySDK_RC.AdType = "FREE";
			ADGUnitySDK_RC.Scale = scale;
			// The 300 by 250 rectangle is scaled, so a scale of 2 on iPad gives 600 by 500.
			ADGUnitySDK_RC.Width = (int)(300*scale);
			ADGUnitySDK_RC.Height = (int)(250*scale);
		}
		ADGUnitySDK_RC.IsIOSEasyPosition = true;
		ADGUnitySDK_RC.Horizontal = "CENTER";
		ADGUnitySDK_RC.Vertical = "BOTTOM";
		ADGUnitySDK_RC.MessageObjName = this.name;

		// レクタングル（中央）
		ADGUnitySDK_RCc.AndroidLocationID = "ADG_RECT_ANDROID_ID";
		ADGUnitySDK_RCc.IOSLocationID = "ADG_RECT_IOS_ID";
		if(Application.platform == RuntimePlatform.Android) {
			ADGUnitySDK_RCc.AdType = "RECT";
			ADGUnitySDK_RCc.Width = 0;
			ADGUnitySDK_RCc.Height = 0;
			ADGUnitySDK_RCc.Scale = 1;
			ADGUnitySDK_RCc.Horizontal = "CENTER";
			ADGUnitySDK_RCc.Vertical = "TOP";
			// The top margin puts the top of the 250-unit rectangle 125 units above mid-screen,
			// converting units to pixels with dpi/160. A height of 1920 at 480 dpi gives 960 - 375
			// = 585.
			int top = (int)(Screen.height/2 - 125*Screen.dpi/160);
			ADGUnitySDK_RCc.Margin = new int[]{0,top,0,0};
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			ADGUnitySDK_RCc.AdType = "FREE";
			ADGUnitySDK_RCc.Scale = scale;
			ADGUnitySDK_RCc.Width = (int)(300*scale);
			ADGUnitySDK_RCc.Height = (int)(250*scale);
			ADGUnitySDK_RCc.IsIOSEasyPosition = true;
			ADGUnitySDK_RCc.Horizontal = "CENTER";
			ADGUnitySDK_RCc.Vertical = "CENTER";
		}
		ADGUnitySDK_RCc.MessageObjName = this.name;

		// インタースティシャル
		ADGUnitySDK_IS.AndroidInterLocationID = "ADG_INTER_ANDROID_ID";
		ADGUnitySDK_IS.IOSInterLocationID = "ADG_INTER_IOS_ID";
		ADGUnitySDK_IS.BackgroundType = 0;   
		ADGUnitySDK_IS.CloseButtonType = 1;
		ADGUnitySDK_IS.Span = 100;
		ADGUnitySDK_IS.IsPercentage  = true;    
		ADGUnitySDK_IS.IsPreventAccidentClick = false;
		// MessageObjName sends each unit's callbacks, such as ADGFailedToReceiveAd below, to the
		// GameObject with this name.
		ADGUnitySDK_IS.MessageObjName = this.name;
	}

	// AdGen の受信失敗
	void ADGFailedToReceiveAd(string msg) {
		Debug.Log("ADGFailedToReceiveAd msg: " + msg);
		// The failing unit is identified by its location ID appearing in the message. Banner
		// failures reload the banner and interstitial failures reload the interstitial; all other
		// messages, rectangles included, are only logged.
		if(msg.IndexOf("ADG_BANNER_ANDROID_ID") != -1 || msg.IndexOf("ADG_BANNER_IOS_ID") != -1) {
			ADGUnitySDK_BN.loadADG();
		} else if(msg.IndexOf("ADG_INTER_ANDROID_ID") != -1 || msg.IndexOf("ADG_INTER_IOS_ID") != -1) {
			ADGUnitySDK_IS.loadADG();
		}
	}

	// imobile の初期化
	void imobile() {
		FullScreenReady = false;
		string mediaId = string.Empty;
		// Registers this GameObject's name so the imobileSdkAds callbacks below reach it, then
		// registers and starts the single full-screen spot chosen for the platform.
		IMobileSdkAdsUnityPlugin.addObserver(this.gameObject.name);
		if(Application.platform == RuntimePlatform.Android) {
			mediaId = "IMOBILE_MEDIA_ANDROID_ID";
			imobileFullScreen = "IMOBILE_SPOT_ANDROID_ID";
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			mediaId = "IMOBILE_MEDIA_IOS_ID";
			imobileFullScreen = "IMOBILE_SPOT_IOS_ID";
		}
		IMobileSdkAdsUnityPlugin.registerFullScreen ("IMOBILE_PUBLISHER_ID", mediaId, imobileFullScreen);
		IMobileSdkAdsUnityPlugin.start(imobileFullScreen);
	}

	// imobile 広告の受信成功
	void imobileSdkAdsSpotDidReady(string spotId) {
		Debug.Log("imobileSdkAdsSpotDidReady spotId: " + spotId);
		// Only the full-screen spot counts; other spot IDs are logged and ignored.
		if(spotId == imobileFullScreen) {
			FullScreenReady = true;
		}
	}
	
	// imobile 広告を閉じた時
	void imobileSdkAdsSpotDidClose (string spotId) {
		Debug.Log("imobileSdkAdsSpotDidClose spotId: " + spotId);
		// Closing the full-screen ad moves on to the result screen through resultMng, which must
		// already be set.
		if(spotId == imobileFullScreen) {
			resultMng.Show();
		}
	}
	
	// imobile 広告の受信失敗
	void imobileSdkAdsSpotDidFail(string spotIdAndFailReason) {
		// Failures are only logged, and FullScreenReady keeps its value.
		Debug.Log("imobileSdkAdsSpotDidFail FailReason: " + spotIdAndFailReason);
	}

	// AdStir の初期化
	void AdStir() {
		AdStirVideoCanPlay = false;
		AdStirVideoReward = false;
		string MediaID = "ADSTIR_MEDIA_ID";

		// The media user ID comes from the saved key, which Awake writes before InitAds runs. Spot
		// 1 is the only spot registered and the one every Load call uses.
		AdstirVideoReward.SetMediaUserID(PlayerPrefs.GetString("setUUIDmock"));
		AdstirVideoReward.Init(MediaID, new int[]{1});
		AdstirVideoReward.OnLoad			= AdstirOnLoad;		// スポットがロードされた
		AdstirVideoReward.OnFailToLoad		= AdstirOnFailToLoad; // スポットのロードが失敗した
		AdstirVideoReward.OnComplete 		= AdstirOnComplete;	// 広告動画を視聴しきった
		AdstirVideoReward.OnCancel 			= AdstirOnCancel;	// 広告動画がスキップされた
		AdstirVideoReward.OnClose			= AdstirOnClose;	// エンドカード・警告ダイアログをスキップして閉じた
	}

	// AdStir 広告の受信
	void AdstirOnLoad(int spot) {
		Debug.Log("AdstirOnLoad");
		// A fresh load clears any reward left over from the previous video.
		AdStirVideoCanPlay = true;
		AdStirVideoReward = false;
	}
	
	// AdStir 広告の受信失敗
	void AdstirOnFailToLoad(int spot) {
		Debug.Log("AdstirOnFailToLoad");
		AdstirVideoReward.Load(1);
	}
	
	// AdStir 広告視聴終了
	void AdstirOnComplete(int spot) {
		Debug.Log("AdstirOnComplete");
		// Only watching to the end grants a reward; the flag is read when the video is cancelled
		// or closed.
		AdStirVideoReward = true;
	}
	
	// AdStir 広告がスキップされた
	void AdstirOnCancel(int spot) {
		Debug.Log("AdstirOnCancel");
		// Reports the current reward flag, normally false after a skip, then preloads the next
		// video.
		startMng.RewardCtr(AdStirVideoReward);
		AdstirVideoReward.Load(1);
	}
	
	// AdStir 広告を閉じた時
	void AdstirOnClose(int spot) {
		Debug.Log("AdstirOnClose");
		// Reports the result, clears the flag so a later close cannot report the same reward
		// again, and preloads the next video. For example, load, complete, close reports true,
		// while load, close reports false.
		startMng.RewardCtr(AdStirVideoReward);
		AdStirVideoReward = false;
		AdstirVideoReward.Load(1);
	}

	// 楽天 Rakuten の初期化処理
	IEnumerator RakutenCtr() {
		Debug.Log("Rakuten Init");
		RakutenInit = false;
		// The two-second wait sits between activating SessionMObj and presenting the notification,
		// and RakutenInit stays false for that whole span.
		SessionM.SetServiceRegion(ServiceRegion.JAPAN);
		SessionMObj.SetActive(true);
		yield return new WaitForSeconds(2);
		SessionM.GetInstance ().PresentActivity( ActivityType.NOTIFICATION );
		RakutenInit = true;
	}

	void OnApplicationQuit() {
		// 外部出力バナー画像の削除
		string imageFile = Application.temporaryCachePath + "/screenshotR.png";
		File.Delete(imageFile);
		imageFile = Application.temporaryCachePath + "/AppImg.png";
		File.Delete(imageFile);

		// バナー広告の後始末
		ADGUnitySDK_BN.finishADG();
		ADGUnitySDK_RC.finishADG();
		ADGUnitySDK_RCc.finishADG();
		ADGUnitySDK_IS.finishADG();
	}

	void Update () {
		// On Android the back key, reported as Escape, quits the app.
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
			return;
		}
	}

	// AdStir 広告の再開＆停止
	void OnApplicationPause (bool isPaused) {
		// Forwards pause and resume to the reward-video SDK.
		if (isPaused) {
			AdstirVideoReward.AndroidPause();
		} else {
			AdstirVideoReward.AndroidResume();
		}
	}
}
