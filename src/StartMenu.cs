/*
 * Runs the buttons of the start screen, with one component per button whose behaviour is chosen
 * from the GameObject's name. Character buttons named BtlChar or FlsChar plus a number show the
 * selected character at full alpha with its collider off. Other character buttons show at alpha
 * 0x99, and once the stored level reaches their number they are clickable and InstObj[0] is
 * hidden. Press and release use the same hit-test as the modal menu, except that OutAdObj and
 * RakutenObj get no Back colour changes. Actions write the chosen mode or character into DataMng
 * and call into the StartMng in manage.
 */
using UnityEngine;

public class StartMenu : MonoBehaviour {
    public StartMng manage;
	public GameObject[] InstObj;
	public SpriteRenderer Back;
    bool clickFlag;
	
    void Awake () {
        if(this.name.IndexOf("Char") != -1){
            ColorCtr();
        }
    }
    /// <summary>
    /// The number is the name with its prefix removed, so BtlChar3 gives 3. With setCharLv 4, an
    /// unselected BtlChar3 is dimmed but clickable and its InstObj[0] is hidden. BtlChar5 stays
    /// dimmed, its collider is left as it was, and InstObj[0] stays shown.
    /// </summary>
    public void ColorCtr() {
        Color32 color = gameObject.GetComponent<SpriteRenderer>().color;
        if(this.name.IndexOf("BtlChar") != -1){
            int n = int.Parse(this.name.Replace("BtlChar", string.Empty));
            if(DataMng.charNo == n){
                color.a = 255;
                // The selected character cannot be chosen again.
                gameObject.GetComponent<BoxCollider2D>().enabled = false;
            }else{
                color.a = 0x99;
                if(PlayerPrefs.GetInt("setCharLv") >= int.Parse(this.name.Replace("BtlChar", string.Empty))){
                    gameObject.GetComponent<BoxCollider2D>().enabled = true;
                }
            }
            if(PlayerPrefs.GetInt("setCharLv") >= int.Parse(this.name.Replace("BtlChar", string.Empty))){
                InstObj[0].SetActive(false);
            }
        }
        if(this.name.IndexOf("FlsChar") != -1){
            int n = int.Parse(this.name.Replace("FlsChar", string.Empty));
            if(DataMng.charNoFls == n){
                color.a = 255;
                gameObject.GetComponent<BoxCollider2D>().enabled = false;
            }else{
                color.a = 0x99;
                if(PlayerPrefs.GetInt("setCharLvFls") >= int.Parse(this.name.Replace("FlsChar", string.Empty))){
                    gameObject.GetComponent<BoxCollider2D>().enabled = true;
                }
            }
            if(PlayerPrefs.GetInt("setCharLvFls") >= int.Parse(this.name.Replace("FlsChar", string.Empty))){
                InstObj[0].SetActive(false);
            }
        }
        // InstObj[1] gets the same colour, so it dims along with the button.
        gameObject.GetComponent<SpriteRenderer>().color = color;
        InstObj[1].GetComponent<SpriteRenderer>().color = color;
    }

	void OnMouseDown () {
        if(!clickFlag && !CmnMng.processFlag && this.name != "OutAdObj" && this.name != "RakutenObj"){
            clickFlag = true;
    		Back.color = UiMng.btnColor[1];
        }
	}

	void OnMouseExit () {
        if(clickFlag && !CmnMng.processFlag && this.name != "OutAdObj" && this.name != "RakutenObj"){
    		Back.color = UiMng.btnColor[0];
        }
	}
	
	void OnMouseEnter () {
        if(clickFlag && !CmnMng.processFlag && this.name != "OutAdObj" && this.name != "RakutenObj"){
            Back.color = UiMng.btnColor[1];
        }
	}

	void OnMouseUp () {
        // The hit-test runs for every object. Only the objects that have a press colour reset it
        // here.
        CmnMng.tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        CmnMng.collider2d = Physics2D.OverlapPoint(CmnMng.tapPoint);
        if(this.name != "OutAdObj" && this.name != "RakutenObj"){
            clickFlag = false;
            Back.color = UiMng.btnColor[0];
        }
        if(!CmnMng.processFlag && CmnMng.collider2d != null && CmnMng.collider2d.name == this.name) {
            if(PlayerPrefs.GetInt("setSoundFlag") == 0){
                SoundMng.clickEffect.Play();
            }
            // The character number is stored in DataMng before StartMng refreshes the selection.
            if(this.name.IndexOf("BtlChar") != -1) {
                DataMng.charNo = int.Parse(this.name.Replace("BtlChar", string.Empty));
                manage.CharChangeBtl();
            }
            if(this.name.IndexOf("FlsChar") != -1) {
                DataMng.charNoFls = int.Parse(this.name.Replace("FlsChar", string.Empty));
                manage.CharChangeFls();
            }
            // The step comes from InstObj[0]'s name with QueNum removed, so QueNum10 gives 10.
            // ArrowBot negates it to -10, and the button name is passed along to QueCntCtr.
            if(this.name == "ArrowTop" || this.name == "ArrowBot"){
                int n = int.Parse(InstObj[0].name.Replace("QueNum", string.Empty));
                if(this.name == "ArrowBot"){
                    n *= -1;
                }
                manage.QueCntCtr(n,this.name);
            }
            // These buttons show InstObj[0]. FlashBtn first calls QueCntCtr(0, "First").
            if(this.name == "ManageBtn" || this.name == "StoreBtn" || this.name == "FlashBtn" || this.name == "BattleBtn"){
                if(this.name == "FlashBtn"){
                    manage.QueCntCtr(0,"First");
                }
                InstObj[0].SetActive(true);
            }
            if(this.name == "HowtoBtn"){
                manage.HowtoShowCtr();
            }
            if(this.name == "CollectBtn"){
                // The copy's ClctMng gets InstObj[1] as parent, and its transform is placed under
                // InstObj[1].
                GameObject clct = Instantiate(InstObj[0]);
                clct.GetComponent<ClctMng>().parent = InstObj[1];
                clct.transform.parent = InstObj[1].transform;
            }
            if(this.name.IndexOf("StartBtn") != -1){
                DataMng.GmMode = InstObj[2].name.Replace("Modal",string.Empty);
                manage.BgmStop();
                Instantiate(InstObj[0]);
                manage.CopyrightCtr(false);
                InstObj[2].SetActive(false);
            }
            if(this.name == "RankBtn"){
                RankingMng.ShowLeaderboardUI();
            }
            if(this.name == "VideoBtn"){
                // On iOS, Everyplay.Show opens the video view in the app; other platforms open the
                // video page by URL.
                if(Application.platform == RuntimePlatform.IPhonePlayer){
                    Everyplay.Show();
                }else if(Application.platform == RuntimePlatform.Android){
                    Application.OpenURL("https://everyplay.com/intorizumu/videos");
                }else{
                    Application.OpenURL("https://everyplay.com/intorizumu/videos");
                }
            }
            if(this.name == "FreeCoinBtn"){
                manage.FreeCoinCtr();
            }
            // OutAdUrl[OutAdNo] is used as a store product on iOS and as a URL on Android, and is
            // only logged on other platforms.
            if(this.name == "OutAdObj"){
                if(Application.platform == RuntimePlatform.IPhonePlayer){
                    storeManager.showStoreWithProduct(StartMng.OutAdUrl[StartMng.OutAdNo]);
                }else if(Application.platform == RuntimePlatform.Android){
                    Application.OpenURL(StartMng.OutAdUrl[StartMng.OutAdNo]);
                }else{
                    Debug.Log(StartMng.OutAdUrl[StartMng.OutAdNo]);
                }
            }
            // The service region is set to JP before the portal opens.
            if(this.name == "RakutenObj"){
                SessionM.SetServiceRegion(ServiceRegion.JP);
                SessionM.GetInstance().ShowPortal();
            }
        }
    }
}
