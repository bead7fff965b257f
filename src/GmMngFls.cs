/*
 * Runs one round of a beat-timed memory quiz on a concert stage. Awake resets the shared static
 * state, loads the saved coin count, and picks random characters, spotlight colours and a track
 * before starting the track manager. Init steps 1 to 3 animate the stage in, draw every question's
 * theme and set turn to "Memorize". ChangeTheme and IntervalCtr then show the themes and count
 * down to "Answer". BaloonCtr spawns four answer balloons for the current Score, and skip and
 * extend items spend coins. RightInfo, WrongInfo and GameOver end each answer or the round, and
 * MoveNext opens the result scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GmMngFls : MonoBehaviour {
	// オブジェクト管理系
	public GameObject TrackMngObj;
	public TrackMngFls trackMng;
	public GameObject ResultScene;
	public static GameObject StartScene;
	public GameObject AnswerObj;
	public Canvas ThemeWordCanvas;
	public Image ThemeWordImage;
	public Text ThemeWordText;
	private Color32 ThemeWordImageColor;
	private Color32 ThemeWordTextColor;
	public GameObject AppLogo;
	public SpriteRenderer RecObj;

	// ステージ系
	public GameObject[] Stages;
	public GameObject[] SpotLights;
	public SpriteRenderer[] Light0;
	public SpriteRenderer[] Light1;
	/// <summary>
	/// Resting positions of the two characters, captured in Init step 2; CrowdUpCtr always offsets
	/// from these, so the per-beat sway never accumulates.
	/// </summary>
	private Vector3[] CharasPosi = new Vector3[2];
	public Color32[] SpotColors;
	public GameObject Speakers;
	public GameObject[] SpeakerInside;
	public GameObject CrowdsObj;
	public GameObject[] Crowds;
	public GameObject[] Charas;
	public Sprite[] Players;
	public Sprite[] Enemys;
	public GameObject[] ItemBtns;
	public GameObject[] DisableObj;
	/// <summary>
	/// Item prices indexed by item number; only indices 3 and 4 are read, as the prices of item
	/// button 0 (100) and item button 1 (200).
	/// </summary>
	private int[] ItemCoin = {0, 0, 0, 100, 200};

	// コイン系
	public static int Coin;
	public GameObject CoinDig;
	public SpriteRenderer[] CoinDigs;
	/// <summary>
	/// Home position of the coin digit group, kept so each reposition for digit count starts from
	/// the same origin.
	/// </summary>
	private Vector3 CdPosi;

	// テーマ関連
	public static int Score;
	public static bool extendFlag = false;
	public static int ChrCnt;
	public static int[] ThemeNo;
	public static int[] KindNo;
	public static int QueCnt = 0;
	public static int AnsCnt = 0;
	/// <summary>
	/// IntervalNum is the length of the countdown between memorizing and answering; IntervalCnt is
	/// how many countdown numbers have been shown.
	/// </summary>
	private int IntervalNum;
	private int IntervalCnt;

	// その他
	private WordMngFls wordMng;
	public static string turn;
	public static bool maxChrFlag = false;
	public static bool startFlag = false;
	public static bool clearFlag = false;
	public static bool overFlag = false;
	private int[] dispNo = new int[4];
	public GameObject InfoText;
	public Sprite[] BrdTextsInfo;
	public Sprite[] BrdTextsRight;
	public Sprite[] BrdTextsWrong;

	/// <summary>
	/// The flags, counters and turn are statics that outlive this object, so they are reset here
	/// before the new round reads them.
	/// </summary>
	void Awake() {
		maxChrFlag = false;
		extendFlag = false;
		startFlag = false;
		clearFlag = false;
		overFlag = false;
		turn = string.Empty;

		// コイン系
		Coin = ZPlayerPrefs.GetInt("recCoinCnt");
		Score = 0;
		CdPosi = CoinDig.transform.position;
		// Each digit past the first shifts the group 0.16 right; for example, Coin 1234 has four
		// digits, so x moves 0.48 from CdPosi.x.
		float x = CdPosi.x + (0.16f * (Coin.ToString().Length - 1));
		CoinDig.transform.position = new Vector3(x, CdPosi.y, CdPosi.z);
		// カレンシーの表示
		Functions.DispNumber(Coin, 5, CoinDigs, null, UiMng.smlNums);

		ChrCnt = DataMng.charNoFls;
		ItemBtnCtr();

		// One theme index and one kind per question, filled in Init step 1 and read by position in
		// ChangeTheme and BaloonCtr.
		ThemeNo = new int[DataMng.GmQueCnt];
		KindNo = new int[DataMng.GmQueCnt];
		QueCnt = 0;
		AnsCnt = 0;
		IntervalNum = 4;
		IntervalCnt = 0;

		ThemeWordImageColor = ThemeWordImage.color;
		ThemeWordTextColor = ThemeWordText.color;
		// The recording marker appears only when the stored record setting is 0 and CmnMng.RecFlag
		// is true; MoveNext hides it under the same test.
		if (PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag) {
			RecObj.enabled = true;
		}

		// キャラクターのランダム決定
		int n = Random.Range(0, Players.Length);
		Charas[0].GetComponent<SpriteRenderer>().sprite = Players[n];
		n = Random.Range(0, Enemys.Length);
		Charas[1].GetComponent<SpriteRenderer>().sprite = Enemys[n];

		int sn = Random.Range(0, SpotColors.Length);
		int sn2 = Random.Range(0, SpotColors.Length);
		// A matching pair is stepped to a neighbour so the two light groups differ; with five
		// colours, 4 and 4 becomes 4 and 3, and 2 and 2 becomes 2 and 3.
		if (sn == sn2) {
			if (sn2 == SpotColors.Length - 1) {
				sn2--;
			} else {
				sn2++;
			}
		}
		for (int i = 0; i < Light0.Length; i++) {
			Light0[i].color = SpotColors[sn];
		}
		for (int i = 0; i < Light1.Length; i++) {
			Light1[i].color = SpotColors[sn2];
		}

		// Tracksの決定
		n = Random.Range(0, DataMng.tracks.Length);
		// The same index n picks the clip, is passed to the result scene and sets the track's
		// tempo entry, and Init is called only after all three are in place.
		trackMng.audioSource.clip = DataMng.tracks[n];
		ResultMng.tNo = n;
		trackMng.no = n;
		trackMng.Init();
	}

	public void Init(int no) {
		// イントロ
		if (no == 1) {
			iTween.MoveTo(Stages[0], iTween.Hash("x", 0, "time", Music.MusicTimeUnit * 8, "easeType", "linear"));
			iTween.MoveTo(Stages[1], iTween.Hash("x", 0, "time", Music.MusicTimeUnit * 8, "easeType", "linear"));
			iTween.ScaleTo(Crowds[0], iTween.Hash("y", 1, "time", Music.MusicTimeUnit * 8, "easeType", "linear"));
			iTween.ScaleTo(Speakers, iTween.Hash("y", 1, "time", Music.MusicTimeUnit * 8, "easeType", "linear"));

			// キャラ指定
			// In max-character mode the character count is rolled between 2 and 5 once, before the
			// themes are drawn, so the themes and the balloons come from the same list.
			if (maxChrFlag) {
				ChrCnt = Random.Range(2, 6);
			}
			for (int i = 0; i < ThemeNo.Length; i++) {
				// Each theme index is drawn from the list named "Chara" plus ChrCnt, and its "k"
				// field is parsed into KindNo for BaloonCtr's range search.
				ThemeNo[i] = Random.Range(0, WordDb.json["Chara" + ChrCnt].Count - 1);
				// ThemeNoの格納と一緒にKindNoも
				KindNo[i] = int.Parse((string)WordDb.json["Chara" + ChrCnt][ThemeNo[i]]["k"]);
			}
		}

		// 1ビート目
		if (no == 2) {
			// The text stays hidden until ChangeTheme fills in the first theme.
			ThemeWordText.enabled = false;
			ThemeWordCanvas.enabled = true;
			CharasPosi[0] = Charas[0].transform.position;
			CharasPosi[1] = Charas[1].transform.position;
			// Extra crowd sections rise with the character count: 3 shows Crowds[1], 4 adds
			// Crowds[2] and 5 adds Crowds[3], the last two after a two-unit delay.
			if (ChrCnt >= 3) {
				iTween.ScaleTo(Crowds[1], iTween.Hash("y", 1, "time", Music.MusicTimeUnit * 4, "easeType", "linear"));
			}
			if (ChrCnt >= 4) {
				iTween.ScaleTo(Crowds[2], iTween.Hash("y", 1, "delay", Music.MusicTimeUnit * 2, "time", Music.MusicTimeUnit * 4, "easeType", "linear"));
			}
			if (ChrCnt >= 5) {
				iTween.ScaleTo(Crowds[3], iTween.Hash("y", 1, "delay", Music.MusicTimeUnit * 2, "time", Music.MusicTimeUnit * 4, "easeType", "linear"));
			}
		}

		// 4ビートの2
		if (no == 3) {
			// Setting startFlag ends the intro stage; the round starts in the "Memorize" turn.
			startFlag = true;
			CmnMng.processFlag = false;
			turn = "Memorize";
		}
	}

	/// <summary>
	/// Each call before all questions are shown displays the next theme, its "t" text over a
	/// smaller "r" line, and advances QueCnt. The call after that switches to "Interval" and shows
	/// the first countdown number. With GmQueCnt 3, calls one to three show themes and call four
	/// shows "4".
	/// </summary>
	public void ChangeTheme() {
		if (QueCnt != DataMng.GmQueCnt) {
			ThemeWordText.text = (string)WordDb.json["Chara" + ChrCnt][ThemeNo[QueCnt]]["t"] + "\n<size=40>" + (string)WordDb.json["Chara" + ChrCnt][ThemeNo[QueCnt]]["r"] + "</size>";
			QueCnt++;
			ThemeWordText.enabled = true;
		}
		else {
			turn = "Interval";
			InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[9];
			ThemeWordText.text = (IntervalNum - IntervalCnt).ToString();
			IntervalCnt++;
		}
	}

	/// <summary>
	/// Continuing the countdown from ChangeTheme, calls show 3, 2 and 1; the call that shows 1
	/// brings IntervalCnt to 4 and sets turn to "Answer".
	/// </summary>
	public void IntervalCtr() {
		ThemeWordText.text = (IntervalNum - IntervalCnt).ToString();
		IntervalCnt++;
		if (IntervalNum == IntervalCnt) {
			turn = "Answer";
		}
	}

	/// <summary>
	/// The question asked is ThemeNo[Score], so a new question is reached only after a correct
	/// answer or a skip raises Score. AnsCnt counts balloon rounds separately. The board shows
	/// Score + 1 over GmQueCnt, such as "1/3" at the start.
	/// </summary>
	public void BaloonCtr() {
		AnsCnt++;

		ThemeWordCanvas.enabled = false;
		ThemeWordText.text = " " + (Score + 1) + "<size= 39>/" + DataMng.GmQueCnt + "</size>";
		ThemeWordCanvas.enabled = true;
		InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[10];

		// Item buttons are re-evaluated here because the turn is now known.
		ItemBtnCtr();

		// キャラクター毎にシャッフル時の合計ループ数を変更
		int min = System.Array.IndexOf(WordDb.chrAllList[ChrCnt][0], KindNo[Score].ToString());
		int max = System.Array.LastIndexOf(WordDb.chrAllList[ChrCnt][0], KindNo[Score].ToString());
		int mid = min + ((max - min) / 2);
		int minr, maxr;
		// Example: with min 10, max 20 and mid 15, a theme at 12 draws from 13 to 20, and a theme at
		// 17 draws from 10 to 16. The theme's own index is never drawn.
		if (ThemeNo[Score] <= mid) {
			minr = ThemeNo[Score] + 1;
			maxr = max + 1;
		}
		else {
			minr = min;
			maxr = ThemeNo[Score];
		}
		// Random.Range with int bounds excludes the upper bound, which is why the lower half uses
		// max + 1 so that max itself can be drawn.
		int right = Random.Range(minr, maxr);
		int[] ans = new int[4] {
			right,
			Random.Range(0, WordDb.json["Chara" + ChrCnt].Count - 1),
			Random.Range(0, WordDb.json["Chara" + ChrCnt].Count - 1),
			Random.Range(0, WordDb.json["Chara" + ChrCnt].Count - 1)
		};

		// Fisher–Yates shuffle（フィッシャー–イェーツのシャッフル）
		System.Random rng = new System.Random();
		int n = ans.Length;
		while (n > 1) {
			n--;
			int k = rng.Next(n + 1);
			int val = ans[k];
			ans[k] = ans[n];
			ans[n] = val;
		}

		// Slots 0 and 2 land in the left half, from 108 to 50 short of centre, and slots 1 and 3
		// in the right half, from 50 past centre to 108 short of the edge. Height comes from
		// UiMng.Blnvp per slot.
		for (int i = 0; i < 4; i++) {
			var obj = Instantiate(AnswerObj);
			wordMng = obj.GetComponent<WordMngFls>();
			wordMng.manage = this;
			wordMng.trackMng = trackMng;
			wordMng.No = ans[i];

			var btn = wordMng.Btn;
			Vector2 btnpos = new Vector2(0, 0);
			if (i == 0 || i == 2) {
				btnpos.x = Random.Range(108, CameraSetting.targetWidth / 2 - 50);
			}
			else {
				btnpos.x = Random.Range(CameraSetting.targetWidth / 2 + 50, CameraSetting.targetWidth - 108);
			}
			btnpos.y = UiMng.Blnvp[i];
			btn.GetComponent<RectTransform>().anchoredPosition = new Vector2(btnpos.x, btnpos.y);
			// Balloons right of UiMng.Blnrp are mirrored, and their text is mirrored as well.
			if (btnpos.x > UiMng.Blnrp) {
				btn.GetComponent<RectTransform>().transform.localScale = new Vector3(-1f, 1f, 1f);
				var btntext = wordMng.BtnText;
				btntext.GetComponent<RectTransform>().transform.localScale = new Vector3(-1f, 1f, 1f);
			}
			// manage, trackMng and No are set before wordMng.Init runs for each balloon.
			obj.transform.parent = this.gameObject.transform;
			wordMng.Init();
		}
	}

	public void BaloonDisable() {
		StartCoroutine("BaloonDisableCtr");
	}

	/// <summary>
	/// For each balloon with a running tween, the tween is destroyed and a frame passes before
	/// DisableCtr, because Destroy takes effect at the end of the frame. The null check after the
	/// wait covers balloons destroyed meanwhile.
	/// </summary>
	IEnumerator BaloonDisableCtr() {
		if (GameObject.FindGameObjectsWithTag("Baloon") != null) {
			GameObject[] bloons = GameObject.FindGameObjectsWithTag("Baloon");
			for (int i = 0; i < bloons.Length; i++) {
				if (bloons[i].GetComponent<iTween>() != null) {
					Destroy(bloons[i].GetComponent<iTween>());
					yield return new WaitForEndOfFrame();
				}
				if (bloons[i] != null) {
					bloons[i].GetComponent<WordMngFls>().DisableCtr();
				}
			}
		}
	}

	/// <summary>
	/// Snaps the crowd back to y 0 and the speaker parts back to scale 1, undoing CrowdDownCtr. On
	/// beats 0 and 2 spotlight 0 is lit, and the characters shift 0.2 in opposite directions; on
	/// other beats both the light and the shift are swapped.
	/// </summary>
	public void CrowdUpCtr() {
		Vector3 posi = CrowdsObj.transform.position;
		CrowdsObj.transform.position = new Vector3(posi.x, 0, posi.z);
		for (int i = 0; i < SpeakerInside.Length; i++) {
			SpeakerInside[i].transform.localScale = new Vector3(1f, 1f, 1f);
		}

		if (Music.Just.Beat == 0 || Music.Just.Beat == 2) {
			SpotLights[0].SetActive(true);
			SpotLights[1].SetActive(false);
			Charas[0].transform.position = new Vector3(CharasPosi[0].x + 0.2f, CharasPosi[0].y, CharasPosi[0].z);
			Charas[1].transform.position = new Vector3(CharasPosi[1].x - 0.2f, CharasPosi[1].y, CharasPosi[1].z);
		}
		else {
			SpotLights[0].SetActive(false);
			SpotLights[1].SetActive(true);
			Charas[0].transform.position = new Vector3(CharasPosi[0].x - 0.2f, CharasPosi[0].y, CharasPosi[0].z);
			Charas[1].transform.position = new Vector3(CharasPosi[1].x + 0.2f, CharasPosi[1].y, CharasPosi[1].z);
		}
	}

	/// <summary>
	/// Sinks the crowd to y -0.1 and shrinks the four speaker parts to 0.9 over three time units,
	/// ready for CrowdUpCtr to snap them back; SpeakerInside needs at least four entries.
	/// </summary>
	public void CrowdDownCtr() {
		iTween.MoveTo(CrowdsObj, iTween.Hash("y", -0.1f, "time", Music.MusicTimeUnit * 3, "easeType", "linear"));
		iTween.ScaleTo(SpeakerInside[0], iTween.Hash("x", 0.9f, "y", 0.9f, "time", Music.MusicTimeUnit * 3, "easeType", "linear"));
		iTween.ScaleTo(SpeakerInside[1], iTween.Hash("x", 0.9f, "y", 0.9f, "time", Music.MusicTimeUnit * 3, "easeType", "linear"));
		iTween.ScaleTo(SpeakerInside[2], iTween.Hash("x", 0.9f, "y", 0.9f, "time", Music.MusicTimeUnit * 3, "easeType", "linear"));
		iTween.ScaleTo(SpeakerInside[3], iTween.Hash("x", 0.9f, "y", 0.9f, "time", Music.MusicTimeUnit * 3, "easeType", "linear"));
	}

	/// <summary>
	/// Button i is priced at ItemCoin[3 + i], so only two buttons fit the price table. A button is
	/// greyed out and its collider disabled when coins are short or the turn is not "Answer". With
	/// 150 coins during "Answer", button 0 is enabled and button 1 is disabled.
	/// </summary>
	public void ItemBtnCtr() {
		int no = 3;
		for (int i = 0; i < ItemBtns.Length; i++) {
			if (Coin < ItemCoin[no] || turn != "Answer") {
				ItemBtns[i].GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
				ItemBtns[i].GetComponent<BoxCollider2D>().enabled = false;
			}
			else {
				ItemBtns[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1.0f);
				ItemBtns[i].GetComponent<BoxCollider2D>().enabled = true;
			}
			no++;
		}
	}

	/// <summary>
	/// Deducts the price, saves it and redraws the digits the same way Awake does. The balance test
	/// lives in ItemBtnCtr, which enables only buttons that are affordable. Item 3 extends and item
	/// 4 skips.
	/// </summary>
	public void ItemUse(int no) {
		Coin -= ItemCoin[no];
		// 保存
		ZPlayerPrefs.SetInt("recCoinCnt", Coin);
		float x = CdPosi.x + (0.16f * (Coin.ToString().Length - 1));
		CoinDig.transform.position = new Vector3(x, CdPosi.y, CdPosi.z);
		// カレンシーの表示
		Functions.DispNumber(Coin, 5, CoinDigs, null, UiMng.smlNums);

		if (no == 3) {
			StartCoroutine("ItemExtend");
		}
		if (no == 4) {
			ItemSkip();
		}
	}

	/// <summary>
	/// Sets extendFlag, stops each balloon's tween and calls its DispCtr. The final lines force
	/// button 0 off after ItemBtnCtr, which would otherwise re-enable it while coins remain.
	/// </summary>
	IEnumerator ItemExtend() {
		extendFlag = true;
		if (GameObject.FindGameObjectsWithTag("Baloon") != null) {
			GameObject[] bloons = GameObject.FindGameObjectsWithTag("Baloon");
			for (int i = 0; i < bloons.Length; i++) {
				if (bloons[i] != null && bloons[i].GetComponent<iTween>() != null) {
					Destroy(bloons[i].GetComponent<iTween>());
					yield return new WaitForEndOfFrame();
				}
				if (bloons[i] != null) {
					bloons[i].GetComponent<WordMngFls>().DispCtr();
				}
			}
		}
		ItemBtnCtr();
		ItemBtns[0].GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
		ItemBtns[0].GetComponent<BoxCollider2D>().enabled = false;
	}

	/// <summary>
	/// A skip counts as a correct answer: both buttons are disabled and Score rises. On the last
	/// question clearFlag is set before RightInfo, so RightInfo chains to GameOver. The effect
	/// sound plays only when the sound setting is 0.
	/// </summary>
	private void ItemSkip() {
		ItemBtns[0].GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
		ItemBtns[0].GetComponent<BoxCollider2D>().enabled = false;
		ItemBtns[1].GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
		ItemBtns[1].GetComponent<BoxCollider2D>().enabled = false;

		if (PlayerPrefs.GetInt("setSoundFlag") == 0) {
			SoundMng.gmEffect[0].Play();
		}
		Score++;
		if (DataMng.GmQueCnt == Score) {
			startFlag = false;
			clearFlag = true;
			CmnMng.processFlag = true;
		}
		RightInfo();
		if (GameObject.FindGameObjectsWithTag("Baloon") != null) {
			GameObject[] bloons = GameObject.FindGameObjectsWithTag("Baloon");
			for (int i = 0; i < bloons.Length; i++) {
				// effectiveFlag is cleared before DisableCtr on every balloon.
				bloons[i].GetComponent<WordMngFls>().effectiveFlag = false;
				bloons[i].GetComponent<WordMngFls>().DisableCtr();
			}
		}
	}

	/// <summary>
	/// Steps the intro board: odd steps fade it out and even steps swap the sprite and show it at
	/// once. The step 1 fade lasts one beat, 60 divided by the track's BPM.
	/// </summary>
	public void FirstInfo(int no) {
		switch (no) {
			case 1:
				iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", 60 / DataMng.bpms[trackMng.no], "easeType", "linear"));
				break;
			case 2:
				InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[2];
				iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
				break;
			case 3:
				iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", Music.MusicTimeUnit * 2, "easeType", "linear"));
				break;
			case 4:
				InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[3];
				iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
				break;
			case 5:
				iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", Music.MusicTimeUnit * 2, "easeType", "linear"));
				break;
			case 6:
				InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[8];
				iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
				break;
		}
	}

	/// <summary>
	/// Shows a random success sprite with both spotlights on, fades it out after six units, then
	/// calls RightInfoEnd, or GameOver when clearFlag is already set. The remaining balloons are
	/// destroyed.
	/// </summary>
	public void RightInfo() {
		iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", 0));
		InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsRight[Random.Range(0, BrdTextsRight.Length)];
		SpotLights[0].SetActive(true);
		SpotLights[1].SetActive(true);
		iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));

		string endName = "RightInfoEnd";
		if (clearFlag) {
			endName = "GameOver";
		}

		iTween.ColorTo(InfoText, iTween.Hash("a", 0, "delay", Music.MusicTimeUnit * 6, "time", Music.MusicTimeUnit * 2, "oncompletetarget", this.gameObject, "oncomplete", endName, "easeType", "linear"));

		if (GameObject.FindGameObjectsWithTag("Baloon") != null) {
			GameObject[] bloons = GameObject.FindGameObjectsWithTag("Baloon");
			for (int i = 0; i < bloons.Length; i++) {
				if (bloons[i] != null) {
					Destroy(bloons[i]);
				}
			}
		}
	}

	/// <summary>
	/// Restores the same board sprite BaloonCtr shows during answering.
	/// </summary>
	void RightInfoEnd() {
		InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[10];
		iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
	}

	/// <summary>
	/// iTween.Stop cancels any fade still running on the board before the wrong-answer sprite is
	/// shown. SpotLights[2] flashes and fades over four units, and the board's fade always ends in
	/// GameOver.
	/// </summary>
	public void WrongInfo() {
		ItemBtns[0].GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
		ItemBtns[0].GetComponent<BoxCollider2D>().enabled = false;
		ItemBtns[1].GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
		ItemBtns[1].GetComponent<BoxCollider2D>().enabled = false;

		iTween.Stop(InfoText);
		iTween.ColorTo(InfoText, iTween.Hash("a", 0, "time", 0));
		SpotLights[2].SetActive(true);
		iTween.ColorTo(SpotLights[2], iTween.Hash("a", 1f, "time", 0));
		iTween.ColorTo(SpotLights[2], iTween.Hash("a", 0, "delay", Music.MusicTimeUnit * 2, "time", Music.MusicTimeUnit * 4, "easeType", "linear"));
		InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[6];
		iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
		iTween.ColorTo(InfoText, iTween.Hash("a", 0, "delay", Music.MusicTimeUnit * 6, "time", Music.MusicTimeUnit * 2, "oncompletetarget", this.gameObject, "oncomplete", "GameOver", "easeType", "linear"));
		if (GameObject.FindGameObjectsWithTag("Baloon") != null) {
			GameObject[] bloons = GameObject.FindGameObjectsWithTag("Baloon");
			for (int i = 0; i < bloons.Length; i++) {
				if (bloons[i] != null) {
					Destroy(bloons[i]);
				}
			}
		}
	}

	void WrongInfoEnd() {
		SpotLights[2].SetActive(false);
		InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[0];
		iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
	}

	/// <summary>
	/// Fades the stage over 16 units and fades the logo in after 8 units. The audio fade's
	/// completion calls MoveNext. DisableObj entries from index 3 fade here, and entry 1 fades in
	/// MoveNext.
	/// </summary>
	public void GameOver() {
		float fTime = Music.MusicTimeUnit * 16;
		float fTime2 = Music.MusicTimeUnit * 8;

		InfoText.GetComponent<SpriteRenderer>().sprite = BrdTextsInfo[7];
		iTween.ColorTo(InfoText, iTween.Hash("a", 1, "time", 0));
		iTween.AudioTo(TrackMngObj, iTween.Hash("volume", 0, "time", fTime, "oncompletetarget", this.gameObject, "oncomplete", "MoveNext", "easeType", "linear"));
		iTween.ColorTo(SpotLights[0], iTween.Hash("a", 0, "time", fTime, "easeType", "linear"));
		iTween.ColorTo(SpotLights[1], iTween.Hash("a", 0, "time", fTime, "easeType", "linear"));
		iTween.MoveTo(CrowdsObj, iTween.Hash("y", -0.1f, "time", fTime, "easeType", "linear"));
		iTween.ScaleTo(Crowds[0], iTween.Hash("y", 0, "time", fTime, "easeType", "linear"));
		iTween.ScaleTo(Speakers, iTween.Hash("y", 0, "time", fTime, "easeType", "linear"));
		for (int i = 3; i < DisableObj.Length; i++) {
			iTween.ColorTo(DisableObj[i], iTween.Hash("a", 0, "time", fTime, "easeType", "linear"));
		}
		iTween.ColorTo(AppLogo, iTween.Hash("a", 1f, "delay", fTime2, "time", fTime, "easeType", "linear"));
		// Drives ChangeColor from 255 down to 0 over the same span, fading the theme board.
		iTween.ValueTo(gameObject, iTween.Hash("time", fTime, "from", 255, "to", 0, "onupdate", "ChangeColor", "easeType", "linear"));
	}

	/// <summary>
	/// The cached colours from Awake keep their RGB, so only alpha changes; the float is truncated
	/// to a byte.
	/// </summary>
	public void ChangeColor(float trans) {
		ThemeWordImageColor.a = (byte)trans;
		ThemeWordImage.color = ThemeWordImageColor;
		ThemeWordTextColor.a = (byte)trans;
		ThemeWordText.color = ThemeWordTextColor;
	}

	/// <summary>
	/// Hides banner ads and fades DisableObj[1], then waits 1.2 s. Recording stops under the same
	/// settings test Awake used. After another 0.4 s the result scene is created as a child and
	/// linked back to this object.
	/// </summary>
	IEnumerator MoveNext() {
		ADGUnitySDK_BN.hideADG();
		CmnMng.AdMobHide("BN");
		iTween.ColorTo(DisableObj[1], iTween.Hash("a", 0, "time", 1.0f, "easeType", "linear"));
		yield return new WaitForSeconds(1.2f);
		ThemeWordCanvas.enabled = false;
		if (PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag) {
			RecObj.enabled = false;
			if (PlayerPrefs.GetInt("setFaceFlag") == 0 && CmnMng.FaceFlag) {
				Everyplay.FaceCamStopSession();
			}
			Everyplay.StopRecording();
		}
		yield return new WaitForSeconds(0.4f);
		var result = Instantiate(ResultScene);
		result.GetComponent<ResultMng>().parent = this.gameObject;
		result.transform.parent = this.gameObject.transform;
	}

	/// <summary>
	/// Clears CmnMng.processFlag, which Init step 3 unsets and a clear sets, so it does not stay
	/// set once this manager is destroyed.
	/// </summary>
	void OnDestroy() {
		CmnMng.processFlag = false;
	}
}
