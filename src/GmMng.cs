/*
 * Runs one round of the game scene: Awake resets the shared static state, loads the saved coin
 * count, randomizes the character art and spotlight colours, and picks the track. Init(1), Init(2)
 * and Init(3) then stage the theme word, the answer pose and the start of play, with timing taken
 * from Music.MusicTimeUnit. BaloonInit and BaloonShow spawn and present answer balloons, and
 * ItemUse, FeverCtr and the Info methods drive items, fever and feedback text. The pause methods
 * stop and restart the timed coroutines. After a final wrong answer with overFlag set, WrongInfo
 * leads to GameOver and then MoveNext, which creates the result scene as a child of this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GmMng : MonoBehaviour {
	public GameObject TrackMngObj;
	public TrackMng trackMng;
	public GameObject ResultScene;
	/// <summary>
	/// Static and never assigned here, so PauseHome relies on other code setting it before it is
	/// called.
	/// </summary>
	public static GameObject StartScene;

	public GameObject AnswerObj;

	public Canvas ThemeWordCanvas;
	public Image ThemeWordImage;
	public Text ThemeWordText;
	private Color32 ThemeWordImageColor;
	private Color32 ThemeWordTextColor;

	public GameObject AppLogo;
	public SpriteRenderer RecObj;

	public GameObject[] Stages;
	public GameObject[] SpotLights;
	public SpriteRenderer[] Light0;
	public SpriteRenderer[] Light1;
	public Color32[] SpotColors;

	public GameObject Speakers;
	public GameObject[] SpeakerInside;

	public GameObject CrowdsObj;
	public GameObject[] Crowds;

	/// <summary>
	/// Resting positions captured in Init(2); BaloonShow offsets the characters from these values
	/// rather than from their current positions, so the shifts never accumulate.
	/// </summary>
	private Vector3[] CharasPosi = new Vector3[2];
	public GameObject[] Charas;
	public Sprite[] Players;
	public Sprite[] Enemys;
	
	public GameObject Menus;
	public GameObject[] ItemBtns;

	public GameObject[] DisableObj;

	public static int Coin;
	public GameObject CoinDig;
	public SpriteRenderer[] CoinDigs;
	private Vector3 CdPosi;
	/// <summary>
	/// Prices of the three items, indexed the same way as ItemBtns and ItemUse's argument.
	/// </summary>
	private int[] ItemCoin = new int[] {50, 100, 200};

	public static int Life;
	public SpriteRenderer[] LifeObj;
	public static SpriteRenderer[] lifeObj;

	public static int Score;
	public SpriteRenderer[] ScrDigs;
	/// <summary>
	/// Points still waiting to be added; Update moves them into Score a few at a time so the
	/// counter rolls up.
	/// </summary>
	public static int ScrStock;

	public static int FvrCnt;
	public GameObject[] FvrSpots;
	private Vector3[] fvrSpotRotate = new Vector3[4];
	/// <summary>
	/// Holds the running FeverEnd instance so that PauseStart and GameOver can stop that exact
	/// coroutine.
	/// </summary>
	private IEnumerator feverContinue;

	public GameObject[] PauseBtns;

	public static int ChrCnt;
	public static int KindNo;
	public static int ThemeNo;
	public static int Chars;
	public static int ExpCnt;
	public static int BaloonCnt;
	public static int AnswerCnt;
	public static int[] kindNoList = new int[2];

	private WordMng wordMng;

	/// <summary>
	/// These flags are static and outlive this object, so Awake must reset every one of them or a
	/// new round would inherit the previous round's state.
	/// </summary>
	public static bool maxChrFlag = false;
	public static bool delayFlag = false;
	public static bool answerFlag = false;
	public static bool startFlag = false;
	public static bool changeFlag = false;
	public static bool pauseFlag = false;
	public static bool feverFlag = false;
	public static bool overFlag = false;

	/// <summary>
	/// Running ItemDelay and ItemAnswer instances, stored so that a pause can stop them.
	/// </summary>
	private IEnumerator[] itemContinue = new IEnumerator[2];
	/// <summary>
	/// Balloon slot index used by each of the four balloon positions; BaloonInit checks it to avoid
	/// reusing a slot.
	/// </summary>
	private int[] dispNo = new int[4];

	public GameObject PauseObj;
	public GameObject InfoText;
	public Sprite[] BrdTextsInfo;
	public Sprite[] BrdTextsRight;
	public Sprite[] BrdTextsWrong;

	void Awake() {
		//フラグ
		maxChrFlag = false;
		delayFlag = false;
		answerFlag = false;
		startFlag = false;
		changeFlag = false;
		pauseFlag = false;
		feverFlag = false;
		overFlag = false;

		//資金
		Coin = ZPlayerPrefs.GetInt("recCoinCnt");
		
		//ライフ
		Life = 3;

		//得点
		Score = 0;
		ScrStock = 0;

		//コイン表示
		CdPosi = CoinDig.transform.position;
		// Shifts the coin display right by 0.16 for each digit after the first, so with Coin = 250
		// (three digits) x moves by 0.32.
		float cdDif = CdPosi.x + 0.16f * (Coin.ToString().Length - 1);
		CoinDig.transform.position = new Vector3(cdDif, CdPosi.y, CdPosi.z);
		
		//数値表示
		Functions.DispNumber(Coin, 5, this.CoinDigs, null, UiMng.smlNums);
		Functions.DispNumber(Score, 7, this.ScrDigs, null, UiMng.smlNums);

		// Copies the inspector array into a static field so that ItemUse can index the life icons
		// by Life.
		lifeObj = LifeObj;

		//文化圏
		ChrCnt = DataMng.charNo;

		//アイテム
		ItemBtnCtr();

		//トピック
		KindNo = 0;
		ThemeNo = 0;
		Chars = 0;

		ExpCnt = 0;

		//フィーバー
		FvrCnt = 0;
		
		for(int i = 0; i < fvrSpotRotate.Length; i ++) {
			// Saves each fever spotlight's starting angles so that FeverEnd can put them back
			// after the ping-pong rotation.
			fvrSpotRotate[i] = FvrSpots[i].transform.eulerAngles;
		}

		//発表
		BaloonCnt = 0;
		AnswerCnt = 0;

		//トピックカラー
		ThemeWordImageColor = ThemeWordImage.color;
		ThemeWordTextColor = ThemeWordText.color;

		//【録画】インジケータ
		if(PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag) {RecObj.enabled = true;}

		//キャラ画像
		int no = Random.Range(0, Players.Length);
		Charas[0].GetComponent<SpriteRenderer>().sprite = Players[no];
		no = Random.Range(0, Enemys.Length);
		Charas[1].GetComponent<SpriteRenderer>().sprite = Enemys[no];

		//スポット
		no = Random.Range(0, SpotColors.Length);
		int no0 = Random.Range(0, SpotColors.Length);
		// Keeps the two light groups different colours by moving the second pick to a neighbour:
		// with 4 colours, picks of 3 and 3 become 3 and 2, and picks of 1 and 1 become 1 and 2. At
		// least two colours are required.
		if(no == no0) {
			if(no0 == SpotColors.Length - 1) {
				no0 --;
			} else {
				no0 ++;
			}
		}

		for(int i = 0; i < Light0.Length; i ++) {
			Light0[i].color = SpotColors[no];
		}
		
		for(int i = 0; i < Light1.Length; i ++) {
			Light1[i].color = SpotColors[no0];
		}

		//再生楽曲NO.
		no = Random.Range(0, DataMng.tracks.Length);
		trackMng.audioSource.clip = DataMng.tracks[no];
		ResultMng.tNo = no;
		trackMng.no = no;
		trackMng.Init();
	}

	/// <summary>
	/// Called with phase 1, 2 or 3. Phase 2 must run before BaloonShow because it records
	/// CharasPosi, and phase 3 sets startFlag, which lets OnApplicationPause act.
	/// </summary>
	public void Init(int no) {
		//--トピック表示--//
		if(no == 1) {
			//ステージ色変更
			iTween.MoveTo(Stages[0], iTween.Hash("x", 0, "time", Music.MusicTimeUnit * 4 * 2, "easeType", "linear"));
			iTween.MoveTo(Stages[1], iTween.Hash("x", 0, "time", Music.MusicTimeUnit * 4 * 2, "easeType", "linear"));

			iTween.ScaleTo(Speakers, iTween.Hash("y", 1, "time", Music.MusicTimeUnit * 4 * 2, "easeType", "linear"));

			//お題表示
			iTween.ScaleTo(Crowds[0], iTween.Hash("y", 1, "time", Music.MusicTimeUnit * 4 * 2, "easeType", "linear"));
			ThemeNo = Random.Range(0, WordDb.json["Chara" + ChrCnt].Count - 1);
			// Shows field "t" with field "r" under it in smaller rich-text type.
			ThemeWordText.text = (string)WordDb.json["Chara" + ChrCnt][ThemeNo]["t"] + "\n<size=40>" + (string)WordDb.json["Chara" + ChrCnt][ThemeNo]["r"] + "</size>";
			//ゲージ用
			KindNo = int.Parse((string)WordDb.json["Chara" + ChrCnt][ThemeNo]["k"]);
		}

		//--解答状態--//
		if(no == 2) {
			ThemeWordCanvas.enabled = true;
			//キャラ移動
			CharasPosi[0] = Charas[0].transform.position;
			// More crowd groups grow in as ChrCnt rises: Crowds[1] from 3, Crowds[2] from 4, and
			// Crowds[3] from 5, the last two after a delay of two units.
			CharasPosi[1] = Charas[1].transform.position;

			//BGM増量
			if(ChrCnt >= 3) {iTween.ScaleTo(Crowds[1], iTween.Hash("y", 1, "time", Music.MusicTimeUnit * 2 * 2, "easeType", "linear"));}
			if(ChrCnt >= 4) {iTween.ScaleTo(Crowds[2], iTween.Hash("y", 1, "delay", Music.MusicTimeUnit * 2, "time", Music.MusicTimeUnit * 2 * 2, "easeType", "linear"));}
			if(ChrCnt >= 5) {iTween.ScaleTo(Crowds[3], iTween.Hash("y", 1, "delay", Music.MusicTimeUnit * 2, "time", Music.MusicTimeUnit * 2 * 2, "easeType", "linear"));}	
		}

		//--再生--//
		if(no == 3) {
			startFlag = true;
			CmnMng.processFlag = false;
			Menus.SetActive(true);
		}
	}

	public void ChangeTheme() {
		changeFlag = true;
		AnswerCnt = 0;
		// All balloons tagged "Baloon" are destroyed, including ones not spawned by this object.
		GameObject[] baloonObj = GameObject.FindGameObjectsWithTag("Baloon");
		for(int i = 0; i < baloonObj.Length; i ++) {
			Destroy(baloonObj[i]);
		}
		ThemeWordText.enabled = false;
		// With no lives left no new theme is drawn, and the text stays hidden.
		if(Life > 0) {StartCoroutine("ChangeThemeCtr");}
	}

	IEnumerator ChangeThemeCtr() {
		//問題替え検索だと２回目の検索結果には最大の国の結果が出てこないため対策
		if(maxChrFlag) {ChrCnt = Random.Range(2, 6);}
		ThemeNo = Random.Range(0, WordDb.json["Chara" + ChrCnt].Count - 1);
		ThemeWordText.text = (string)WordDb.json["Chara" + ChrCnt][ThemeNo]["t"] + "\n<size=40>" + (string)WordDb.json["Chara" + ChrCnt][ThemeNo]["r"] + "</size>";
		//ゲージ用
		KindNo = int.Parse((string)WordDb.json["Chara" + ChrCnt][ThemeNo]["k"]);
		// The new word is set while hidden and shown only after four units; changeFlag stays true
		// for that whole wait.
		yield return new WaitForSeconds(Music.MusicTimeUnit * 4);
		ThemeWordText.enabled = true;
		changeFlag = false;
	}

	void KindNoCtr() {
		bool kindNoChk = false;
		// Uses the first two decimal digits of KindNo, so KindNo must have at least two digits or
		// Substring throws.
		string kindNo = KindNo.ToString().Substring(0, 2);
		if(int.Parse(kindNo) < 34) {
			// Forward scan that assumes entries are sorted by ascending "k". kindNoList[0] gets
			// the first index with this kind, and kindNoList[1] the index just before the first
			// larger kind. Example: kinds 1201, 1201, 1202 with KindNo 1201 give 0 and 1. If no
			// larger kind appears, kindNoList[1] keeps its old value.
			for(int i = 0; i < PlayerPrefs.GetInt("setWordCnt" + ChrCnt); i ++) {
				if(KindNo == int.Parse((string)WordDb.json["Chara" + ChrCnt][i]["k"]) && !kindNoChk) {
					kindNoChk = true;
					kindNoList[0] = i;
				}
				if(int.Parse((string)WordDb.json["Chara" + ChrCnt][i]["k"]) > KindNo) {
					kindNoList[1] = i - 1;
					break;
				}
			}
		} else {
			// Walks backward from setWordCnt, so the word list needs at least setWordCnt + 1
			// entries. kindNoList[1] gets the last index with this kind, and kindNoList[0] gets
			// the index after the first smaller kind found.
			for(int i = PlayerPrefs.GetInt("setWordCnt" + ChrCnt); i > 0;  i --) {
				if(KindNo == int.Parse((string)WordDb.json["Chara" + ChrCnt][i]["k"]) && !kindNoChk) {
					kindNoChk = true;
					kindNoList[1] = i;
				}
				if(int.Parse((string)WordDb.json["Chara" + ChrCnt][i]["k"]) < KindNo) {
					kindNoList[0] = i + 1;
					break;
				}
			}
		}
	}

	public void BaloonInit(int no) {
		int dNo;
		// Redraws until the slot is absent from dispNo. Because dispNo starts as zeros, slot 0
		// counts as taken while any entry still holds 0. UiMng.Blnvp needs more slots than dispNo
		// holds distinct values, or this loop never ends.
		while(true) {
			dNo = Random.Range(0, UiMng.Blnvp.Length);
			if(System.Array.IndexOf(dispNo , dNo) < 0) {break;}
		}
		dispNo[no] = dNo;
		GameObject baloon = Instantiate(AnswerObj);
		// Only the newest balloon is kept in wordMng, so BaloonShow always acts on the balloon
		// from the most recent BaloonInit.
		wordMng = baloon.GetComponent<WordMng>();
		wordMng.manage = this;
		wordMng.trackMng = this.trackMng;
		Button obj = wordMng.Btn;
		Vector2 btnpos = new Vector2(0, 0);
		// Positions 0 and 2 land in the left half, 108 up to targetWidth / 2, and positions 1 and
		// 3 in the right half, ending 108 short of the right edge.
		if(no == 0 || no == 2) {
			btnpos.x = Random.Range(108, CameraSetting.targetWidth / 2);
		} else {
			btnpos.x = Random.Range(CameraSetting.targetWidth / 2, CameraSetting.targetWidth - 108);
		}
		btnpos.y = UiMng.Blnvp[dNo];
		obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(btnpos.x, btnpos.y);
		// Balloons right of UiMng.Blnrp are mirrored with an x scale of -1, and their text gets
		// its own -1 x scale.
		if(btnpos.x > UiMng.Blnrp) {
			//右吹き出し
			obj.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
			Text text = wordMng.BtnText;
			text.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);

		}
		// Parenting to this object means the balloon is destroyed along with it in PauseHome.
		baloon.transform.parent = gameObject.transform;
	}

	public void BaloonShow(int no) {
		wordMng.Init();
		// Even positions light the first spotlight and odd positions the second. The characters
		// move 0.2 from the positions saved in Init(2), in opposite directions for each side.
		if(no == 0 || no == 2) {
			SpotLights[0].SetActive(true);
			SpotLights[1].SetActive(false);
			Charas[0].transform.position = new Vector3(CharasPosi[0].x + 0.2f, CharasPosi[0].y, CharasPosi[0].z);
			Charas[1].transform.position = new Vector3(CharasPosi[1].x - 0.2f, CharasPosi[1].y, CharasPosi[1].z);
		} else {
			SpotLights[0].SetActive(false);
			SpotLights[1].SetActive(true);
			Charas[0].transform.position = new Vector3(CharasPosi[0].x - 0.2f, CharasPosi[0].y, CharasPosi[0].z);
			Charas[1].transform.position = new Vector3(CharasPosi[1].x + 0.2f, CharasPosi[1].y, CharasPosi[1].z);
		}

		//回答者以外の画像移動
		Vector3 cdPosi = CrowdsObj.transform.position;
		// Resets the pose that CrowdCtr tweens toward (y -0.1, scale 0.9), so each pulse starts
		// from the same place.
		CrowdsObj.transform.position = new Vector3(cdPosi.x, 0, cdPosi.z);
		for(int i = 0; i < SpeakerInside.Length; i ++) {
			SpeakerInside[i].transform.localScale = new Vector3(1, 1, 1);
		}
	}

	public void CrowdCtr() {
		iTween.MoveTo(CrowdsObj, iTween.Hash("y", -0.1, "time", Music.MusicTimeUnit * 3, "easeType", "linear"));
		iTween.ScaleTo(SpeakerInside[0], iTween.Hash("x", 0.9, "y", 0.9, "time", Music.MusicTimeUnit * 3, "easeType", "linear"));
		iTween.ScaleTo(SpeakerInside[1], iTween.Hash("x", 0.9, "y", 0.9, "time", Music.MusicTimeUnit * 3, "easeType", "linear"));
		iTween.ScaleTo(SpeakerInside[2], iTween.Hash("x", 0.9, "y", 0.9, "time", Music.MusicTimeUnit * 3, "easeType", "linear"));
		iTween.ScaleTo(SpeakerInside[3], iTween.Hash("x", 0.9, "y", 0.9, "time", Music.MusicTimeUnit * 3, "easeType", "linear"));
	}

	// Update is called once per frame
	void Update () {
		// Drains 10 points per frame while more than 20 are pending, then 1 per frame. For
		// example, 35 pending go to 25, then 15, then drop by one each frame, so Score gains 35
		// over 17 frames.
		if(ScrStock > 0) {
			if(ScrStock > 20) {
				ScrStock -= 10;
				Score += 10;
			} else {
				ScrStock --;
				Score ++;
			}
			Functions.DispNumber(Score, 7, ScrDigs, null, UiMng.smlNums);
		}
	}

	void OnApplicationPause(bool pause) {
		if(startFlag) {
			if(pause) {
				//終了
				PauseStart();
			} else {
				//復帰
				iTween.Stop(TrackMngObj, "audio");
				// Stops the volume fade that PauseStart began and calls PauseDisp directly, so the
				// pause buttons show even though the fade's oncomplete did not fire.
				PauseDisp();
			}
		}
	}

	public void ItemBtnCtr() {
		for(int i = 0; i < ItemCoin.Length; i ++) {
			// A running extra-time or hint item keeps its own button off until it ends.
			if(Coin < this.ItemCoin[i] || (i == 0 && delayFlag) || (i == 1 && answerFlag)) {
				ItemBtns[i].GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
				ItemBtns[i].GetComponent<BoxCollider2D>().enabled = false;
			} else {
				ItemBtns[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
				ItemBtns[i].GetComponent<BoxCollider2D>().enabled = true;
			}
		}
		// Overrides the loop's result for item 2, which also stays off while Life is 3.
		if(Life == 3 || Coin < this.ItemCoin[2]) {
			ItemBtns[2].GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
			ItemBtns[2].GetComponent<BoxCollider2D>().enabled = false;
		} else {
			ItemBtns[2].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
			ItemBtns[2].GetComponent<BoxCollider2D>().enabled = true;
		}
	}

	public void ItemUse(int no) {
		// Does not check the balance itself; it relies on ItemBtnCtr having disabled any button
		// whose price exceeds Coin.
		Coin -= this.ItemCoin[no];
		ZPlayerPrefs.SetInt("recCoinCnt", Coin);
		float cdDif = CdPosi.x + 0.16f * (Coin.ToString().Length - 1);
		CoinDig.transform.position = new Vector3(cdDif, CdPosi.y, CdPosi.z);
		Functions.DispNumber(Coin, 5, this.CoinDigs, null, UiMng.smlNums);
		// Runs before delayFlag or answerFlag is set, so the started coroutine greys its own
		// button a second time.
		ItemBtnCtr();
		if(no == 0) {
			itemContinue[0] = ItemDelay();
			StartCoroutine(itemContinue[0]);
		}
		if(no == 1) {
			itemContinue[1] = ItemAnswer();
			StartCoroutine(itemContinue[1]);
		}
		if(no == 2) {
			// Shows the icon at the current Life index before incrementing it, so with Life = 2,
			// lifeObj[2] is enabled and Life becomes 3.
			lifeObj[Life].enabled = true;
			Life ++;
			ItemBtnCtr();
		}
	}
	IEnumerator ItemDelay() {
		delayFlag = true;
		ItemBtns[0].GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
		ItemBtns[0].GetComponent<BoxCollider2D>().enabled = false;
		// The extra-time item lasts 64 units. ItemBtnCtr then re-enables the button only if Coin
		// still covers the price.
		yield return new WaitForSeconds(Music.MusicTimeUnit * 16 * 4);
		delayFlag = false;
		ItemBtnCtr();
	}

	IEnumerator ItemAnswer() {
		answerFlag = true;
		ItemBtns[1].GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
		ItemBtns[1].GetComponent<BoxCollider2D>().enabled = false;
		// The hint item lasts 16 units.
		yield return new WaitForSeconds(Music.MusicTimeUnit * 16);
		answerFlag = false;
		ItemBtnCtr();
	}

	public void FeverCtr() {
		feverFlag = true;
		FvrCnt = 0;
		// Alpha is set to 0, the sprite is swapped, then alpha returns to 1, so the board switches
		// instantly to the fever sprite.
		iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", 0));
		InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[4];
		FvrSpots[0].SetActive(true);
		FvrSpots[1].SetActive(true);
		FvrSpots[2].SetActive(true);
		FvrSpots[3].SetActive(true);
		// Each spotlight swings between its start angle and the given z angle every four units
		// until FeverEnd stops it.
		iTween.RotateTo(FvrSpots[0], iTween.Hash("z", 352, "time", Music.MusicTimeUnit * 4, "loopType", "pingPong", "easeType", "linear"));
		iTween.RotateTo(FvrSpots[1], iTween.Hash("z", 5, "time", Music.MusicTimeUnit * 4, "loopType", "pingPong", "easeType", "linear"));
		iTween.RotateTo(FvrSpots[2], iTween.Hash("z", 355, "time", Music.MusicTimeUnit * 4, "loopType", "pingPong", "easeType", "linear"));
		iTween.RotateTo(FvrSpots[3], iTween.Hash("z", 8, "time", Music.MusicTimeUnit * 4, "loopType", "pingPong", "easeType", "linear"));
		iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
		feverContinue = FeverEnd();
		StartCoroutine(feverContinue);
	}

	IEnumerator FeverEnd() {
		// Fever lasts 64 units, followed by a four-unit fade of the info text.
		yield return new WaitForSeconds(Music.MusicTimeUnit * 16 * 2 * 2);
		iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", Music.MusicTimeUnit * 4, "easeType", "linear"));
		yield return new WaitForSeconds(Music.MusicTimeUnit * 4);
		for(int i = 0; i < fvrSpotRotate.Length; i ++) {
			// Angles are restored before the tweens are stopped and the spots hidden, so the next
			// fever starts from the pose saved in Awake.
			FvrSpots[i].transform.eulerAngles = fvrSpotRotate[i];
		}
		iTween.Stop(FvrSpots[0]);
		iTween.Stop(FvrSpots[1]);
		iTween.Stop(FvrSpots[2]);
		iTween.Stop(FvrSpots[3]);
		FvrSpots[0].SetActive(false);
		FvrSpots[1].SetActive(false);
		FvrSpots[2].SetActive(false);
		FvrSpots[3].SetActive(false);
		iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", 0));
		InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[0];
		iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
		feverFlag = false;
	}

	public void PauseStart() {
		// Hides the theme word so that it cannot be read while play is paused.
		CmnMng.processFlag = true;
		pauseFlag = true;
		ThemeWordCanvas.enabled = false;
		// Timed effects are stopped on pause so they do not expire while the game is paused. Their
		// flags stay set, and PauseResume starts them again for their full time.
		if(feverFlag) {
			StopCoroutine(feverContinue);
			SpotLights[3].SetActive(false);
		}
		if(delayFlag) {
			StopCoroutine(itemContinue[0]);
		}
		if(answerFlag) {
			StopCoroutine(itemContinue[1]);
		}
		SpotLights[0].SetActive(false);
		SpotLights[1].SetActive(false);
		PauseObj.SetActive(true);
		// Creates the ad view on the first pause and only shows it on later pauses.
		if(ZPlayerPrefs.GetInt("setNoAdsFlag") == 0){
			if(!CmnMng.RectShowC) {
				ADGUnitySDK_RCc.initADG();
				CmnMng.RectShowC = true;
			}else if(CmnMng.RectShowC) {
				ADGUnitySDK_RCc.showADG();
			}
		}
		// Fades the music out over eight units, then calls PauseDisp.
		iTween.AudioTo(TrackMngObj, iTween.Hash("volume", 0, "time", Music.MusicTimeUnit * 2 * 4, "oncompletetarget", gameObject, "oncomplete", "PauseDisp", "easeType", "linear"));
	}
	void PauseDisp() {
		PauseBtns[0].SetActive(true);
		PauseBtns[1].SetActive(true);
		// Forces volume to 0 so the track stays silent even if the fade was cut short.
		trackMng.audioSource.volume = 0;
		trackMng.Stop();
		CmnMng.processFlag = false;
	}

	public void PauseResume() {
		CmnMng.processFlag = true;
		// Volume goes back to 1 only when the music setting is 0, otherwise the track stays muted.
		if(PlayerPrefs.GetInt("setMusicFlag") == 0) {trackMng.audioSource.volume = 1;}
		ADGUnitySDK_RCc.hideADG();
		PauseBtns[0].SetActive(false);
		PauseBtns[1].SetActive(false);
		PauseObj.SetActive(false);
		// A fresh coroutine is created each time because a stopped IEnumerator cannot be
		// restarted.
		if(feverFlag) {feverContinue = FeverEnd(); StartCoroutine(feverContinue);}
		if(delayFlag) {itemContinue[0] = ItemDelay(); StartCoroutine(itemContinue[0]);}
		if(answerFlag) {itemContinue[1] = ItemAnswer(); StartCoroutine(itemContinue[1]);}
		trackMng.Resume();
	}

	public void PauseHome() {
		ADGUnitySDK_RCc.hideADG();
		if(PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag) {
			// The face camera session is ended before the recording itself.
			if(PlayerPrefs.GetInt("setFaceFlag") == 0 && CmnMng.FaceFlag) {Everyplay.FaceCamStopSession();}
			Everyplay.StopRecording();
		}
		if(PlayerPrefs.GetInt("setMusicFlag") == 0) {StartScene.GetComponent<StartMng>().BgmPlay();}
		StartScene.GetComponent<StartMng>().CopyrightCtr(true);
		// OnDestroy then clears CmnMng.processFlag, and the child balloons and result scene are
		// destroyed with this object.
		Destroy(gameObject);
	}

	/// <summary>
	/// Steps 1 to 6 alternate a fade-out with an instant swap to the next board sprite (2, then 3,
	/// then 0). Step 1 fades over 60 / bpm of the current track, one beat.
	/// </summary>
	public void FirstInfo(int no) {
		if(no == 1) {iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", 60 / DataMng.bpms[trackMng.no], "easeType", "linear"));}
		if(no == 2) {
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[2];
			iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
		}
		if(no == 3) {iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", Music.MusicTimeUnit * 2, "easeType", "linear"));}
		if(no == 4) {
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[3];
			iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
		}
		if(no == 5) {iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", Music.MusicTimeUnit * 2, "easeType", "linear"));}
		if(no == 6) {
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[0];
			iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
		}
	}

	public void RightInfo(bool AddChars) {
		iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", 0));
		// AddChars shows sprite 5 and grows only the crowd group that matches the new ChrCnt;
		// otherwise a random "right" sprite is shown.
		if(AddChars) {
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[5];
			if(ChrCnt == 3) {iTween.ScaleTo(Crowds[1], iTween.Hash("y", 1, "time", Music.MusicTimeUnit * 4, "easeType", "linear"));}
			else if(ChrCnt == 4) {iTween.ScaleTo(Crowds[2], iTween.Hash("y", 1, "time", Music.MusicTimeUnit * 4, "easeType", "linear"));}
			else if(ChrCnt == 5) {iTween.ScaleTo(Crowds[3], iTween.Hash("y", 1, "time", Music.MusicTimeUnit * 4, "easeType", "linear"));}
		} else {
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsRight[Random.Range(0, BrdTextsRight.Length)];
		}
		SpotLights[0].SetActive(true);
		SpotLights[1].SetActive(true);
		iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
		// Holds the text for six units, fades it over two, then RightInfoEnd restores the fever or
		// default sprite.
		iTween.ColorTo(InfoText, iTween.Hash("a", 0, "delay", Music.MusicTimeUnit * 6, "time", Music.MusicTimeUnit * 2, "oncompletetarget", gameObject, "oncomplete", "RightInfoEnd", "easeType", "linear"));
	}

	void RightInfoEnd() {
		if(feverFlag) {
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[4];
		} else {
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[0];
		}
		iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
	}

	public void WrongInfo() {
		// Stopping every tween on InfoText also cancels a pending RightInfo fade, so its
		// RightInfoEnd callback does not overwrite this message.
		iTween.Stop(InfoText);
		iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", 0));
		SpotLights[2].SetActive(true);
		iTween.ColorTo(SpotLights[2], iTween.Hash("a", 1, "time", 0));
		iTween.ColorTo(SpotLights[2], iTween.Hash("a", 0, "delay", Music.MusicTimeUnit * 2, "time", Music.MusicTimeUnit * 4, "easeType", "linear"));
		// When overFlag is set, the "MakeAnswer" coroutine is stopped by name, sprite 6 is held
		// for six units, and the fade's completion starts GameOver.
		if(overFlag) {
			StopCoroutine("MakeAnswer");
			SpotLights[0].SetActive(false);
			SpotLights[1].SetActive(false);
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[6];
			iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
			iTween.ColorTo(InfoText, iTween.Hash("a", 0, "delay", Music.MusicTimeUnit * 2 * 3, "time", Music.MusicTimeUnit * 2, "oncompletetarget", gameObject, "oncomplete", "GameOver", "easeType", "linear"));
		} else {
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsWrong[Random.Range(0, BrdTextsWrong.Length)];
			iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
			iTween.ColorTo(InfoText, iTween.Hash("a", 0, "delay", Music.MusicTimeUnit * 2 * 3, "time", Music.MusicTimeUnit * 2, "oncompletetarget", gameObject, "oncomplete", "WrongInfoEnd", "easeType", "linear"));
		}
	}

	void WrongInfoEnd() {
		SpotLights[2].SetActive(false);
		if(feverFlag) {
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[4];
		} else {
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[0];
		}
		iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
	}

	public void GameOver() {
		// The ending takes 16 units; the logo starts fading in after 8 of them.
		float gmTime = Music.MusicTimeUnit * 16;
		float gmSlpTime = Music.MusicTimeUnit * 8;
		if(feverFlag) {
			StopCoroutine(feverContinue);
			SpotLights[3].SetActive(false);
		}
		InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[7];
		iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
		// When the music fade completes, MoveNext is called, so scene transition timing follows
		// the audio fade.
		iTween.AudioTo(TrackMngObj, iTween.Hash("volume", 0, "time", gmTime, "oncompletetarget", gameObject, "oncomplete", "MoveNext", "easeType", "linear"));
		iTween.MoveTo(CrowdsObj, iTween.Hash("y", -0.1, "time", gmTime, "easeType", "linear"));
		iTween.ScaleTo(Crowds[0], iTween.Hash("y", 0, "time", gmTime, "easeType", "linear"));
		iTween.ScaleTo(Speakers, iTween.Hash("y", 0, "time", gmTime, "easeType", "linear"));
		// Starts at index 3, so DisableObj[0] to [2] stay visible; MoveNext later fades
		// DisableObj[1] on its own.
		for(int i = 3; i < DisableObj.Length; i ++) {
			iTween.ColorTo(DisableObj[i], iTween.Hash("a", 0, "time", gmTime, "easeType", "linear"));
		}
		iTween.ColorTo(AppLogo, iTween.Hash("a", 1, "delay", gmSlpTime, "time", gmTime, "easeType", "linear"));
		// Sends values from 255 down to 0 to ChangeColor on each update to fade the theme word.
		iTween.ValueTo(gameObject, iTween.Hash("time", gmTime, "from", 255, "to", 0, "onupdate", "ChangeColor", "easeType", "linear"));
	}

	public void ChangeColor(float trans) {
		// The cast drops the fraction, so 127.6 becomes alpha 127. The stored colours keep their
		// original RGB from Awake.
		ThemeWordImageColor.a = (byte)trans;
		ThemeWordImage.color = ThemeWordImageColor;
		ThemeWordTextColor.a = (byte)trans;
		ThemeWordText.color = ThemeWordTextColor;
	}

	IEnumerator MoveNext() {
		ADGUnitySDK_BN.hideADG();
		CmnMng.AdMobHide("BN");
		iTween.ColorTo(DisableObj[1], iTween.Hash("a", 0, "time", 1, "easeType", "linear"));
		// Waits out the one-second fade, plus a margin, before hiding the canvas.
		yield return new WaitForSeconds(1.2f);
		ThemeWordCanvas.enabled = false;
		if(PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag) {
			RecObj.enabled = false;
			if(PlayerPrefs.GetInt("setFaceFlag") == 0 && CmnMng.FaceFlag) {Everyplay.FaceCamStopSession();}
			Everyplay.StopRecording();

		}
		yield return new WaitForSeconds(0.4f);
		GameObject result = Instantiate(ResultScene);
		result.GetComponent<ResultMng>().parent = gameObject;
		// The result object is parented here, so destroying this object also removes the result
		// scene.
		result.transform.parent = gameObject.transform;
	}

	void OnDestroy() {
		// Leaves CmnMng.processFlag false after this object is gone, since PauseStart and
		// PauseResume set it to true.
		CmnMng.processFlag = false;
	}
}
