/*
 * Runs the buttons of a modal settings and help menu, with one component per button whose
 * behaviour is chosen from the GameObject's name. The toggle buttons (music, sound, recording,
 * face) keep an integer in PlayerPrefs, and ColorCtr dims a button to half alpha while its value
 * is 1. On press, the Back sprite switches between the two UiMng.btnColor entries. On release, the
 * action runs only if the collider under the pointer has this button's name and CmnMng.processFlag
 * is clear. The help-page and music buttons call back into the StartMng held in manage.
 */
using UnityEngine;

public class ModalMenu : MonoBehaviour {
    public StartMng manage;
	public GameObject[] InstObj;
	public SpriteRenderer Back;
    bool clickFlag;
	
	/// <summary>
	/// Hides the record button when CmnMng.RecFlag is off, and the face button unless both RecFlag
	/// and FaceFlag are on, then sets the starting alpha of the four toggle buttons.
	/// </summary>
	void Awake () {
        if(this.name == "RecBtn" && !CmnMng.RecFlag){
            this.gameObject.SetActive(false);
        }
        if(this.name == "FaceBtn"){
            if(!CmnMng.RecFlag || !CmnMng.FaceFlag){
                this.gameObject.SetActive(false);
            }
        }
        if(this.name == "MusicBtn" || this.name == "SoundBtn" || this.name == "RecBtn" || this.name == "FaceBtn"){
            ColorCtr();
        }
    }
    /// <summary>
    /// Alpha changes instantly (time 0): 0.5 when this button's stored value is 1, else 1. Because
    /// flag stays false for any other name, and for a missing key (GetInt returns 0), such buttons
    /// end at full alpha.
    /// </summary>
    public void ColorCtr() {
        bool flag = false;
        if(this.name == "MusicBtn" && PlayerPrefs.GetInt("setMusicFlag") == 1){
            iTween.ColorTo(this.gameObject,iTween.Hash("a",0.5,"time",0));
            flag = true;
        }
        if(this.name == "SoundBtn" && PlayerPrefs.GetInt("setSoundFlag") == 1){
            iTween.ColorTo(this.gameObject,iTween.Hash("a",0.5,"time",0));
            flag = true;
        }
        if(this.name == "RecBtn" && PlayerPrefs.GetInt("setRecFlag") == 1){
            iTween.ColorTo(this.gameObject,iTween.Hash("a",0.5,"time",0));
            flag = true;
        }
        if(this.name == "FaceBtn" && PlayerPrefs.GetInt("setFaceFlag") == 1){
            iTween.ColorTo(this.gameObject,iTween.Hash("a",0.5,"time",0));
            flag = true;
        }
        if(!flag){
            iTween.ColorTo(this.gameObject,iTween.Hash("a",1,"time",0));
        }
    }

	/// <summary>
	/// Only a press made while no process is running is recorded. clickFlag then lets OnMouseExit
	/// and OnMouseEnter swap the highlight as the pointer leaves and comes back.
	/// </summary>
	void OnMouseDown () {
        if(!clickFlag && !CmnMng.processFlag){
            clickFlag = true;
    		Back.color = UiMng.btnColor[1];
        }
	}

	void OnMouseExit () {
        if(clickFlag && !CmnMng.processFlag){
    		Back.color = UiMng.btnColor[0];
        }
	}
	
	void OnMouseEnter () {
        if(clickFlag && !CmnMng.processFlag){
            Back.color = UiMng.btnColor[1];
        }
	}

	void OnMouseUp () {
        // The release point is converted to world space and hit-tested, and both results go into
        // shared CmnMng fields. Dragging off the button before release makes the name check below
        // fail, which cancels the action.
        CmnMng.tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        CmnMng.collider2d = Physics2D.OverlapPoint(CmnMng.tapPoint);
        // Press state and colour are reset on every release, even when the action is skipped.
        clickFlag = false;
        Back.color = UiMng.btnColor[0];
        if(!CmnMng.processFlag && CmnMng.collider2d != null && CmnMng.collider2d.name == this.name) {
            // The click plays before any toggle changes, so it follows the sound setting as it was
            // at the press.
            if(PlayerPrefs.GetInt("setSoundFlag") == 0){
                SoundMng.clickEffect.Play();
            }
            // A music value of 1 stops the BGM through StartMng, and 0 starts it again.
            if(this.name == "MusicBtn"){
                if(PlayerPrefs.GetInt("setMusicFlag") == 0){
                    PlayerPrefs.SetInt("setMusicFlag",1);
                    manage.BgmStop();
                }else{
                    PlayerPrefs.SetInt("setMusicFlag",0);
                    manage.BgmPlay();
                }
            }
            // Turning sound off (0 to 1) relies on the click already played above. Turning it on
            // (1 to 0) plays the click here, so one click is heard either way.
            if(this.name == "SoundBtn"){
                if(PlayerPrefs.GetInt("setSoundFlag") == 0){
                    PlayerPrefs.SetInt("setSoundFlag",1);
                }else{
                    SoundMng.clickEffect.Play();
                    PlayerPrefs.SetInt("setSoundFlag",0);
                }
            }
            // Setting recording to 1 also sets the face value to 1 and recolours the ModalMenu in
            // InstObj[0]. Setting it back to 0 leaves the face value unchanged.
            if(this.name == "RecBtn"){
                if(PlayerPrefs.GetInt("setRecFlag") == 0){
                    PlayerPrefs.SetInt("setRecFlag",1);
                    PlayerPrefs.SetInt("setFaceFlag",1);
                    InstObj[0].GetComponent<ModalMenu>().ColorCtr();
                }else{
                    PlayerPrefs.SetInt("setRecFlag",0);
                }
            }
            // Turning face back to 0 also clears the record value, so the record value is never
            // left at 1 while face is 0. Either way the ModalMenu in InstObj[0] is recoloured.
            if(this.name == "FaceBtn"){
                if(PlayerPrefs.GetInt("setFaceFlag") == 0){
                    PlayerPrefs.SetInt("setFaceFlag",1);
                    InstObj[0].GetComponent<ModalMenu>().ColorCtr();
                }else{
                    PlayerPrefs.SetInt("setFaceFlag",0);
                    PlayerPrefs.SetInt("setRecFlag",0);
                    InstObj[0].GetComponent<ModalMenu>().ColorCtr();
                }
            }
            // This button is recoloured last, after its stored value has changed.
            if(this.name == "MusicBtn" || this.name == "SoundBtn" || this.name == "RecBtn" || this.name == "FaceBtn"){
                ColorCtr();
            }
            // On iOS the store page opens in-app through storeManager; every other platform opens
            // a web address.
            if(this.name == "TelleVioBtn"){
                if (Application.platform == RuntimePlatform.IPhonePlayer) {
                    storeManager.showStoreWithProduct("877487111");
                } else if (Application.platform == RuntimePlatform.Android) {
                    Application.OpenURL("http://ad.studio.example/applist/all.php?Name=INTORHYTHM");
                }else{
                    Application.OpenURL("http://ad.studio.example/applist/all.php?Name=INTORHYTHM");
                }
            }
            if(this.name == "ReviewBtn"){
                if (Application.platform == RuntimePlatform.IPhonePlayer) {
                    storeManager.showStoreWithProduct("1091145309");
                } else if (Application.platform == RuntimePlatform.Android) {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=jp.rc.Into.Rhythm");
                }else{
                    Application.OpenURL("https://play.google.com/store/apps/details?id=jp.rc.Into.Rhythm");
                }
            }
            // The mail subject joins a fixed label, a fixed platform text and DataMng.AppVer with
            // underscores. It is URL-escaped before being placed in the mailto link.
            if(this.name == "ContactBtn"){
                string strSys = "Android";
                string mailToQueryString="イントリズム_"+strSys+"_"+DataMng.AppVer;
                string str = WWW.EscapeURL(mailToQueryString);
                Application.OpenURL("mailto:info@studio.example?subject=" + str);
            }
            // Each help button stores its section (1, 2 or 3) in StartMng.howtoContent before
            // HowtoPageCtr(0) is called below.
            if(this.name == "HowtoFlashBtn"){
                StartMng.howtoContent = 1;
            }
            if(this.name == "HowtoBattleBtn"){
                StartMng.howtoContent = 2;
            }
            if(this.name == "HowtoOtherBtn"){
                StartMng.howtoContent = 3;
            }
            if(this.name == "HowtoFlashBtn" || this.name == "HowtoBattleBtn" || this.name == "HowtoOtherBtn"){
                manage.HowtoPageCtr(0);
            }
            // The arrows pass -1 or +1 to HowtoPageCtr.
            if(this.name == "ArrowLeft"){
                manage.HowtoPageCtr(-1);
            }
            if(this.name == "ArrowRight"){
                manage.HowtoPageCtr(1);
            }
            if(this.name == "HowtoBackBtn"){
                manage.HowtoShowCtr();
            }
            // Hides InstObj[0].
            if(this.name == "CloseBtn"){
    			InstObj[0].SetActive(false);
            }
        }
	}
}
