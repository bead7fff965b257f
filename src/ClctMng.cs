/*
 * Runs the collection screen: a five-slot selector in CharNos that the arrow buttons step through,
 * and preview playback of DataMng.tracks through this object's AudioSource. Playback passes from
 * TrackPlayCtr to TrackStop's half-second fade and then to TrackStopComp. TrackStopComp either
 * restores the Start screen's BGM or schedules TrackPlay for the newly chosen button.
 * CmnMng.processFlag is set in TrackPlayCtr and cleared when the sequence ends, and playBtn holds
 * the button whose icons show the playing state. On a Result parent, a banner ad is shown at Start
 * and replaced by a rectangle ad on destroy.
 */
#pragma warning disable 0219

using UnityEngine;
using System.Collections;

public class ClctMng : MonoBehaviour {

    public GameObject parent;
    public GameObject[] RhymeObjs = new GameObject[5];
    public GameObject[] Chars = new GameObject[5];
    public GameObject[] TopBtns = new GameObject[5];
    public GameObject[] BotBtns = new GameObject[5];
    public Sprite[] CharSprites = new Sprite[6];
    /// <summary>
    /// Each slot holds 0 to 5 to pick a CharSprites entry, or 9 for an empty slot.
    /// </summary>
    public int[] CharNos = new int[5];
    private GameObject playBtn;
    /// <summary>
    /// Static, set by the close button while audio plays; Awake resets it so a new instance starts
    /// clear.
    /// </summary>
    public static bool closeFlag;

    void Awake() {
        closeFlag = false;
        // Slots 0 and 1 start filled and slots 2 to 4 empty; slots 3 and 4 are dimmed to alpha 0.6
        // at once (time 0).
        CharNos = new int[] { 0, 0, 9, 9, 9 };
        iTween.ColorTo(RhymeObjs[3], iTween.Hash("a", 0.6, "time", 0));
        iTween.ColorTo(RhymeObjs[4], iTween.Hash("a", 0.6, "time", 0));
    }

    IEnumerator Start() {
        // Waits until the end of the first frame before showing a banner, and only does so on a
        // Result parent with the no-ads flag at 0.
        yield return new WaitForEndOfFrame();
        if (parent.name.IndexOf("Result") != -1 && ZPlayerPrefs.GetInt("setNoAdsFlag") == 0) {
            if (CmnMng.AdMob) {
                CmnMng.AdMobShow("BN");
            } else {
                ADGUnitySDK_BN.showADG();
            }
        }
    }

    /// <summary>
    /// ArrowTop steps a slot's value down and ArrowBot steps it up; then the slot's sprite and the
    /// next slot's arrows are updated.
    /// </summary>
    public void RhymeCtr(int no, string name) {
        TopBtns[no].SetActive(true);
        BotBtns[no].SetActive(true);
        if (name == "ArrowTop") {
            if (CharNos[no] == 9) {
                TopBtns[no].SetActive(true);
            }
            if (CharNos[no] == 0) {
                CharNos[no] = 9;
                TopBtns[no].SetActive(false);
            } else {
                CharNos[no]--;
            }
            // Slots 0 and 1 hide their top arrow at 0, while slots 2 to 4 hide it at 9, so an
            // empty value is reached by stepping down only in the later slots.
            if (no == 0 || no == 1) {
                if (CharNos[no] == 0) {
                    TopBtns[no].SetActive(false);
                }
            } else {
                if (CharNos[no] == 9) {
                    TopBtns[no].SetActive(false);
                }
            }
        }
        if (name == "ArrowBot") {
            // Stepping down from empty wraps 9 to 0; the bottom arrow hides at 5, or at 4 for slot
            // 0. Example: slot 2 at 9 becomes 0 and shows CharSprites[0].
            if (CharNos[no] == 9) {
                CharNos[no] = 0;
                TopBtns[no].GetComponent<BoxCollider2D>().enabled = true;
            } else {
                CharNos[no]++;
            }
            if (CharNos[no] == 5) {
                BotBtns[no].SetActive(false);
            } else if (CharNos[no] == 4 && no == 0) {
                BotBtns[no].SetActive(false);
            }
        }
        if (CharNos[no] == 9) {
            Chars[no].GetComponent<SpriteRenderer>().sprite = null;
        } else {
            Chars[no].GetComponent<SpriteRenderer>().sprite = CharSprites[CharNos[no]];
        }
        // A filled slot other than the last brightens the next slot and enables its arrows, then
        // disables that slot's top arrow if it is empty or its bottom arrow if it is at 5.
        if (no != 4 && CharNos[no] != 9) {
            iTween.ColorTo(RhymeObjs[no + 1], iTween.Hash("a", 1.0, "time", 0));
            iTween.ColorTo(Chars[no + 1], iTween.Hash("a", 1.0, "time", 0));
            iTween.ColorTo(TopBtns[no + 1], iTween.Hash("a", 1.0, "time", 0));
            iTween.ColorTo(BotBtns[no + 1], iTween.Hash("a", 1.0, "time", 0));
            TopBtns[no + 1].GetComponent<BoxCollider2D>().enabled = true;
            BotBtns[no + 1].GetComponent<BoxCollider2D>().enabled = true;
            if (CharNos[no + 1] == 9) {
                TopBtns[no + 1].GetComponent<BoxCollider2D>().enabled = false;
            }
            if (CharNos[no + 1] == 5) {
                BotBtns[no + 1].GetComponent<BoxCollider2D>().enabled = false;
            }
        }
        // Emptying slot 2 or 3 dims, disables and empties the slot after it, and emptying slot 2
        // also clears slot 4.
        if (no == 2 || no == 3) {
            if (CharNos[no] == 9) {
                iTween.ColorTo(RhymeObjs[no + 1], iTween.Hash("a", 0.6, "time", 0));
                iTween.ColorTo(Chars[no + 1], iTween.Hash("a", 0.6, "time", 0));
                iTween.ColorTo(TopBtns[no + 1], iTween.Hash("a", 0.6, "time", 0));
                iTween.ColorTo(BotBtns[no + 1], iTween.Hash("a", 0.6, "time", 0));
                TopBtns[no + 1].GetComponent<BoxCollider2D>().enabled = false;
                BotBtns[no + 1].GetComponent<BoxCollider2D>().enabled = false;
                CharNos[no + 1] = 9;
                TopBtns[no + 1].SetActive(false);
                BotBtns[no + 1].SetActive(true);
                Chars[no + 1].GetComponent<SpriteRenderer>().sprite = null;
                if (no == 2) {
                    iTween.ColorTo(RhymeObjs[4], iTween.Hash("a", 0.6, "time", 0));
                    iTween.ColorTo(Chars[4], iTween.Hash("a", 0.6, "time", 0));
                    iTween.ColorTo(TopBtns[4], iTween.Hash("a", 0.6, "time", 0));
                    iTween.ColorTo(BotBtns[4], iTween.Hash("a", 0.6, "time", 0));
                    TopBtns[4].GetComponent<BoxCollider2D>().enabled = false;
                    BotBtns[4].GetComponent<BoxCollider2D>().enabled = false;
                    CharNos[4] = 9;
                    TopBtns[4].SetActive(false);
                    BotBtns[4].SetActive(true);
                    Chars[4].GetComponent<SpriteRenderer>().sprite = null;
                }
            }
        }
    }
	
	public void TrackPlayCtr(int no, GameObject btn) {
        CmnMng.processFlag = true;
        bool flag = false;
        // Pressing the button that is already playing sets flag, so TrackStop only stops; pressing
        // another button makes the stop continue into playing the new track.
        if (playBtn == btn) {
            flag = true;
        }
		if (GetComponent<AudioSource>().isPlaying) {
            TrackStop(flag);
            // The new button's icons switch now, and playBtn is reassigned only after TrackStop
            // has reset the old button's icons, so TrackPlay later reads the new name.
            if (!flag) {
                btn.GetComponent<ClctMenu>().InstObj[3].GetComponent<SpriteRenderer>().enabled = false;
                btn.GetComponent<ClctMenu>().InstObj[4].GetComponent<SpriteRenderer>().enabled = true;
            }
            playBtn = btn;
		} else {
            // With nothing playing, a Start-screen parent's BGM is stopped before the track plays.
            if (parent.name.IndexOf("Start") != -1) {
                parent.GetComponent<StartMng>().BgmStop();
            }
            btn.GetComponent<ClctMenu>().InstObj[3].GetComponent<SpriteRenderer>().enabled = false;
            btn.GetComponent<ClctMenu>().InstObj[4].GetComponent<SpriteRenderer>().enabled = true;
            playBtn = btn;
            TrackPlay();
		}
	}

    public void TrackStop(bool flag) {
        // InstObj[3] is shown while stopped and InstObj[4] while playing; playBtn must be set
        // before this call.
        playBtn.GetComponent<ClctMenu>().InstObj[3].GetComponent<SpriteRenderer>().enabled = true;
        playBtn.GetComponent<ClctMenu>().InstObj[4].GetComponent<SpriteRenderer>().enabled = false;
        // iTween fades the volume to 0 over 0.5 s, then calls TrackStopComp by name with flag as
        // its argument.
        iTween.AudioTo(gameObject, iTween.Hash("volume", 0, "time", 0.5, "oncompleteparams", flag, "oncomplete", "TrackStopComp", "easeType", "linear"));
    }

    void TrackStopComp(bool flag) {
        GetComponent<AudioSource>().Stop();
        // With flag true, playback ends: BGM resumes on a Start parent when the music flag is 0,
        // volume returns to 1 and processFlag is released.
        if (flag) {
            if (parent.name.IndexOf("Start") != -1 && PlayerPrefs.GetInt("setMusicFlag") == 0) {
                parent.GetComponent<StartMng>().BgmPlay();
            }
            playBtn = null;
            GetComponent<AudioSource>().volume = 1;
            CmnMng.processFlag = false;
            // Destroying the manager here triggers OnDestroy, which restores the Result screen.
            if (closeFlag) {
                Destroy(gameObject);
            }
        } else {
            // With flag false, processFlag stays set and volume stays at 0, so the next track
            // fades in from silence after 0.2 s.
            Invoke("TrackPlay", 0.2f);
        }
    }

    void TrackPlay() {
        // PlayBtn2 plays DataMng.tracks[2]; processFlag is released as the fade-in starts.
        int no = int.Parse(playBtn.name.Replace("PlayBtn", string.Empty));
        GetComponent<AudioSource>().clip = DataMng.tracks[no];
        GetComponent<AudioSource>().Play();
        iTween.AudioTo(gameObject, iTween.Hash("volume", 1, "time", 0.5, "easeType", "linear"));
        CmnMng.processFlag = false;
    }

    void OnDestroy() {
        // On a Result parent, the hidden texts come back and the banner is replaced by a rectangle
        // ad. The ADG rectangle is created on first use, recorded in the shared CmnMng.RectShow,
        // and shown again on later closes.
        if (parent.name.IndexOf("Result") != -1) {
            parent.GetComponent<ResultMng>().IndexText.enabled = true;
            parent.GetComponent<ResultMng>().ScrText.enabled = true;
            if (ZPlayerPrefs.GetInt("setNoAdsFlag") == 0) {
                ADGUnitySDK_BN.hideADG();
                CmnMng.AdMobHide("BN");
                if (CmnMng.AdMob) {
                    CmnMng.AdMobShow("RC");
                } else {
                    if (!CmnMng.RectShow) {
                        ADGUnitySDK_RC.initADG();
                        CmnMng.RectShow = true;
                    } else {
                        if (CmnMng.RectShow) {
                            ADGUnitySDK_RC.showADG();
                        }
                    }
                }
            }
        }
    }
}
