/*
 * Runs one word balloon in Flash mode, where the word index No is assigned from outside and the
 * balloon stays until it is told to go. TextCtr shows the word and arms it through effectiveFlag,
 * and DispCtr and DisableCtr either show it at full opacity or fade it out and destroy it. A tap
 * compares the word's kind with the kind expected for the current answer. A match advances
 * GmMngFls.Score and clears the game at the question total, and a mismatch ends the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WordMngFls : MonoBehaviour
{

    public GmMngFls manage;
    public TrackMngFls trackMng;
    public int No;
    public Canvas cnvs;
    public Button Btn;
    public Text BtnText;
    public Image BtnHorn;
    private Color32 BtnColor;
    private Color32 BtnTextColor;
    private Color32 BtnHornColor;
    public Vector3 BtnPosi;
    /// <summary>
    /// This is the input gate: taps and press tinting are ignored until TextCtr sets it to true.
    /// </summary>
    public bool effectiveFlag;
    public Color32 downColor;
    private bool downFlag;
    private string word;
    private int wordScr;

    public void Init()
    {
        BtnColor = Btn.GetComponent<Image>().color;
        BtnTextColor = BtnText.color;
        BtnHornColor = BtnHorn.color;
        StartCoroutine("TextCtr");
    }

    public IEnumerator TextCtr()
    {
        word = (string)WordDb.json["Chara" + GmMngFls.ChrCnt][No]["t"];
        BtnText.text = word + "\n<size=24>" + (string)WordDb.json["Chara" + GmMngFls.ChrCnt][No]["r"] + "</size>";

        effectiveFlag = true;

        // 基本挙動
        cnvs.enabled = true;
        yield return new WaitForSeconds(Music.MusicTimeUnit * 4);
    }

    public void DisableCtr()
    {
        // The alpha fades from 255 to 0 over 8 music units, and then OnComplete destroys the
        // balloon.
        iTween.ValueTo(gameObject, iTween.Hash("time", Music.MusicTimeUnit * 8, "from", 255, "to", 0, "onupdate", "ChangeColor", "oncomplete", "OnComplete", "easeType", "linear"));
    }

    public void DispCtr()
    {
        // A zero-length tween raises the alpha to 255 and has no completion callback, so the
        // balloon is shown fully and kept.
        iTween.ValueTo(gameObject, iTween.Hash("time", 0, "from", 0, "to", 255, "onupdate", "ChangeColor", "easeType", "linear"));
    }

    public void OnComplete()
    {
        // 基本挙動
        Destroy(gameObject);
    }

    public void ChangeColor(float trans)
    {
        // The float is cast to a byte and set as the alpha of the button, text and horn together.
        BtnColor.a = (byte)trans;
        Btn.GetComponent<Image>().color = BtnColor;
        BtnTextColor.a = (byte)trans;
        BtnText.color = BtnTextColor;
        BtnHornColor.a = (byte)trans;
        BtnHorn.color = BtnHornColor;
    }

    public void OnClick()
    {
        if (GmMngFls.startFlag && effectiveFlag)
        {
            // 基本要素
            if (WordDb.json["Chara" + GmMngFls.ChrCnt][No]["k"].AsInt == GmMngFls.KindNo[GmMngFls.Score])
            {
                if (PlayerPrefs.GetInt("setSoundFlag") == 0)
                {
                    SoundMng.gmEffect[0].Play();
                }
                GmMngFls.Score = GmMngFls.Score + 1;
                // The game clears when the new score reaches DataMng.GmQueCnt; with 5 questions,
                // the fifth correct tap makes Score 5.
                if (DataMng.GmQueCnt == GmMngFls.Score)
                {
                    // ゲームクリア
                    GmMngFls.startFlag = false;
                    GmMngFls.clearFlag = true;
                    CmnMng.processFlag = true;
                }
                manage.RightInfo();
            }
            else
            {
                if (PlayerPrefs.GetInt("setSoundFlag") == 0)
                {
                    SoundMng.gmEffect[1].Play();
                }
                // A single wrong tap ends Flash mode at once and sets the shared busy flag.
                GmMngFls.startFlag = false;
                GmMngFls.overFlag = true;
                CmnMng.processFlag = true;
                manage.WrongInfo();
            }
        }
    }

    public void BtnDown()
    {
        // Tinting needs a setRecFlag of 0, CmnMng.RecFlag and an armed balloon. The RGB takes
        // downColor with the alpha kept, and the base colours follow so a later fade keeps the
        // tint.
        if (PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag && effectiveFlag)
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
        if (PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag && effectiveFlag)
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
        if (PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag && effectiveFlag)
        {
            if (downFlag)
            {
                // Leaving after a press restores opaque white.
                Btn.GetComponent<Image>().color = Color.white;
                BtnColor = Color.white;
                BtnHorn.color = Color.white;
                BtnHornColor = Color.white;
            }
        }
    }
}
