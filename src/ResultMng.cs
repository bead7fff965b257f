/*
 * Builds the results screen after a Flash or Battle round. Awake works out the coins earned, saves
 * the new total at once and lays out the coin and earn digits, then either runs the ad step or
 * goes straight to Show. Show marks the track as collected, records clears, levels and best
 * scores, and starts coroutines that count the earned coins into the total and, in Battle, count
 * the score up. Update clears CmnMng.processFlag, which the menu buttons check, once both
 * finishFlag entries are set. The review prompt and share presents add 100 coins through
 * PresentReceiver.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using admob;

public class ResultMng : MonoBehaviour {
	public GameObject GameScene,parent;
	public GameObject CoinDig;
	public SpriteRenderer[] CoinDigs;
	public GameObject EarnObj,EarnDig;
	public SpriteRenderer[] EarnDigs;
	public GameObject BestObj;
	public SpriteRenderer[] BestDigs;
    /// <summary>
    /// coin is the total before this screen and earn is what is still to be added. CoinPlus moves
    /// value from earn to coin, so coin + earn always equals the saved total.
    /// </summary>
    int coin,earn,best;
    public Text IndexText,ScrText;
    public SpriteRenderer NewRec;
    public Sprite[] NewRecSp;
    public GameObject RetryBtn,NextBtn,FreeCoin;
    /// <summary>
    /// clearFlag is reset in Awake and presentFlag in Show before each is worked out again.
    /// </summary>
    public static bool presentFlag = false,clearFlag = false,showInterFlag;
    public static int tNo;
    /// <summary>
    /// Reference positions that the digit offsets are measured from: [0] for the coin total, [1]
    /// for the earned amount.
    /// </summary>
    Vector3[] p = new Vector3[2];
    /// <summary>
    /// [0] is set when the coin count-up ends and [1] when the Battle score count-up ends. Update
    /// waits for both.
    /// </summary>
    bool[] finishFlag = new bool[2];
    string alertTitle, alertText;
    string[] alertBtns;

    void Awake(){
        // Title, body and button labels for the review prompt used by ShowAlert.
        alertTitle = "レビューのお願い";
        alertText = "そろそろ韻に慣れてきましたか？\r\nストアのレビューで君のライミングを披露しよう！\r\n★5のお礼に100コインプレゼント！";
        alertBtns = new string[]{"レビュー投稿","絶対しない!!","まだ早い！"};
        DialogManager.Instance.SetLabel(alertBtns[0],alertBtns[2],alertBtns[2]);
        AdMobManager.rsltMng = this;
        clearFlag = false;
        coin = ZPlayerPrefs.GetInt("recCoinCnt");
        if(DataMng.GmMode == "Flash"){
            // Flash pays score times character count, halved by integer division: Score 6 with
            // ChrCnt 5 gives 30 / 2 = 15.
            earn = GmMngFls.Score * GmMngFls.ChrCnt / 2;
            IndexText.text = "FLASH " + DataMng.charNoFls + " CHARS";
            ScrText.text = GmMngFls.Score + "<size=49>/" + DataMng.GmQueCnt + "</size>";
        }
        if(DataMng.GmMode == "Battle"){
            // Battle pays one coin per five GmMng.Chars, truncated: 23 chars gives (int)4.6 = 4.
            earn = (int)(GmMng.Chars / 5f);
            IndexText.text = "BATTLE SCORE";
            ScrText.text = "0";
        }
        // The full total is stored before any animation; the count-up in CoinPlus only changes
        // what is displayed.
        ZPlayerPrefs.SetInt("recCoinCnt",coin + earn);
        if(earn > 0){
            EarnObj.SetActive(true);
        }
        finishFlag[0] = finishFlag[1] = false;
        p[0] = CoinDig.transform.position;
        // EarnObj sits 0.3 to the right of the coin digits, plus 0.16 for each extra digit of the
        // new total. For coin 95 and earn 15 the total is 110, which has three digits, so x =
        // p[0].x + 0.3 + 0.32.
        float x = p[0].x + 0.3f + 0.16f * ((coin + earn).ToString().Length - 1);
        EarnObj.transform.position = new Vector3(x,EarnObj.transform.position.y,EarnObj.transform.position.z);
        p[1] = EarnDig.transform.position;
        // Each number shifts 0.16 for each digit beyond the first, so coin 95 moves the coin
        // digits 0.16 to the right of p[0].
        x = p[0].x + 0.16f * (coin.ToString().Length - 1);
        CoinDig.transform.position = new Vector3(x,p[0].y,p[0].z);
        x = p[1].x + 0.16f * (earn.ToString().Length - 1);
        EarnDig.transform.position = new Vector3(x,p[1].y,p[1].z);
        Functions.DispNumber(coin,5,CoinDigs,null,UiMng.smlNums);
        Functions.DispNumber(earn,5,EarnDigs,null,UiMng.smlNums);
        // Without the no-ads setting, AdCtr runs first. It calls Show itself on every path except
        // the one that hands off to the full-screen SDK.
        if(ZPlayerPrefs.GetInt("setNoAdsFlag") == 0){
            AdCtr();
        }else{
            Show();
        }
    }

    /// <summary>
    /// Plays this object's AudioSource when the music value is 0, then works out presents, progress
    /// and rewards for the round.
    /// </summary>
    public void Show(){
        if(PlayerPrefs.GetInt("setMusicFlag") == 0){
            this.gameObject.GetComponent<AudioSource>().Play();
        }
        presentFlag = false;
        // recLastPresent is written by PresentCtr from DateTime.Now.ToString(). TotalDays is
        // truncated, so 23 hours gives 0 and no present.
        System.TimeSpan cTime = System.DateTime.Now - System.DateTime.Parse(PlayerPrefs.GetString("recLastPresent"));
        int DaysDiff = (int)cTime.TotalDays;
        // The share present comes once a day or more has passed since the last one.
        if(DaysDiff >= 1){
            presentFlag = true;
        }
        // On the first play of track tNo, its entry is set to 1 and setTrackClct is rewritten as a
        // comma-separated list of all entries. Remove drops the trailing comma, so {1,0,1} is
        // stored as "1,0,1".
        if(DataMng.trackClct[tNo] == 0){
            DataMng.trackClct[tNo] = 1;
            string strClct = string.Empty;
            for(int i = 0; i < DataMng.trackClct.Length; i++){
                strClct += DataMng.trackClct[i] + ",";
            }
            strClct = strClct.Remove(strClct.Length - 1);
            PlayerPrefs.SetString("setTrackClct",strClct);
        }
        if(DataMng.GmMode == "Flash"){
            // In a perfect Flash round the score equals the question count. It shows the clear
            // sprite and hides Retry. Below 999, it also offers Next and saves the question count
            // raised by one, under a key that includes charNoFls.
            if(GmMngFls.Score == DataMng.GmQueCnt){
                NewRec.sprite = NewRecSp[1];
                NewRec.enabled = true;
                RetryBtn.SetActive(false);
                if(DataMng.GmQueCnt < 999){
                    NextBtn.SetActive(true);
                    DataMng.GmQueCnt += 1;
                    PlayerPrefs.SetInt("recQueCnt" + DataMng.charNoFls,DataMng.GmQueCnt);
                }
                clearFlag = true;
            }
            RankingMng.ReportScore(DataMng.GmMode, GmMngFls.ChrCnt, GmMngFls.Score);
            Debug.Log(GmMngFls.ChrCnt + "   " + PlayerPrefs.GetInt("setCharLvFls"));
            // The Flash level rises by one only when this round was played at the current level,
            // that level is not 5, and the score is exactly 6.
            if(GmMngFls.ChrCnt != 5 && GmMngFls.ChrCnt == PlayerPrefs.GetInt("setCharLvFls") && GmMngFls.Score == 6){
                int l = PlayerPrefs.GetInt("setCharLvFls") + 1;
                PlayerPrefs.SetInt("setCharLvFls",l);
            }
            // Flash has no score count-up, so both flags are set here. processFlag can therefore
            // be cleared while coins are still counting.
            finishFlag[0] = finishFlag[1] = true;
        }
        if(DataMng.GmMode == "Battle"){
            StartCoroutine("ScorePlus");
            // best is loaded and shown here. ScorePlus compares the final score against it once
            // counting ends.
            best = PlayerPrefs.GetInt("recBestScr");
            BestObj.SetActive(true);
            Functions.DispNumber(best,7,BestDigs,null,UiMng.smlNums);
            // The Battle level rises to the character count reached, or to 5 when maxChrFlag is
            // set.
            if(GmMng.ChrCnt > PlayerPrefs.GetInt("setCharLv")){
                if(GmMng.maxChrFlag){
                    PlayerPrefs.SetInt("setCharLv",5);
                }else{
                    PlayerPrefs.SetInt("setCharLv",GmMng.ChrCnt);
                }
            }
        }
        StartCoroutine("CoinPlus");
        // When CmnMng.RakutenInit is set, a daily-play action is logged through SessionM and a
        // PremiumCoupon activity is presented.
        if(CmnMng.RakutenInit){
            Debug.Log("Rakuten LogAction");
            SessionM.GetInstance().LogAction("1Day1Play");
            SessionM.GetInstance().PresentActivity(ActivityType.PremiumCoupon);
        }
        // The review prompt is considered only in the JP area, before it has been answered, and
        // while the stored version differs from DataMng.AppVer. recPlayCnt goes 0, 1, 2, 3, and on
        // the next qualifying result it resets to 0 and the prompt shows. That is every fourth
        // result, and the share modal then waits for the dialog's answer.
        int cnt = PlayerPrefs.GetInt("recPlayCnt");
        if(PlayerPrefs.GetInt("setReviewFlag") == 0 && PlayerPrefs.GetString("setAppVer") != DataMng.AppVer && DataMng.Area == "JP"){
            if(cnt == 3){
                cnt = 0;
                PlayerPrefs.SetInt("recPlayCnt",cnt);
                ShowAlert();
            }else{
                cnt += 1;
                PlayerPrefs.SetInt("recPlayCnt",cnt);
                // The share modal opens only when recording is enabled on this device and the
                // player's record value is 0.
                if(PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag){
                    EveryplayCtr();
                }
            }
        }else{
            if(PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag){
                EveryplayCtr();
            }
        }
    }

    /// <summary>
    /// Attaches the round's score as metadata, then opens the sharing modal.
    /// </summary>
    void EveryplayCtr(){
        if(DataMng.GmMode == "Flash"){
            // A cleared flash round has already raised GmQueCnt, so it reports one less.
            Everyplay.SetMetadata("[FLASH] Score: ",GmMngFls.Score + "/" + (clearFlag ? DataMng.GmQueCnt - 1 : DataMng.GmQueCnt));
        }
        if(DataMng.GmMode == "Battle"){
            Everyplay.SetMetadata("[BATTLE] Score: ",GmMng.Score);
        }
        Everyplay.ShowSharingModal();
    }

    /// <summary>
    /// After a one-second pause, moves coins from earn to coin every 0.02 s, redrawing and
    /// re-laying out both numbers each step. While more than 20 remain the step is 10, then 1. For
    /// example, earn 35 goes to 25, then 15, then 14 down to 0 one at a time.
    /// </summary>
    IEnumerator CoinPlus(){
        yield return new WaitForSeconds(1f);
        while(true){
            if(earn > 0){
                if(earn > 20){
                    earn -= 10;
                    coin += 10;
                }else{
                    earn -= 1;
                    coin += 1;
                }
                float x = p[0].x + 0.16f * (coin.ToString().Length - 1);
                CoinDig.transform.position = new Vector3(x,p[0].y,p[0].z);
                x = p[1].x + 0.16f * (earn.ToString().Length - 1);
                EarnDig.transform.position = new Vector3(x,p[1].y,p[1].z);
                Functions.DispNumber(coin,5,CoinDigs,null,UiMng.smlNums);
                Functions.DispNumber(earn,5,EarnDigs,null,UiMng.smlNums);
                yield return new WaitForSeconds(0.02f);
            }else{
                break;
            }
        }
        // The coin count is marked finished first; the earn display is hidden a second later.
        finishFlag[0] = true;
        yield return new WaitForSeconds(1f);
        EarnObj.SetActive(false);
    }

    /// <summary>
    /// Counts ScrText from 0 up to GmMng.Score, one step every 0.01 s. The step depends on what
    /// remains: 1000 above 3000, 100 above 300, 10 above 30, otherwise 1. For 3450, one 1000 step
    /// leaves 2450, 100 steps bring it to 250, 10 steps to 30, and then it counts by ones.
    /// </summary>
    IEnumerator ScorePlus() {
        int stock = GmMng.Score;
        int scr = 0;
        while(true){
            if(stock > 0){
                if(stock > 3000){
                    stock -= 1000;
                    scr += 1000;
                }else if(stock > 300){
                    stock -= 100;
                    scr += 100;
                }else if(stock > 30){
                    stock -= 10;
                    scr += 10;
                }else{
                    stock -= 1;
                    scr += 1;
                }
                ScrText.text = scr.ToString();
                yield return new WaitForSeconds(0.01f);
            }else{
                break;
            }
        }
        // A new best is saved, shown with the record sprite and reported to the ranking.
        if(GmMng.Score > best){
            best = GmMng.Score;
            PlayerPrefs.SetInt("recBestScr",GmMng.Score);
            NewRec.sprite = NewRecSp[0];
            NewRec.enabled = true;
            RankingMng.ReportScore(DataMng.GmMode, GmMng.ChrCnt, best);
        }
        finishFlag[1] = true;
    }

    /// <summary>
    /// Public entry for present rewards; it starts PresentCtr by name with the mode string.
    /// </summary>
    public void PresentReceiver(string mode) {
        StartCoroutine("PresentCtr",mode);
    }
    /// <summary>
    /// After one second, records why the present was given. Share stamps recLastPresent with the
    /// current time and clears presentFlag. Review stores the answered value and the current app
    /// version, which the condition in Show checks. Any mode adds 100 to earn, saves coin + earn,
    /// re-lays out the digits and starts CoinPlus again.
    /// </summary>
    IEnumerator PresentCtr(string mode) {
        Debug.Log("PresentCtr: " + mode);
        yield return new WaitForSeconds(1f);
        if(mode == "Share"){
            presentFlag = false;
            PlayerPrefs.SetString("recLastPresent",System.DateTime.Now.ToString());
        }
        if(mode == "Review"){
            PlayerPrefs.SetInt("setReviewFlag",1);
            PlayerPrefs.SetString("setAppVer",DataMng.AppVer);
        }
        earn += 100;
        ZPlayerPrefs.SetInt("recCoinCnt",coin + earn);
        EarnObj.SetActive(true);
        float x = p[0].x + 0.3f + 0.16f * ((coin + earn).ToString().Length - 1);
        EarnObj.transform.position = new Vector3(x,EarnObj.transform.position.y,EarnObj.transform.position.z);
        p[1] = EarnDig.transform.position;
        x = p[0].x + 0.16f * (coin.ToString().Length - 1);
        CoinDig.transform.position = new Vector3(x,p[0].y,p[0].z);
        x = p[1].x + 0.16f * (earn.ToString().Length - 1);
        EarnDig.transform.position = new Vector3(x,p[1].y,p[1].z);
        Functions.DispNumber(earn,5,EarnDigs,null,UiMng.smlNums);
        StartCoroutine("CoinPlus");
    }

    /// <summary>
    /// Shows a yes/no dialog. Accepting opens the store review page for the platform and grants the
    /// Review present. After either answer, the share modal opens if recording is allowed.
    /// </summary>
    void ShowAlert(){
        DialogManager.Instance.ShowSelectDialog(alertTitle, alertText,(result)=>{
            if (result)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer) {
                    storeManager.showStoreWithProduct("1091145309");
                } else if (Application.platform == RuntimePlatform.Android) {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=jp.rc.Into.Rhythm");
                }else{
                    Application.OpenURL("https://play.google.com/store/apps/details?id=jp.rc.Into.Rhythm");
                }
                PresentReceiver("Review");
                if(PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag){
                    EveryplayCtr();
                }
            }else{
                Debug.Log("Click Cancel");
                if(PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag){
                    EveryplayCtr();
                }
            }
        });
    }
    /// <summary>
    /// Handles a dialog answer by button index. 0 only goes on to sharing; 1 opens the review page
    /// and grants the present; 2 marks the prompt as answered for this version with no coins; any
    /// other index only goes on to sharing. processFlag is cleared at the end.
    /// </summary>
    private void AlertDismissed(int alertTag, int buttonIndex, string string0, string string1) {
        Debug.Log("AlertDismissed!!");
        if(buttonIndex == 0){
            Debug.Log("Click Cancel");
            if(PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag){
                EveryplayCtr();
            }
        }else if(buttonIndex == 1){
            Debug.Log("Click Review");
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                storeManager.showStoreWithProduct("1091145309");
            } else if (Application.platform == RuntimePlatform.Android) {
                Application.OpenURL("https://play.google.com/store/apps/details?id=jp.rc.Into.Rhythm");
            }else{
                Application.OpenURL("https://play.google.com/store/apps/details?id=jp.rc.Into.Rhythm");
            }
            PresentReceiver("Review");
            if(PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag){
                EveryplayCtr();
            }
        }else if(buttonIndex == 2){
            Debug.Log("Click NoThanx");
            PlayerPrefs.SetInt("setReviewFlag",1);
            PlayerPrefs.SetString("setAppVer",DataMng.AppVer);
            if(PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag){
                EveryplayCtr();
            }
        }else{
            if(PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag){
                EveryplayCtr();
            }
        }
        CmnMng.processFlag = false;
    }
    /// <summary>
    /// Releases the processFlag lock that the menu buttons check, once both count-ups report
    /// finished.
    /// </summary>
    void Update() {
        if(CmnMng.processFlag && finishFlag[0] && finishFlag[1]){
            CmnMng.processFlag = false;
        }
    }

    /// <summary>
    /// Tweens a value linearly from 255 to 0 over SceneMng.movetime, calling ChangeColor on each
    /// update so both texts fade out.
    /// </summary>
    public void TransColor() {
        iTween.ValueTo(this.gameObject, iTween.Hash("time",SceneMng.movetime,"from",255,"to",0.0,"onupdate","ChangeColor","easeType","linear"));
    }
    /// <summary>
    /// The tweened float is cast to a byte alpha. IndexText takes ScrText's RGB along with that
    /// alpha.
    /// </summary>
    public void ChangeColor(float trans) {
        Color32 color = ScrText.color;
        color.a = (byte)trans;
        ScrText.color = color;
        IndexText.color = color;
    }

    /// <summary>
    /// First shows an ad through CmnMng.AdMobShow or ADGUnitySDK_RC, initialising the latter on
    /// first use. CmnMng.InstCnt then counts results between interstitials: at 0 one shows and the
    /// count becomes 1, at InstWaitCnt or more it resets to 0 with no ad, and otherwise it rises by
    /// one. With InstWaitCnt 3, ads show on results 1, 5, 9 and so on.
    /// </summary>
    void AdCtr() {
        if(CmnMng.AdMob){
            CmnMng.AdMobShow("RC");
        }else{
            if(!CmnMng.RectShow){
                ADGUnitySDK_RC.initADG();
                CmnMng.RectShow = true;
            }else if(CmnMng.RectShow){
                ADGUnitySDK_RC.showADG();
            }
        }
        if(CmnMng.InstCnt == 0){
            if(CmnMng.AdMob && AdMobManager.interstitial.IsLoaded()){
                AdMobManager.interstitial.Show();
                Show();
            }else{
                // A random entry of InstAdRatio picks the network, so a name listed more often is
                // picked more often. The imobile branch needs FullScreenReady; it stores this
                // instance in CmnMng.resultMng and does not call Show here.
                int r = Random.Range(0,CmnMng.InstAdRatio.Length);
                if(CmnMng.InstAdRatio[r] == "imobile" && CmnMng.FullScreenReady) {
                    CmnMng.resultMng = this;
                    IMobileSdkAdsUnityPlugin.show(CmnMng.imobileFullScreen);
                }else if(CmnMng.InstAdRatio[r] == "AdGen") {
                    ADGUnitySDK_IS.showInterADG();
                    ADGUnitySDK_IS.loadInterADG();
                    Show();
                }else {
                    ADGUnitySDK_IS.showInterADG();
                    ADGUnitySDK_IS.loadInterADG();
                    Show();
                }
            }
            CmnMng.InstCnt = 1;
        }else if(CmnMng.InstCnt >= CmnMng.InstWaitCnt){
            CmnMng.InstCnt = 0;
            Show();
        }else{
            CmnMng.InstCnt++;
            Show();
        }
    }
}
