/*
 * Drives the start screen in Unity. Awake registers this instance with CmnMng and PurchaseMng,
 * lays out the coin and best-score digits, refreshes the battle character buttons, starts music
 * and the OutAd download, and hides the NoAds and Restore buttons when setNoAdsFlag is 1. Update
 * polls CmnMng flags every frame to show the reward badge and to enable or dim the free-coin
 * button. A purchase starts in IapOnClick, which shows a pulsing loading overlay and passes the id
 * to PurchaseMng, and ends in PurchaseEnd, which credits coins and clears the overlay and
 * CmnMng.processFlag. A rewarded video starts in FreeCoinCtr, and RewardCtr counts the coins up
 * through the CoinPlus coroutine. The static QueCnt, howtoContent and OutAd fields are shared by
 * every instance.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;


public class StartMng : MonoBehaviour {

	public GameObject CoinDig;
	public SpriteRenderer[] CoinDigs;
	public GameObject BestDig;
	public SpriteRenderer[] BestDigs;
	public SpriteRenderer Copyright;

	public GameObject NoAdsBtn;
	public GameObject RestoreBtn;

	public GameObject LoadingObj;
	public UnityEngine.UI.Image LoadingImg;
	public Color32 LoadingImgColor;

	public Canvas StoreCvs;

	public GameObject[] CharBtnsFls;
	public GameObject[] CharBtnsBtl;

	public GameObject[] TopBtns;
	public GameObject[] BotBtns;
	public SpriteRenderer[] QueDigs;
	public Sprite[] QueNums;
	/// <summary>
	/// Indexed by DataMng.charNoFls, so that value must stay below 6; the "First" load fills
	/// indices 2 to 5 only.
	/// </summary>
	public static int[] QueCnt = new int[6];

	public GameObject EarnObj;
	public GameObject EarnDig;
	public SpriteRenderer[] EarnDigs;

	/// <summary>
	/// HowtoShowCtr sets 0 for the menu, and HowtoPageCtr acts only on 1, 2 or 3, which select
	/// HowtoSprite1 to HowtoSprite3.
	/// </summary>
	public static int howtoContent;
	private int howtoPage;
	public GameObject HowtoModal;
	public GameObject HowtoBackBtn;
	public GameObject HowtoMenus;
	public GameObject HowtoArrows;
	public SpriteRenderer HowtoCont;
	public Sprite[] HowtoSprite0;
	public Sprite[] HowtoSprite1;
	public Sprite[] HowtoSprite2;
	public Sprite[] HowtoSprite3;

	public GameObject OutAdObj;
	/// <summary>
	/// OutAd picks OutAdNo from 0 to OutAdUrl.Length - 1, so OutAdUrl must be assigned before Awake
	/// starts that coroutine.
	/// </summary>
	public static int OutAdNo;
	public static bool OutAdFlag;
	public static string[] OutAdUrl;
	public static Sprite[] OutAdImg;

	public GameObject RakutenObj;
	public SpriteRenderer RakutenBadge;

	public GameObject[] FreeCoinBtn;
	/// <summary>
	/// Counts FreeCoinCtr calls.
	/// </summary>
	public int videoCnt;

	void Awake()
	{
		// CmnMng and PurchaseMng reach this screen through these static references.
		CmnMng.startMng = this;
		DigCtr();
		CharChangeBtl();
		// Captured once, so IapOnClick can reset the loading image to this color after ChangeColor
		// has faded its alpha.
		LoadingImgColor = LoadingImg.color;
		PurchaseMng.startMng = this;
		// Music plays when setMusicFlag is 0, which is also what GetInt returns for a missing key.
		if (PlayerPrefs.GetInt("setMusicFlag")==0) BgmPlay();
		RestoreBtn.SetActive(false);
		// Restore is always hidden first, and a recorded NoAds purchase then hides NoAds as well.
		if (ZPlayerPrefs.GetInt("setNoAdsFlag") == 1) {NoAdsBtnCtr();}
		// The store UI scales against the camera's target width and a fixed height of 960.
		StoreCvs.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(CameraSetting.targetWidth,960);
		StartCoroutine("OutAd");
	}

	void Update()
	{
		// Polled each frame; the badge shows while GetUnclaimedAchievementCount is above 0.
		if (CmnMng.RakutenInit)
		{
			if (!RakutenObj.activeSelf) {RakutenObj.SetActive(true);}
			if (SessionM.GetInstance().GetUnclaimedAchievementCount() > 0) {RakutenBadge.enabled = true;}
			else {RakutenBadge.enabled = false;}			
		}

		// Only FreeCoinBtn[0] takes clicks. Both sprites are fully opaque when a video can play
		// and at 40% alpha otherwise, so the array needs at least two entries.
		if (CmnMng.AdStirVideoCanPlay)
		{
			FreeCoinBtn[0].GetComponent<BoxCollider2D>().enabled = true;
			FreeCoinBtn[0].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
			FreeCoinBtn[1].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			FreeCoinBtn[0].GetComponent<BoxCollider2D>().enabled = false;
			FreeCoinBtn[0].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.4f);
			FreeCoinBtn[1].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.4f);
		}
	}

	public void DigCtr()
	{
		int coin = ZPlayerPrefs.GetInt("recCoinCnt");
		int best = PlayerPrefs.GetInt("recBestScr");
		Vector3 pos = CoinDig.transform.position;
		// Each extra digit moves an anchor right, by 0.16 for coins and 0.18 for the best score,
		// so 1234 coins shift by 0.48. The offsets are added to the current positions, so every
		// call moves the anchors again.
		pos.x += 0.16f * (coin.ToString().Length-1);
		CoinDig.transform.position = pos;
		pos = BestDig.transform.position;
		pos.x += 0.18f * (best.ToString().Length-1);
		BestDig.transform.position = pos;
		Functions.DispNumber(coin, 5, CoinDigs, null, UiMng.smlNums);
		Functions.DispNumber(best, 7, BestDigs, null, UiMng.bigNums);
	}

	public void CharChangeBtl()
	{
		// Indices 0 and 1 are skipped; only buttons from index 2 get ColorCtr.
		for(int i=2; i<CharBtnsBtl.Length; i++)
		{
			CharBtnsBtl[i].GetComponent<StartMenu>().ColorCtr();
		}
	}

	public void CharChangeFls()
	{
		for(int i=2; i<CharBtnsFls.Length; i++)
		{
			CharBtnsFls[i].GetComponent<StartMenu>().ColorCtr();
		}
		// Adding 0 re-clamps and redraws the queue count for the newly chosen character.
		QueCntCtr(0, "Change");
	}

	/// <summary>
	/// Sets the current character's queue count and which TopBtns and BotBtns show. "First" reloads
	/// the counts from the recQueCnt keys; any other name adds no, caps the result at the saved
	/// maximum and raises it to 4 if it falls below that.
	/// </summary>
	public void QueCntCtr(int no, string name)
	{
		int chrNo = DataMng.charNoFls;
		if (name == "First")
		{
			for(int i=2; i<QueCnt.Length; i++)
			{
				QueCnt[i] = PlayerPrefs.GetInt("recQueCnt"+i);
			}			
		}
		else
		{
			// For example, with a saved maximum of 30, a count of 28 and no = 5, the sum of 33 is
			// capped to 30.
			QueCnt[chrNo] += no;
			if (QueCnt[chrNo] > PlayerPrefs.GetInt("recQueCnt"+chrNo))
			{
				QueCnt[chrNo] = PlayerPrefs.GetInt("recQueCnt"+chrNo);
			}
			else if (QueCnt[chrNo] < 4)
			{
				QueCnt[chrNo] = 4;
			}
		}
		for(int i=0; i<3; i++)
		{
			TopBtns[i].SetActive(false);
			BotBtns[i].SetActive(false);
		}
		// With a saved maximum of exactly 4, every button stays hidden. Otherwise sa is how far
		// the count sits below the saved maximum.
		if (PlayerPrefs.GetInt("recQueCnt"+chrNo) != 4)
		{
			int sa = PlayerPrefs.GetInt("recQueCnt"+chrNo) - QueCnt[chrNo];
			// Buttons at index 1 and 2 follow digit comparisons between the maximum and the count.
			// For example, a maximum of 250 and a count of 180 differ in both the first and second
			// digit, so TopBtns and BotBtns 1 and 2 all show.
			if (PlayerPrefs.GetInt("recQueCnt"+chrNo) > 100)
			{
				if (QueCnt[chrNo] > 100)
				{
					if (PlayerPrefs.GetInt("recQueCnt"+chrNo).ToString()[0] != QueCnt[chrNo].ToString()[0])
					{
						TopBtns[1].SetActive(true);
						TopBtns[2].SetActive(true);
					}
					BotBtns[2].SetActive(true);
					if (QueCnt[chrNo] > 10)
					{
						if (PlayerPrefs.GetInt("recQueCnt"+chrNo).ToString()[1] != QueCnt[chrNo].ToString()[1])
						{
							TopBtns[1].SetActive(true);
						}
						BotBtns[1].SetActive(true);
					}
				}
				else
				{
					// A count of 100 or less under a three-digit maximum always shows TopBtns 1
					// and 2; a maximum of 120 with a count of 95 also shows BotBtns[1].
					TopBtns[1].SetActive(true);
					TopBtns[2].SetActive(true);
					if (QueCnt[chrNo] > 10)
					{
						BotBtns[1].SetActive(true);
					}
				}
			}
			else if (PlayerPrefs.GetInt("recQueCnt"+chrNo) > 10)
			{
				// With a two-digit maximum only index 1 can show. A maximum of 45 and a count of
				// 42 share the first digit, so TopBtns[1] stays hidden and BotBtns[1] shows.
				if (QueCnt[chrNo] >= 10)
				{
					if (PlayerPrefs.GetInt("recQueCnt"+chrNo).ToString()[0] != QueCnt[chrNo].ToString()[0])
					{
						TopBtns[1].SetActive(true);
					}
					BotBtns[1].SetActive(true);
				}
				else
				{
					TopBtns[1].SetActive(true);
				}
			}

			// sa is never negative here, so BotBtns[0] shows until the count reaches the floor of
			// 4, while a count at the maximum hides every TopBtns entry.
			if (sa > 0) {TopBtns[0].SetActive(true);}	
			if (-sa <= 0) {BotBtns[0].SetActive(true);}

			if (sa == 0)
			{
				TopBtns[0].SetActive(false);
				TopBtns[1].SetActive(false);
				TopBtns[2].SetActive(false);
			}

			if (QueCnt[chrNo] == 4) {BotBtns[0].SetActive(false);}
		}
		// The clamped count goes to DataMng as GmQueCnt and is drawn with DispNumberZero across
		// three QueDigs.
		DataMng.GmQueCnt = QueCnt[chrNo];
		Functions.DispNumberZero(QueCnt[chrNo], 3, QueDigs, null, QueNums);
	}

	/// <summary>
	/// Opens the guide on its menu page: content 0, the first HowtoSprite0 image, and no back
	/// button or arrows.
	/// </summary>
	public void HowtoShowCtr()
	{
		howtoContent = 0;
		howtoPage = 0;
		HowtoBackBtn.SetActive(false);
		HowtoMenus.SetActive(true);
		HowtoArrows.SetActive(false);
		HowtoCont.sprite = HowtoSprite0[0];
		HowtoModal.SetActive(true);
	}

	/// <summary>
	/// no == 0 opens the current content at page 0 and swaps the menus for the back button and
	/// arrows; content 0 changes nothing there. Any other no steps the page within that content's
	/// sprite set.
	/// </summary>
	public void HowtoPageCtr(int no)
	{
		if (no == 0)
		{
			howtoPage = 0;
			if (howtoContent == 1)
			{
				HowtoBackBtn.SetActive(true);
				HowtoMenus.SetActive(false);
				HowtoArrows.SetActive(true);
				HowtoCont.sprite = HowtoSprite1[0];				
			}
			else if (howtoContent == 2)
			{
				HowtoBackBtn.SetActive(true);
				HowtoMenus.SetActive(false);
				HowtoArrows.SetActive(true);
				HowtoCont.sprite = HowtoSprite2[0];				
			}
			else if (howtoContent == 3)
			{
				HowtoBackBtn.SetActive(true);
				HowtoMenus.SetActive(false);
				HowtoArrows.SetActive(true);
				HowtoCont.sprite = HowtoSprite3[0];				
			}
		}
		else
		{
			// Out-of-range pages snap to the far end instead of wrapping by remainder. With 5
			// sprites, page 0 and no = -1 gives 4, and page 4 and no = 3 gives 0.
			howtoPage += no;
			if (howtoContent == 1)
			{
				if (howtoPage < 0) {howtoPage = HowtoSprite1.Length - 1;}
				if (howtoPage >= HowtoSprite1.Length) {howtoPage = 0;}
				HowtoCont.sprite = HowtoSprite1[howtoPage];	
			}
			else if (howtoContent == 2)
			{
				if (howtoPage < 0) {howtoPage = HowtoSprite2.Length - 1;}
				if (howtoPage >= HowtoSprite2.Length) {howtoPage = 0;}
				HowtoCont.sprite = HowtoSprite2[howtoPage];	
			}
			else if (howtoContent == 3)
			{
				if (howtoPage < 0) {howtoPage = HowtoSprite3.Length - 1;}
				if (howtoPage >= HowtoSprite3.Length) {howtoPage = 0;}
				HowtoCont.sprite = HowtoSprite3[howtoPage];	
			}
		}
	}

	private void NoAdsBtnCtr()
	{
		NoAdsBtn.SetActive(false);
		RestoreBtn.SetActive(false);
	}

	public void BgmPlay()
	{
		gameObject.GetComponent<AudioSource>().Play();
		// The two-second linear fade only raises the volume, so it starts from whatever volume the
		// source already has.
		iTween.AudioTo(gameObject,iTween.Hash("volume",1,"time",2f,"easeType","linear"));
	}
	public void BgmStop()
	{
		// iTween calls BgmStopEnd by name once the half-second fade ends; if it is renamed, the
		// source keeps playing silently.
		iTween.AudioTo(gameObject,iTween.Hash("volume",0,"time",0.5f,"oncomplete","BgmStopEnd","easeType","linear"));
	}
	private void BgmStopEnd()
	{
		gameObject.GetComponent<AudioSource>().Stop();
	}

	public void CopyrightCtr(bool flag)
	{
		Copyright.enabled = flag;
		OutAdObj.SetActive(flag);
	}

	/// <summary>
	/// Counts earn into the displayed coin total. While earn is above 20 each 0.02 s tick moves 10,
	/// and after that it moves 1, so 45 takes three tens and then 15 single steps.
	/// </summary>
	private IEnumerator CoinPlus(int earn)
	{
		int coin = ZPlayerPrefs.GetInt("recCoinCnt");
		int length = coin.ToString().Length;
		Vector3[] p = new Vector3[2];
		p[0] = CoinDig.transform.position;
		// The earned-amount label sits 0.3 right of the coin anchor, plus 0.16 for each extra
		// digit of earn.
		float X = p[0].x + 0.3f + 0.16f * (earn.ToString().Length-1);
		EarnObj.transform.position = new Vector3(X,EarnObj.transform.position.y,EarnObj.transform.position.z);
		p[1] = EarnDig.transform.position;
		X = p[1].x + 0.16f * (earn.ToString().Length-1);
		EarnDig.transform.position = new Vector3(X,p[1].y,p[1].z);
		Functions.DispNumber(earn, 5, EarnDigs, null, UiMng.smlNums);
		EarnObj.SetActive(true);
		yield return new WaitForSeconds(1f);
		while (true)
		{
			if (earn > 0)
			{
				if (earn > 20) {earn -= 10;coin += 10;}
				else {earn--; coin++;}
				// When the total gains a digit, the coin anchor is set to its starting x plus
				// 0.16, and length then tracks the new width.
				if (coin.ToString().Length > length) {X = p[0].x + 0.16f; CoinDig.transform.position = new Vector3(X,p[0].y,p[0].z); length = coin.ToString().Length;}
				// The earn digits move back toward their base position as earn loses digits.
				X = p[1].x + 0.16f * (earn.ToString().Length-1);
				EarnDig.transform.position = new Vector3(X,p[1].y,p[1].z);
				Functions.DispNumber(coin, 5, CoinDigs, null, UiMng.smlNums);
				Functions.DispNumber(earn, 5, EarnDigs, null, UiMng.smlNums);
				yield return new WaitForSeconds(0.02f);
			}
			else {break;}
		}
		yield return new WaitForSeconds(1f);
		// The new total is saved only here, after the count-up and one more second.
		ZPlayerPrefs.SetInt("recCoinCnt",coin);
		EarnObj.SetActive(false);
	}

	public void IapOnClick(string id)
	{
		CmnMng.processFlag = true;
		LoadingObj.SetActive(true);
		LoadingImg.color = LoadingImgColor;

		// Alpha pulses from 255 to 0 over 3 s after a 0.2 s delay, looping, and each value goes to
		// ChangeColor.
		iTween.ValueTo(
			gameObject
			,iTween.Hash(
				"from",255
				,"to",0.0
				,"delay",0.2
				,"time",3.0
				,"onupdate","ChangeColor"
				,"oncomplete","OnComplete"
				,"loopType","loop"
				,"easeType","linear"
				)
			);

		// The overlay stays up until PurchaseEnd hides it.
		PurchaseMng.Purchase(id);
	}

	public void ChangeColor(float trans)
	{
		// The 0 to 255 value becomes the Color32 alpha through a byte cast that drops the
		// fraction, so 127.6 gives 127.
		LoadingImgColor.a = (byte)trans;
		LoadingImg.color = LoadingImgColor;
	}

	public void PurchaseEnd(string id)
	{
		Debug.Log("PurchaseEnd: "+ id);
		// NoAds success is read from setNoAdsFlag, which must be written before this call; when it
		// is 1, the buttons and the ADG and AdMob banners are hidden.
		if (id == "NoAds") {
			if (ZPlayerPrefs.GetInt("setNoAdsFlag") == 1)
			{
				Debug.Log(id + ": Success");
				NoAdsBtnCtr();
				ADGUnitySDK_BN.hideADG();
				CmnMng.AdMobHide("BN");
			} else {
				Debug.Log(id + ": Failed");
			}
		} else {
			// Any other id counts as a coin purchase; ids other than Coin0 to Coin3 add nothing
			// but still redraw.
			Debug.Log(id + ": Success");
			int coin = 0;
			if(id == "Coin0") {
				coin = 500;
			} else if(id == "Coin1") {
				coin = 2000;
			} else if(id == "Coin2") {
				coin = 5000;
			} else if(id == "Coin3") {
				coin = 10000;
			}
			coin += ZPlayerPrefs.GetInt("recCoinCnt");
			// The coin anchor shifts 0.16 per added digit: 9800 plus 500 gives 10300, one more
			// digit, so the shift is 0.16.
			if (coin.ToString().Length > ZPlayerPrefs.GetInt("recCoinCnt").ToString().Length)
			{
				int add = coin.ToString().Length - ZPlayerPrefs.GetInt("recCoinCnt").ToString().Length;
				Vector3 pos = CoinDig.transform.position;
				pos.x += 0.16f * add;
				CoinDig.transform.position = pos;
			}
			ZPlayerPrefs.SetInt("recCoinCnt",coin);
			Functions.DispNumber(coin, 5, CoinDigs, null, UiMng.smlNums);
		}
		// Both branches clear processFlag and the loading overlay, including a failed NoAds
		// purchase.
		CmnMng.processFlag = false;
		LoadingObj.SetActive(false);
	}

	public void FreeCoinCtr()
	{
		// Each video mutes the music while setSoundFlag is 0; RewardCtr turns it back up.
		if (PlayerPrefs.GetInt("setSoundFlag")==0) {GetComponent<AudioSource>().volume = 0;}
		videoCnt++;
		AdstirVideoReward.Show(1);
	}

	public void RewardCtr(bool success)
	{
		if(success)
		{
			// Ten coins are counted up by CoinPlus, which is started by name with its argument.
			StartCoroutine("CoinPlus",10);
			// Clearing this flag makes Update dim and disable the free-coin button.
			CmnMng.AdStirVideoCanPlay = false;
		}
		// The volume returns to 1 whether or not the reward succeeded.
		if (PlayerPrefs.GetInt("setSoundFlag")==0) {GetComponent<AudioSource>().volume = 1;}
	}

	private IEnumerator OutAd() {
		OutAdObj.SetActive(false);
		// The image stays hidden unless a download succeeds; with no network the coroutine ends at
		// once.
		if (Application.internetReachability == NetworkReachability.NotReachable) { yield break; }
		// Integer Random.Range excludes the upper bound, so OutAdNo is a valid OutAdUrl index, and
		// it selects which numbered image is fetched.
		OutAdNo = UnityEngine.Random.Range(0, OutAdUrl.Length);
		WWW www = new WWW("https://ads.example/appli/InRhythm/AppImg/"+OutAdNo+".png");
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log (www.error);
		} else {
			string imagePath;
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				// The bytes are written to a per-platform file, in the temporary cache on iOS and
				// in persistent data on Android, and ReadTexture then loads that file.
				File.WriteAllBytes (Application.temporaryCachePath + "/AppImg.png", www.bytes);
				imagePath = Application.temporaryCachePath + "/AppImg.png";
			} else if(Application.platform == RuntimePlatform.Android) {			
				File.WriteAllBytes (Application.persistentDataPath + "/AppImg.png", www.bytes);
				imagePath = Application.persistentDataPath + "/AppImg.png";
			} else {
				File.WriteAllBytes ("/Users/developer/Documents/Unity/INTORHYTHM/AppImg.png", www.bytes);
				imagePath = "/Users/developer/Documents/Unity/INTORHYTHM/AppImg.png";
			}
			Texture2D wwwTexture = www.texture;
			// The width and height come from the WWW texture, and the sprite covers the whole
			// image with a centred pivot at CameraSetting.pixelsToUnits.
			var texture = Functions.ReadTexture(imagePath, wwwTexture.width, wwwTexture.height);
			OutAdObj.GetComponent<SpriteRenderer>().sprite = Sprite.Create(
					texture, 
					new Rect(0f, 0f, wwwTexture.width, wwwTexture.height), 
					new Vector2(0.5f, 0.5f), 
					CameraSetting.pixelsToUnits);
			OutAdObj.SetActive(true);
		}
	}
}
