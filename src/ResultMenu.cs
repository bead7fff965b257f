/*
 * Handles taps on the result screen's buttons; one component sits on each button and acts
 * according to its GameObject name. Pressing and dragging only recolour the Back sprite, while
 * release repeats the hit test and runs the named action only when the pointer is still over a
 * collider of the same name. Press recolouring and all actions are skipped while
 * CmnMng.processFlag is set, and ShareCtr clears that flag when it finishes.
 */
using UnityEngine;
using System.Collections;

public class ResultMenu : MonoBehaviour
{

    public ResultMng manage;
    /// <summary>
    /// The meaning depends on the button: Home, Retry and Next read a ResultMng from element 0,
    /// Collect instantiates element 0 under element 1, and Share hides element 0 before taking the
    /// screenshot.
    /// </summary>
    public GameObject[] InstObj;
    public SpriteRenderer Back;
    private bool clickFlag;

    void Start()
    {

    }

    void OnMouseDown()
    {
        if (!clickFlag && !CmnMng.processFlag)
        {
            clickFlag = true;
            Back.color = UiMng.btnColor[1];
        }
    }

    void OnMouseExit()
    {
        if (clickFlag && !CmnMng.processFlag)
        {
            Back.color = UiMng.btnColor[0];
        }
    }

    void OnMouseEnter()
    {
        if (clickFlag && !CmnMng.processFlag)
        {
            Back.color = UiMng.btnColor[1];
        }
    }

    void OnMouseUp()
    {
        // The hit test is redone at release, so a press that slides off and ends over another
        // collider does nothing; the results are kept in shared CmnMng fields.
        CmnMng.tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        CmnMng.collider2d = Physics2D.OverlapPoint(CmnMng.tapPoint);
        clickFlag = false;
        Back.color = UiMng.btnColor[0];
        if (!CmnMng.processFlag)
        {
            if (CmnMng.collider2d != null)
            {
                // Names are compared rather than objects, so the collider that is hit must carry
                // exactly this button's name.
                if (CmnMng.collider2d.name == name)
                {
                    // ボタンごとの鳴る音はここ
                    if (PlayerPrefs.GetInt("setSoundFlag") == 0)
                    {
                        SoundMng.clickEffect.Play();
                    }

                    if (name == "ShareBtn")
                    {
                        StartCoroutine("ShareCtr");
                    }

                    if (name == "RankBtn")
                    {
                        RankingMng.ShowLeaderboardUI();
                    }

                    if (name == "HomeBtn")
                    {
                        // Home passes the parent kept by element 0's ResultMng to the scene
                        // manager and then starts the colour transition; Retry and Next run the
                        // same two steps in reverse order.
                        CmnMng.sceneMng.ResultToStart(InstObj[0].GetComponent<ResultMng>().parent);
                        manage.TransColor();
                    }

                    if (name == "CollectBtn")
                    {
                        // スプライト「マイ言葉（背景付き）」をインスタンスで生成
                        ADGUnitySDK_RC.hideADG();
                        CmnMng.AdMobHide("RC");
                        manage.IndexText.enabled = false;
                        manage.ScrText.enabled = false;
                        // The collection view is created as a child of element 1, and its ClctMng
                        // also keeps element 1 as its parent.
                        GameObject clct = Instantiate(InstObj[0]);
                        clct.GetComponent<ClctMng>().parent = InstObj[1];
                        clct.transform.parent = InstObj[1].transform;
                    }

                    if (name == "RetryBtn" || name == "NextBtn")
                    {
                        manage.TransColor();
                        CmnMng.sceneMng.ResultToGame(InstObj[0].GetComponent<ResultMng>().parent);
                    }

                    if (name == "VideoBtn")
                    {
                        // On iPhone this opens the recording SDK's video screen, and every other
                        // platform opens a web page instead.
                        if (Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            Everyplay.Show();
                        }
                        else if (Application.platform == RuntimePlatform.Android)
                        {
                            Application.OpenURL("https://everyplay.com/intorizumu/videos");
                        }
                        else
                        {
                            Application.OpenURL("https://everyplay.com/intorizumu/videos");
                        }
                    }

                    if (name == "TelleVioBtn")
                    {
                        // On iPhone a store product page opens in the app, and elsewhere a web app
                        // list opens.
                        if (Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            storeManager.showStoreWithProduct("YOUR_APP_STORE_ID");
                        }
                        else if (Application.platform == RuntimePlatform.Android)
                        {
                            Application.OpenURL("http://ads.example/applist/all.php?Name=INTORHYTHM");
                        }
                        else
                        {
                            Application.OpenURL("http://ads.example/applist/all.php?Name=INTORHYTHM");
                        }
                    }
                }
            }
        }
    }

    private IEnumerator ShareCtr()
    {
        // Results用挙動としてトロフィを非表示に
        InstObj[0].SetActive(false);

        // ここから共有途中の処理
        string imagePath = string.Empty;
        string TwitMsg = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            // A relative name is saved under persistentDataPath, so the two names must match; on
            // iOS the relative path reaches Library/Caches, which is temporaryCachePath. Other
            // platforms capture nothing and keep an empty path.
            Application.CaptureScreenshot("screenshotR.png");
            imagePath = Application.persistentDataPath + "/screenshotR.png";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.CaptureScreenshot("../Library/Caches/screenshotR.png");
            imagePath = Application.temporaryCachePath + "/screenshotR.png";
        }

        // 結果画像と共に、各モードに対応した共有時に表示されるテキスト
        if (DataMng.GmMode == "Flash")
        {
            int cnt = DataMng.GmQueCnt;
            if (ResultMng.clearFlag)
            {
                cnt = DataMng.GmQueCnt - 1;
            }
            TwitMsg = "【イントリズム｜FLASH " + DataMng.charNoFls + "文字】\n" + " スコア：" + GmMngFls.Score + "問/" + cnt + "問 #INTORHYTHM";
        }
        else if (DataMng.GmMode == "Battle")
        {
            TwitMsg = "【イントリズム｜BATTLE】\nスコア：" + GmMng.Score + "！" + "ベストスコア：" + PlayerPrefs.GetInt("recBestScr") + " #INTORHYTHM";
        }

        // The screenshot is written at the end of a frame, so waiting half a second lets the file
        // exist before it is shared.
        yield return new WaitForSeconds(0.5f);
        SocialConnector.Share(TwitMsg, "http://goo.gl/JRHcXT", imagePath);
        // Releasing the shared busy flag lets buttons respond again, and a pending present is then
        // credited for the share.
        CmnMng.processFlag = false;
        if (ResultMng.presentFlag)
        {
            manage.PresentReceiver("Share");
        }
    }
}
