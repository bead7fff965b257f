/*
 * Handles pointer input for the collection screen's buttons, choosing each button's role from its
 * GameObject name: PlayBtnN, CharN, ArrowTop/ArrowBot, SearchBtn, RhymeBtn, TrackBtn or CloseBtn.
 * Pressing, dragging off and dragging back on only restyle the button. The action runs on release,
 * and only if the pointer is still over a collider with the same name. Actions either call into
 * the ClctMng in manage, which owns the slot selector and track playback, or clone a RhymesMng
 * prefab and call init after setting its fields. The static CmnMng.processFlag blocks new presses
 * while a track change is running.
 */
#pragma warning disable 0219

using UnityEngine;

public class ClctMenu : MonoBehaviour {

    public ClctMng manage;
    public GameObject[] InstObj = new GameObject[7];
    public SpriteRenderer Back;
    private Color32 color;
    /// <summary>
    /// Set only by a press that starts while no process runs; Exit and Enter restyle the button
    /// only while it is set, so dragging off and back on gives matching feedback.
    /// </summary>
    private bool clickFlag = false;

    void Awake() {
        if (name.IndexOf("PlayBtn") != -1) {
            // The number after PlayBtn indexes DataMng.tracks, so PlayBtn3 needs at least four
            // tracks; a button past the end of the list hides InstObj[0] instead.
            if (int.Parse(name.Replace("PlayBtn", string.Empty)) < DataMng.tracks.Length) {
                PlayBtnCtr();
            } else {
                InstObj[0].SetActive(false);
            }
        } else if (name != "CloseBtn" && name.IndexOf("Char") == -1) {
            // Caches the sprite color so later steps only swap its alpha, between 128 when idle
            // and 255 when pressed.
            color = gameObject.GetComponent<SpriteRenderer>().color;
        }
    }

    void PlayBtnCtr() {
        int no = int.Parse(name.Replace("PlayBtn", string.Empty));
        // Each part in InstObj[0..5] gets InstObj[0]'s color with alpha 153, so a zero trackClct
        // entry shows the whole button dimmed.
        color = InstObj[0].GetComponent<SpriteRenderer>().color;
        if (DataMng.trackClct[no] == 0) {
            for (int j = 0; j < 6; j++) {
                color.a = 153;
                InstObj[j].GetComponent<SpriteRenderer>().color = color;
            }
        } else {
            // A nonzero entry hides InstObj[6] and turns on the collider; no other step in this
            // class enables it.
            InstObj[6].GetComponent<SpriteRenderer>().enabled = false;
            gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    void OnMouseDown() {
        if (!clickFlag && !CmnMng.processFlag) {
            clickFlag = true;
            if (name.IndexOf("PlayBtn") != -1 || name.IndexOf("Char") != -1 || name.IndexOf("Arrow") != -1 || name == "SearchBtn") {
                Back.enabled = true;
            } else if (name == "CloseBtn") {
                Back.color = UiMng.btnColor[1];
            } else {
                color.a = 255;
                gameObject.GetComponent<SpriteRenderer>().color = color;
            }
        }
    }

    void OnMouseExit() {
        if (clickFlag && !CmnMng.processFlag) {
            if (name.IndexOf("PlayBtn") != -1 || name.IndexOf("Char") != -1 || name.IndexOf("Arrow") != -1 || name == "SearchBtn") {
                Back.enabled = false;
            } else if (name == "CloseBtn") {
                Back.color = UiMng.btnColor[0];
            } else {
                color.a = 128;
                gameObject.GetComponent<SpriteRenderer>().color = color;
            }
        }
    }

    void OnMouseEnter() {
        if (clickFlag && !CmnMng.processFlag) {
            if (name.IndexOf("PlayBtn") != -1 || name.IndexOf("Char") != -1 || name.IndexOf("Arrow") != -1 || name == "SearchBtn") {
                Back.enabled = true;
            } else if (name == "CloseBtn") {
                Back.color = UiMng.btnColor[1];
            } else {
                color.a = 255;
                gameObject.GetComponent<SpriteRenderer>().color = color;
            }
        }
    }
	
	void OnMouseUp() {
        // Hit-tests again at the release point, writing to the shared CmnMng fields; the actions
        // below run only if the collider found there has this button's name, so releasing
        // elsewhere cancels.
        CmnMng.tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        CmnMng.collider2d = Physics2D.OverlapPoint(CmnMng.tapPoint);
        // Styling is reset even while processFlag is set, so no button stays highlighted.
        clickFlag = false;
        if (name.IndexOf("PlayBtn") != -1 || name.IndexOf("Char") != -1 || name.IndexOf("Arrow") != -1 || name == "SearchBtn") {
            Back.enabled = false;
        } else if (name == "CloseBtn") {
            Back.color = UiMng.btnColor[0];
        } else {
            color.a = 128;
            gameObject.GetComponent<SpriteRenderer>().color = color;
        }
        if (!CmnMng.processFlag && CmnMng.collider2d != null && CmnMng.collider2d.name == name) {
            if (name == "RhymeBtn" || name == "TrackBtn") {
                if (PlayerPrefs.GetInt("setSoundFlag") == 0) {
                    SoundMng.clickEffect.Play();
                }
                InstObj[1].SetActive(true);
                InstObj[0].SetActive(false);
                // Leaving for the rhyme panel stops a playing preview with flag true, which ends
                // playback instead of starting another track.
                if (name == "RhymeBtn" && InstObj[2].GetComponent<AudioSource>().isPlaying) {
                    manage.TrackStop(true);
                }
            }
            if (name.IndexOf("Char") != -1) {
                // Char2 selects DataMng.letter[2]; init must come after mode and letter are
                // assigned because it reads them at once.
                int no = int.Parse(name.Replace("Char", string.Empty));
                GameObject obj = Instantiate(InstObj[0]);
                obj.GetComponent<RhymesMng>().mode = "頭文字";
                obj.GetComponent<RhymesMng>().letter = DataMng.letter[no];
                obj.GetComponent<RhymesMng>().init();
            }
            if (name == "ArrowTop" || name == "ArrowBot") {
                if (PlayerPrefs.GetInt("setSoundFlag") == 0) {
                    SoundMng.clickEffect.Play();
                }
                // The slot index comes from InstObj[0]'s name, e.g. Rhyme3 gives slot 3 of
                // ClctMng's selector.
                int no = int.Parse(this.InstObj[0].name.Replace("Rhyme", string.Empty));
                manage.RhymeCtr(no, name);
            }
            if (name == "SearchBtn") {
                if (PlayerPrefs.GetInt("setSoundFlag") == 0) {
                    SoundMng.clickEffect.Play();
                }
                string letter = string.Empty;
                for (int j = 0; j < manage.CharNos.Length; j++) {
                    if (manage.CharNos[j] != 9) {
                        int chr = manage.CharNos[j];
                        if (chr == 5) {
                            chr = DataMng.letter.Length - 1;
                        }
                        letter += DataMng.letter[chr];
                    }
                }
                GameObject obj = Instantiate(InstObj[0]);
                obj.GetComponent<RhymesMng>().mode = "母音";
                // The CharNos array is passed by reference, not copied, and init reads it
                // immediately.
                obj.GetComponent<RhymesMng>().rhymes = manage.CharNos;
                obj.GetComponent<RhymesMng>().init();
            }
            if (name.IndexOf("PlayBtn") != -1) {
                int no = int.Parse(name.Replace("PlayBtn", string.Empty));
                // TrackPlayCtr decides from this button whether to start, stop or switch tracks.
                manage.TrackPlayCtr(no, gameObject);
            }
            if (name == "CloseBtn") {
                if (PlayerPrefs.GetInt("setSoundFlag") == 0) {
                    SoundMng.clickEffect.Play();
                }
                // While audio plays, closeFlag makes the fade-out's completion in ClctMng destroy
                // its object; otherwise InstObj[0] is destroyed at once.
                if (InstObj[0].GetComponent<AudioSource>().isPlaying) {
                    ClctMng.closeFlag = true;
                    manage.TrackStop(true);
                } else {
                    Destroy(InstObj[0]);
                }
            }
        }
    }
}
