/*
 * Runs one word balloon in the standard mode. Init captures the balloon's colours and starts
 * TextCtr, which picks a word from WordDb, shows it, opens a timed window that measures how late a
 * tap is, and then fades it out through iTween callbacks. A tap compares the word's kind with
 * GmMng.KindNo, adding a timing-weighted score and progress on a match and costing a life
 * otherwise. A balloon that finishes while GmMng.AnswerCnt is 4 also costs a life. Nearly all game
 * state lives in static GmMng fields shared by every balloon.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class WordMng : MonoBehaviour
{

    public GmMng manage;
    public TrackMng trackMng;
    public int No;
    public Canvas cnvs;
    public Button Btn;
    public Text BtnText;
    public Image BtnHorn;
    /// <summary>
    /// These are the base colours captured in Init; ChangeColor rewrites only their alpha, and the
    /// press handlers only their RGB.
    /// </summary>
    private Color32 BtnColor;
    private Color32 BtnTextColor;
    private Color32 BtnHornColor;
    public Vector3 BtnPosi;
    public Color32 downColor;
    private bool downFlag;
    private string word;
    private int wordScr;
    /// <summary>
    /// Seconds since the scoring window opened, advanced in Update while DiffFlag is true.
    /// </summary>
    private float DiffTime;
    private bool DiffFlag;
    // タイミングズレ

    void Awake()
    {
        DiffFlag = false;
        DiffTime = 0;
    }

    public void Init()
    {
        if (!GmMng.changeFlag)
        {
            BtnColor = Btn.GetComponent<Image>().color;
            BtnTextColor = BtnText.color;
            BtnHornColor = BtnHorn.color;
            StartCoroutine("TextCtr");
        }
    }

    public IEnumerator TextCtr()
    {
        int cnt;
        // cnt is the number of free picks allowed before a target is forced: 0 to 3 in fever,
        // otherwise 4 to 11, because Range excludes its upper bound. While answering it equals
        // BaloonCnt itself, so a target is always forced.
        if (GmMng.feverFlag)
        {
            cnt = UnityEngine.Random.Range(0, 4);
        }
        else if (GmMng.answerFlag)
        {
            cnt = GmMng.BaloonCnt;
        }
        else
        {
            cnt = UnityEngine.Random.Range(4, 12);
        }

        if (GmMng.BaloonCnt >= cnt)
        {
            // chrAllList[ChrCnt][0] holds each word's kind, so firstNo to lastNo bound the target
            // kind's words, which must be contiguous. With firstNo 10 and lastNo 20, midNo is 15;
            // theme 12 gives Range(13,21), which is 13 to 20, and theme 18 gives Range(10,18),
            // which is 10 to 17.
            int firstNo = Array.IndexOf(WordDb.chrAllList[GmMng.ChrCnt][0], GmMng.KindNo.ToString());
            int lastNo = Array.LastIndexOf(WordDb.chrAllList[GmMng.ChrCnt][0], GmMng.KindNo.ToString());
            int midNo = firstNo + (lastNo - firstNo) / 2;
            int minr;
            int maxr;
            if (GmMng.ThemeNo <= midNo)
            {
                minr = GmMng.ThemeNo + 1;
                maxr = lastNo + 1;
            }
            else
            {
                minr = firstNo;
                maxr = GmMng.ThemeNo;
            }

            No = UnityEngine.Random.Range(minr, maxr);
            GmMng.BaloonCnt = 0;
        }
        else
        {
            GmMng.BaloonCnt = GmMng.BaloonCnt + 1;
            // A free pick is any index from 0 to Count-2, and the run of free picks grows by one.
            No = UnityEngine.Random.Range(0, WordDb.json["Chara" + GmMng.ChrCnt].Count - 1);
        }

        // テーマ抽出
        if (No == GmMng.ThemeNo)
        {
            // The theme word itself is never shown: index 0 moves to 1, and any other index moves
            // to the one before it.
            if (No == 0)
            {
                No = No + 1;
            }
            else
            {
                No = No - 1;
            }
        }
        // ターゲット抽出
        if (WordDb.json["Chara" + GmMng.ChrCnt][No]["k"].AsInt == GmMng.KindNo)
        {
            // Any target shown restarts the forced-pick count; only in normal play does it add to
            // AnswerCnt, which OnComplete checks against 4.
            GmMng.BaloonCnt = 0;
            if (!GmMng.answerFlag && !GmMng.feverFlag)
            {
                GmMng.AnswerCnt = GmMng.AnswerCnt + 1;
            }
        }

        word = (string)WordDb.json["Chara" + GmMng.ChrCnt][No]["t"];
        BtnText.text = word + "\n<size=24>" + (string)WordDb.json["Chara" + GmMng.ChrCnt][No]["r"] + "</size>";

        DiffTime = 0;
        cnvs.enabled = true;
        // In music units the timeline is 4 (or 12 with delayFlag) before DiffTime starts, 4 more,
        // and then an 8-unit fade, so DiffTime reaches about 12 units when the fade ends.
        if (GmMng.delayFlag)
        {
            yield return new WaitForSeconds(Music.MusicTimeUnit * 12);
        }
        else
        {
            yield return new WaitForSeconds(Music.MusicTimeUnit * 4);
        }
        DiffFlag = true;
        yield return new WaitForSeconds(Music.MusicTimeUnit * 4);
        iTween.ValueTo(gameObject, iTween.Hash("time", Music.MusicTimeUnit * 8, "from", 255, "to", 0.0, "onupdate", "ChangeColor", "oncomplete", "OnComplete", "easeType", "linear"));
    }

    public void ChangeColor(float trans)
    {
        BtnColor.a = (byte)trans;
        Btn.GetComponent<Image>().color = BtnColor;
        BtnTextColor.a = (byte)trans;
        BtnText.color = BtnTextColor;
        BtnHornColor.a = (byte)trans;
        BtnHorn.color = BtnHornColor;
    }

    public void OnComplete()
    {
        // Whichever balloon finishes while AnswerCnt is 4 takes the penalty: a life is lost, fever
        // progress resets, the game ends below one life, and the theme changes. The balloon is
        // destroyed in every case.
        if (GmMng.AnswerCnt == 4)
        {
            if (PlayerPrefs.GetInt("setSoundFlag") == 0)
            {
                SoundMng.gmEffect[1].Play();
            }
            GmMng.Life--;
            // The icon index is the life count after the decrement, so 3 lives hides lifeObj[2].
            GmMng.lifeObj[GmMng.Life].enabled = false;
            GmMng.FvrCnt = 0;
            if (GmMng.Life < 1)
            {
                // ゲームオーバー
                GmMng.startFlag = false;
                GmMng.overFlag = true;
                CmnMng.processFlag = true;
            }
            manage.ItemBtnCtr();
            manage.WrongInfo();
            manage.ChangeTheme();
        }
        Destroy(gameObject);
    }

    public void OnClick()
    {
        if (GmMng.startFlag)
        {
            if (WordDb.json["Chara" + GmMng.ChrCnt][No]["k"].AsInt == GmMng.KindNo)
            {
                DiffFlag = false;
                if (PlayerPrefs.GetInt("setSoundFlag") == 0)
                {
                    SoundMng.gmEffect[0].Play();
                }
                // lag falls from 1 toward 0 as DiffTime grows toward 12 units, and a tap before
                // the window opens has a DiffTime of 0. With a 0.1 s unit, a DiffTime of 0.3 s
                // gives a lag of 0.75, so tempo 120 and ChrCnt 3 add 120×3×0.75 = 270 to ScrStock.
                float lag = (Music.MusicTimeUnit * 12 - DiffTime) / (Music.MusicTimeUnit * 12);
                int cnt = GmMng.ChrCnt;
                if (GmMng.maxChrFlag)
                {
                    cnt = 6;
                }
                float addScr = Music.CurrentSection.Tempo * cnt * lag;
                GmMng.ScrStock += (int)addScr;
                GmMng.Chars += GmMng.ChrCnt;

                if (!GmMng.maxChrFlag)
                {
                    GmMng.ExpCnt = GmMng.ExpCnt + 1;
                }

                if (!GmMng.feverFlag)
                {
                    GmMng.FvrCnt = GmMng.FvrCnt + 1;
                }

                // Only one branch runs per tap, so reaching five fever hits delays a promotion.
                // The thresholds grow: length 2 to 3 at 12, 3 to 4 at 15, 4 to 5 at 18, and at 5
                // with 20 the maximum flag is set without calling RightInfo.
                if (GmMng.FvrCnt == 5)
                {
                    manage.FeverCtr();
                    // フィーバーカウント用要素
                }
                else if (GmMng.ChrCnt == 2 && GmMng.ExpCnt >= 12)
                {
                    // 3文字目昇格テロップ
                    GmMng.ChrCnt = GmMng.ChrCnt + 1;
                    GmMng.ExpCnt = 0;
                    manage.RightInfo(true);
                }
                else if (GmMng.ChrCnt == 3 && GmMng.ExpCnt >= 15)
                {
                    // 4文字目昇格テロップ
                    GmMng.ChrCnt = GmMng.ChrCnt + 1;
                    GmMng.ExpCnt = 0;
                    manage.RightInfo(true);
                }
                else if (GmMng.ChrCnt == 4 && GmMng.ExpCnt >= 18)
                {
                    // 5文字目昇格テロップ
                    GmMng.ChrCnt = GmMng.ChrCnt + 1;
                    GmMng.ExpCnt = 0;
                    manage.RightInfo(true);
                }
                else if (GmMng.ChrCnt == 5 && GmMng.ExpCnt >= 20)
                {
                    GmMng.ExpCnt = 0;
                    GmMng.maxChrFlag = true;
                }
                else
                {
                    manage.RightInfo(false);
                }

                manage.ChangeTheme();
                OnComplete();
            }
            else
            {
                if (PlayerPrefs.GetInt("setSoundFlag") == 0)
                {
                    SoundMng.gmEffect[1].Play();
                }
                GmMng.Life--;
                GmMng.lifeObj[GmMng.Life].enabled = false;
                GmMng.FvrCnt = 0;
                if (GmMng.Life < 1)
                {
                    // ゲームオーバー
                    GmMng.startFlag = false;
                    GmMng.overFlag = true;
                    CmnMng.processFlag = true;
                }
                manage.ItemBtnCtr();
                manage.WrongInfo();
                manage.ChangeTheme();
                OnComplete();
            }
        }
    }

    void Update()
    {
        if (GmMng.pauseFlag)
        {
            cnvs.enabled = false;
        }

        if (GmMng.overFlag)
        {
            // Once the game is over, every remaining balloon removes itself on its next frame.
            OnComplete();
        }

        if (DiffFlag)
        {
            DiffTime += Time.deltaTime;
        }
    }

    public void BtnDown()
    {
        // Press tinting applies only with a stored setRecFlag of 0 and CmnMng.RecFlag set. The RGB
        // takes downColor while the alpha is kept, and the base colours are updated so a running
        // fade keeps the tint.
        if (PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag)
        {
            downFlag = true;
            Btn.GetComponent<Image>().color = new Color32(downColor.r, downColor.g, downColor.b, BtnColor.a);
            BtnColor.r = downColor.r;
            BtnColor.g = downColor.g;
            BtnColor.b = downColor.b;
            BtnHorn.color = new Color32(downColor.r, downColor.g, downColor.b, BtnHornColor.a);
            BtnHornColor.r = downColor.r;
            BtnHornColor.g = downColor.g;
            BtnHornColor.b = downColor.b;
        }
    }

    public void BtnEnter()
    {
        if (PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag)
        {
            if (downFlag)
            {
                Btn.GetComponent<Image>().color = new Color32(downColor.r, downColor.g, downColor.b, BtnColor.a);
                BtnColor.r = downColor.r;
                BtnColor.g = downColor.g;
                BtnColor.b = downColor.b;
                BtnHorn.color = new Color32(downColor.r, downColor.g, downColor.b, BtnHornColor.a);
                BtnHornColor.r = downColor.r;
                BtnHornColor.g = downColor.g;
                BtnHornColor.b = downColor.b;
            }
        }
    }

    public void BtnExit()
    {
        if (PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag)
        {
            if (downFlag)
            {
                Btn.GetComponent<Image>().color = Color.white;
                BtnColor = Color.white;
                BtnHorn.color = Color.white;
                BtnHornColor = Color.white;
            }
        }
    }
}
