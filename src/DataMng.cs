/*
 * Loads local settings and remote configuration at launch and publishes them through static
 * fields. Awake copies the inspector's tracks and BPMs into statics, seeds missing save keys,
 * rebuilds the trackClct flags and starts DataInit. DataInit sets Area from a web lookup or a
 * clock fallback, then applies remote ad and content settings in PropertyCheck. It next
 * initialises wordDb with whether the word data must update, and finally sends ShowAds to this
 * GameObject. Both web calls share a polling timeout helper.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class DataMng : MonoBehaviour{
	public static string AppVer = "2.0.1";
	public static string Area;

	public static string[] letter = new string[]{"あ","い","う","え","お","か","き","く","け","こ","さ","し","す","せ","そ","た","ち","つ","て","と","な","に","ぬ","ね","の","は","ひ","ふ","へ","ほ","ま","み","む","め","も","や","ゆ","よ","ら","り","る","れ","ろ","わ","ん"};
	public static int[] dbVer = new int[6];
	public static bool[] dbUpdFlag = new bool[6];
	public WordDb wordDb;

	public AudioClip[] Tracks;
	public float[] Bpms;
	public static AudioClip[] tracks;
	public static float[] bpms;
	public static int[] trackClct;
	public static int charNo;
	public static int charNoFls;

	public static int dbNo;
	public static string GmMode;
	public static int GmQueCnt;

	void Awake()
	{
		// ZPlayerPrefs must be initialised before any of its keys are read or written below; the
		// coin, first-run and no-ads keys go through it, and the rest use plain PlayerPrefs.
		ZPlayerPrefs.Initialize ("YOUR_PASSWORD", "YOUR_SALT");

		// トラック音楽の取得
		tracks = Tracks;
		// The statics are assigned first because trackClct is sized from tracks.Length.
		bpms = Bpms;

		// 初回起動時の処理
		if(!PlayerPrefs.HasKey("setCharLv")) {
			PlayerPrefs.SetInt("setCharLv", 2);
		}
		if(!PlayerPrefs.HasKey("setCharLvFls")) {
			PlayerPrefs.SetInt("setCharLvFls", 2);
		}
		// Seeds recQueCnt2 through recQueCnt5 with 4.
		for(int i=2; i<6; i++) {
			if(!PlayerPrefs.HasKey("recQueCnt" + i)) {
				PlayerPrefs.SetInt("recQueCnt" + i, 4);
			}
		}
		if(!PlayerPrefs.HasKey("recBestScr")) {
			PlayerPrefs.SetInt("recBestScr", 0);
		}
		if(!ZPlayerPrefs.HasKey("setFirstFlag")) {
			ZPlayerPrefs.SetInt("setFirstFlag", 0);
		}
		if(!ZPlayerPrefs.HasKey("recCoinCnt")) {
			ZPlayerPrefs.SetInt("recCoinCnt", 0);
		}
		if(!PlayerPrefs.HasKey("recLastPresent")) {
			// Seeds the last-present record with yesterday's date as a culture-formatted string.
			DateTime yDay = DateTime.Today.AddDays(-1);
			PlayerPrefs.SetString("recLastPresent", yDay.ToString());
		}
		if(!PlayerPrefs.HasKey("setTrackClct")) {
			PlayerPrefs.SetString("setTrackClct", "0");
		}
		string[] preCLCT = PlayerPrefs.GetString("setTrackClct").Split(new char[]{','});
		trackClct = new int[tracks.Length];
		if(!PlayerPrefs.HasKey("recPlayCnt")) {
			PlayerPrefs.SetInt("recPlayCnt", 0);
		}
		if(!PlayerPrefs.HasKey("setReviewFlag")) {
			PlayerPrefs.SetInt("setReviewFlag", 0);
		}

		// Slot i is 1 only when the i-th saved entry parses to 1; entries past the track count are
		// ignored and missing ones stay 0. For example, "1,0,1" with five tracks gives 1,0,1,0,0,
		// and a non-integer entry makes int.Parse throw.
		for(int i=0; i<trackClct.Length; i++) {
			if(i < preCLCT.Length && int.Parse(preCLCT[i]) == 1) {
				trackClct[i] = 1;
			}
		}
		if(!PlayerPrefs.HasKey("recDbVer")) {
			PlayerPrefs.SetInt("recDbVer", 0);
		}
		if(!ZPlayerPrefs.HasKey("setNoAdsFlag")) {
			ZPlayerPrefs.SetInt("setNoAdsFlag", 0);
		}

		StartCoroutine ("DataInit");
	}

	// Webデータの取得
	IEnumerator DataInit() {
		// The character numbers reset to 2 on each launch. The ShowAds message at the end reaches
		// CmnMng only when both components sit on this GameObject.
		charNo = 2;
		charNoFls = 2;

		// KuniCode
		// Order matters: Area is set first, then the remote settings, then ads load with both in
		// place.
		yield return StartCoroutine (CountryCode ());

		// 設定情報のチェック
		yield return StartCoroutine(PropertyCheck());

		// 広告の初期化
		gameObject.SendMessage ("ShowAds");
	}

	// 国別判定
	IEnumerator CountryCode() {
		// Every path that cannot read country_code falls back to the clock. A local-minus-UTC hour
		// of 9, or -15 when local time has passed midnight before UTC has, sets Area to JP;
		// otherwise Area is left unset. For example, 02:00 local and 17:00 UTC gives -15.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			yield return new WaitForSeconds(0.5f);
			int hour = DateTime.Now.Hour - DateTime.UtcNow.Hour;
			if(hour == 9 || hour == -15) Area = "JP";
	    	Debug.Log("NetworkReachability.NotReachable LanguageSetting: " + Area);
		} else {
			WWW www = new WWW("https://api.example/appli/ipcheck.php");
			// Waits at most four seconds; a request that has neither an error nor completed by
			// then lands in the final branch.
			yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 4f));
			if(www.error != null) {
				yield return new WaitForSeconds(0.5f);
				int hour = DateTime.Now.Hour - DateTime.UtcNow.Hour;
				if(hour == 9 || hour == -15) Area = "JP";
				Debug.Log("LanguageSetting: " + Area);
			} else if (www.isDone) {
				Dictionary<string, object> jsonData = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
				// Area takes the country_code string only when the response parses to an object
				// holding a non-null value for that key.
				if(jsonData != null && jsonData.ContainsKey("country_code") && (string)jsonData["country_code"] != null) {
					Area = (string)jsonData["country_code"];
					Debug.Log("country_code: " + Area);
				} else {
					int hour = DateTime.Now.Hour - DateTime.UtcNow.Hour;
					if(hour == 9 || hour == -15) Area = "JP";
					Debug.Log("LanguageSetting: " + Area);
				}
			} else {
				int hour = DateTime.Now.Hour - DateTime.UtcNow.Hour;
				if(hour == 9 || hour == -15) Area = "JP";
				Debug.Log("all else LanguageSetting: " + Area);
			}
		}
	}

	// 設定情報のチェック
	IEnumerator PropertyCheck() {
		// 通信ができない場合、スルー
		bool update = false;

		// The defaults are set before any request, so they stand when offline, on error or on
		// timeout, and DbInit then runs with update false.
		CmnMng.InstWaitCnt = 2;
		CmnMng.InstAdRatio = new string[]{"AdGen","AdGen","AdGen","imobile","imobile","imobile","imobile","imobile","imobile","imobile"};
		
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log("NetworkReachability.NotReachable [PropertyCheck]");
		} else {
			WWW www = new WWW("https://api.example/appli/InRhythm/Property_v2.php");
			yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 2f));
			if(www.error != null) {
				Debug.Log("AdChecker Failed: " + www.error);
				CmnMng.InstWaitCnt = 2;
			} else if (www.isDone) {
				Dictionary<string, object> jsonData = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;

				// Keys are read with the And prefix on every platform. The response must hold
				// every key read below as a string, otherwise the cast or parse throws and DbInit
				// is not reached.
				string os = "And";

				CmnMng.AdMob = bool.Parse((string)jsonData[os + "AdMobFlag"]);
				CmnMng.InstWaitCnt = int.Parse((string)jsonData["InstWaitCnt"]);
				for (int i=0; i<CmnMng.InstAdRatio.Length; i++) {
					CmnMng.InstAdRatio[i] = (string)jsonData[os + "InstJp" + i];
				}

				CmnMng.RakutenFlag = bool.Parse((string)jsonData["RakutenFlag"]);

				dbNo = int.Parse((string)jsonData["DbVer2"]);
				// A server DbVer2 above the stored recDbVer tells DbInit to update; an equal or
				// lower value keeps the local data.
				if(dbNo > PlayerPrefs.GetInt("recDbVer")) {
					update = true;
				}
				// PresentCoin is granted once, because setFirstFlag flips to 1 along with the
				// coins; 0 coins plus "100" stores 100, and later launches skip this.
				if(ZPlayerPrefs.GetInt("setFirstFlag") == 0) {
					int getCnt = ZPlayerPrefs.GetInt("recCoinCnt")+int.Parse((string)jsonData["PresentCoin"]);
					ZPlayerPrefs.SetInt("recCoinCnt", getCnt);
					ZPlayerPrefs.SetInt("setFirstFlag", 1);
				}

				// AppCnt sizes both arrays, and the image array is left empty.
				int cnt = int.Parse((string)jsonData["AppCnt"]);
				StartMng.OutAdUrl = new string[cnt];
				for (int i=0; i<cnt; i++) {
					StartMng.OutAdUrl[i] = (string)jsonData[os + "AppUrl" + i];
				}
				StartMng.OutAdImg = new Sprite[cnt];
			}
		}
		// Runs on every path, with update true only when the remote version is newer.
		wordDb.DbInit(update);
		Debug.Log("AdMob: " + CmnMng.AdMob);
	}

	/// <summary>
	/// Polls once per frame until the request finishes or timeout seconds of Time.time pass. It
	/// does not cancel the request and yields one extra frame before returning.
	/// </summary>
	IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout){
		float requestTime = Time.time;
		
		while (!www.isDone){
			if(Time.time - requestTime < timeout) {
				yield return null;
			} else {
				Debug.LogWarning("TimeOut: DataMng");
				break;
			}
		}
		yield return null;
	}
}
