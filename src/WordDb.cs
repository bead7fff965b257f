/*
 * Supplies word lists for characters 2 to 5 and the player's saved word set. DbInit chooses the
 * source: a download when update is true, the bundled WordDataX resource when no cached JSON is
 * stored, or otherwise the cached JSON in ZPlayerPrefs. Each path stores the per-character counts
 * in PlayerPrefs, notifies loadMng, and calls ListMake, which uses those counts to size parallel
 * arrays filled from json. The saved words are read from an XML file in Awake and written on quit
 * and on pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class WordDb : MonoBehaviour {

	public LoadMng loadMng;
	string path;

	// 複数キャラ対応用
	public static JSONNode json;
	/// <summary>
	/// For each character, the k, t and r arrays are parallel: index i in each holds the "k", "t"
	/// and "r" fields of the same JSON entry. They are grouped in that order in the matching list.
	/// </summary>
	string[] chr2k;
	string[] chr2t;
	string[] chr2r;
	public static List<string[]> chr2List;
	string[] chr3k;
	string[] chr3t;
	string[] chr3r;
	public static List<string[]> chr3List;
	string[] chr4k;
	string[] chr4t;
	string[] chr4r;
	public static List<string[]> chr4List;
	string[] chr5k;
	string[] chr5t;
	string[] chr5r;
	public static List<string[]> chr5List;
	/// <summary>
	/// The list has six entries so that indices 3 to 5 match characters 3 to 5; indices 0 to 2 all
	/// refer to chr2List.
	/// </summary>
	public static List<List<string[]>> chrAllList;

	// セーブ用構造体
	[System.Serializable]
	public struct Param {
		public HashSet<string> word;
	}
	public Param param;
	string savedata;
	public static HashSet<string> saveWords;

	void Awake()
	{
		if (Application.platform == RuntimePlatform.Android) {
			path = Application.persistentDataPath + "/WordData.json";
			savedata = Application.persistentDataPath + "/SaveData.xml";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			path = Application.persistentDataPath + "/WordData.json";
			savedata = Application.persistentDataPath + "/SaveData.xml";
		}
		else {
			path = "/Users/devuser/Documents/Unity/INTORHYTHM/WordData.json";
			savedata = "/Users/devuser/Documents/Unity/INTORHYTHM/SaveData.xml";
		}

		// Any WordData.json left at path is deleted on every start.
		if (System.IO.File.Exists(path))
		{
			// ファイルを削除
			System.IO.File.Delete(path);
		}
	
		// On the first run an empty set is written at once, so later starts take the load branch.
		if (System.IO.File.Exists(savedata)) {
			dataLoad ();
		} else {
			saveWords = new HashSet<string> ();
			dataSave ();
		}
	}

	// DB内のList作成
	public void DbInit(bool update)
	{
		Debug.Log("update: " + update);
		if(update) {
			StartCoroutine ("LoadData");
		}
		else if (!ZPlayerPrefs.HasKey ("setWord") || ZPlayerPrefs.GetString ("setWord") == string.Empty) {
			Debug.Log("Non Data");
			// ここにローカルにあるデータバックアップの読み込み処理
			// リソースフォルダ内のデータをjsonに変換
			NonDataEdit();
		} else {
			// A failed update since the cache was written stores the bundled resource's counts, so
			// ListMake gets the counts of the cached JSON again here.
			json = JSONNode.Parse(ZPlayerPrefs.GetString("setWord"));
			for (int i = 2; i < 6; i++) {
				PlayerPrefs.SetInt ("setWordCnt" + i, json ["Chara" + i].Count-1);
			}
			loadMng.Receiver ();
			ListMake ();
		}

	}

	// リソースファイルにあるテキストを使う処理
	void NonDataEdit()
	{
		TextAsset inString = Resources.Load ("WordDataX") as TextAsset;
		json = JSONNode.Parse (inString.text);
		// Count-1 skips the last entry of each list. For example, a Chara2 array of 51 items gives
		// setWordCnt2 = 50, and ListMake reads items 0 to 49.
		for (int i = 2; i < 6; i++) {
			PlayerPrefs.SetInt ("setWordCnt" + i, json ["Chara" + i].Count-1);
		}
		loadMng.updateAlert();
		ListMake();
	}

	// 一括配置のための処理
	IEnumerator LoadData()
	{
		WWW www = new WWW("http://ad.words.example/appli/InRhythm/WordDataX.json");
		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 2.0f));

		if (www.error != null)
		{
			Debug.Log("download Failed: " + www.error);
			NonDataEdit();
		}
		else if (www.isDone)
		{
			JSONNode downloaded = null;
			// A parse failure leaves downloaded null, which HasWordLists rejects.
			try {
				downloaded = JSONNode.Parse (www.text);
			} catch (System.Exception e) {
				Debug.Log("parse Failed: " + e.Message);
			}
			if (!HasWordLists (downloaded)) {
				Debug.Log("invalid WordData");
				NonDataEdit();
				yield break;
			}
			// 情報のセーブ
			json = downloaded;
			ZPlayerPrefs.SetString ("setWord", www.text);
			for (int i = 2; i < 6; i++) {
				PlayerPrefs.SetInt ("setWordCnt" + i, json ["Chara" + i].Count-1);
			}
			PlayerPrefs.SetInt ("recDbVer", DataMng.dbNo);
			loadMng.Receiver ();
			ListMake ();
		}
		else {
			Debug.Log("TimeOut: " + www.error);
			NonDataEdit();
		}
	}

	// 各キャラのリストが揃っているか確認
	private static bool HasWordLists(JSONNode node)
	{
		// Each of Chara2 to Chara5 must exist with at least one element. A one-element list passes
		// but yields a count of 0.
		if (node == null)
			return false;
		for (int i = 2; i < 6; i++) {
			JSONNode list = node ["Chara" + i];
			if (list == null || list.Count < 1)
				return false;
		}
		return true;
	}

	/// <summary> 設定した秒数を超えたらタイムアウト </summary>
	IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout)
	{
		float requestTime = Time.time;
		while (!www.isDone)
		{
			// Time.time advances once per frame, so the timeout is checked each frame. On timeout
			// the loop stops and leaves the request unfinished.
			if (Time.time - requestTime < timeout)
				yield return null;
			else
			{
				Debug.LogWarning("TimeOut: WordData");
				break;
			}
		}
		yield return null;
	}

	void ListMake()
	{
		// DB内の情報をListへ格納
		// chara2
		chr2k = new string[PlayerPrefs.GetInt ("setWordCnt2")];
		chr2t = new string[PlayerPrefs.GetInt ("setWordCnt2")];
		chr2r = new string[PlayerPrefs.GetInt ("setWordCnt2")];
		for (int i = 0; i < PlayerPrefs.GetInt ("setWordCnt2"); i++) {
			chr2k[i] = (string)json["Chara2"][i]["k"];
			chr2t[i] = (string)json["Chara2"][i]["t"];
			chr2r[i] = (string)json["Chara2"][i]["r"];
		}
		chr2List = new List<string[]>{chr2k, chr2t, chr2r};
		// chara3
		chr3k = new string[PlayerPrefs.GetInt ("setWordCnt3")];
		chr3t = new string[PlayerPrefs.GetInt ("setWordCnt3")];
		chr3r = new string[PlayerPrefs.GetInt ("setWordCnt3")];
		for (int i = 0; i < PlayerPrefs.GetInt ("setWordCnt3"); i++) {
			chr3k[i] = (string)json["Chara3"][i]["k"];
			chr3t[i] = (string)json["Chara3"][i]["t"];
			chr3r[i] = (string)json["Chara3"][i]["r"];
		}
		chr3List = new List<string[]>{chr3k, chr3t, chr3r};
		// chara4
		chr4k = new string[PlayerPrefs.GetInt ("setWordCnt4")];
		chr4t = new string[PlayerPrefs.GetInt ("setWordCnt4")];
		chr4r = new string[PlayerPrefs.GetInt ("setWordCnt4")];
		for (int i = 0; i < PlayerPrefs.GetInt ("setWordCnt4"); i++) {
			chr4k[i] = (string)json["Chara4"][i]["k"];
			chr4t[i] = (string)json["Chara4"][i]["t"];
			chr4r[i] = (string)json["Chara4"][i]["r"];
		}
		chr4List = new List<string[]>{chr4k, chr4t, chr4r};
		// chara5
		chr5k = new string[PlayerPrefs.GetInt ("setWordCnt5")];
		chr5t = new string[PlayerPrefs.GetInt ("setWordCnt5")];
		chr5r = new string[PlayerPrefs.GetInt ("setWordCnt5")];
		for (int i = 0; i < PlayerPrefs.GetInt ("setWordCnt5"); i++) {
			chr5k[i] = (string)json["Chara5"][i]["k"];
			chr5t[i] = (string)json["Chara5"][i]["t"];
			chr5r[i] = (string)json["Chara5"][i]["r"];
		}
		chr5List = new List<string[]>{chr5k, chr5t, chr5r};

		// 全体を見る場合
		chrAllList = new List<List<string[]>>{chr2List, chr2List, chr2List, chr3List, chr4List, chr5List};
		// Logs the total length of the t arrays for characters 2 to 5.
		Debug.Log("List Make End " + (chrAllList[2][1].Length + chrAllList[3][1].Length + chrAllList[4][1].Length + chrAllList[5][1].Length));
	}

	// データのセーブ
	public void dataSave()
	{
		this.param = new Param ();
		this.param.word = saveWords;

		XmlUtil.Seialize<Param> (savedata, this.param);
	}

	// データのロード
	public void dataLoad()
	{
		// Replaces saveWords with the set read from the file.
		this.param = XmlUtil.Deserialize<Param> (savedata);

		saveWords = this.param.word;
	}

	void OnApplicationQuit() {
		dataSave();
	}

	void OnApplicationPause(bool pause){
		// Saves only when the app is paused, not when it resumes.
		if (pause) {
			dataSave();
		}
	}
}
