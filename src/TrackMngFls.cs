/*
 * Drives the Flash mode's backing track and turns its beats into game steps. Init starts a
 * coroutine that sets the tempo from DataMng.bpms[no], can begin screen recording, and starts
 * playback a few beats later. While playing, Update fires intro cues at fixed musical positions
 * until GmMngFls.startFlag is set. After that, each beat change calls the GmMngFls method for the
 * current GmMngFls.turn, and a mismatched answer count ends the game there.
 */
using UnityEngine;
using System.Collections;

public class TrackMngFls : MonoBehaviour
{

    public int no;
    public GmMngFls manage;
    public Music music;
    public AudioSource audioSource;

    /// <summary>
    /// Set by Play and Resume and cleared by Pause and Stop; Update does nothing while it is false.
    /// </summary>
    private bool isPlaying;

    void Awake()
    {
        isPlaying = false;
    }

    public void Init()
    {
        music.enabled = true;
        StartCoroutine("Setting");
    }

    private IEnumerator Setting()
    {
        yield return new WaitForEndOfFrame();
        // A setMusicFlag of 1 mutes the track by volume only, so the beat timing still runs.
        if (PlayerPrefs.GetInt("setMusicFlag") == 1)
        {
            audioSource.volume = 0;
        }
        Music.CurrentSection.Tempo = DataMng.bpms[no];
        // Every wait is a number of beats of 60/bpm seconds; at 120 bpm a beat is 0.5 s, so
        // recording starts after 0.5 s, FirstInfo(1) runs after 1.5 s and playback starts after 2
        // s.
        yield return new WaitForSeconds((60f / DataMng.bpms[no]) * 1f);
        // Recording needs both a stored setRecFlag of 0 and CmnMng.RecFlag; the face camera
        // preview is configured before its session, and both happen before recording starts.
        if (PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag)
        {
            if (PlayerPrefs.GetInt("setFaceFlag") == 0 && CmnMng.FaceFlag)
            {
                Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopLeft);
                Everyplay.FaceCamSetPreviewScaleRetina(true);
                Everyplay.FaceCamSetPreviewBorderWidth(2);
                Everyplay.FaceCamSetPreviewSideWidth(50);
                Everyplay.FaceCamSetPreviewPositionX(10);
                Everyplay.FaceCamSetPreviewPositionY(60);
                Everyplay.FaceCamStartSession();
            }
            Everyplay.StartRecording();
        }
        yield return new WaitForSeconds((60f / DataMng.bpms[no]) * 2);
        manage.FirstInfo(1);
        yield return new WaitForSeconds(60f / DataMng.bpms[no]);
        Play();
    }

    public void Play()
    {
        Music.Play(name, Music.CurrentSection.Name);
        isPlaying = true;
    }

    public void Pause()
    {
        Music.Stop();
        isPlaying = false;
    }

    public void Resume()
    {
        Music.Play(name, Music.CurrentSection.Name);
        isPlaying = true;
    }

    public void Stop()
    {
        Music.Stop();
        isPlaying = false;
    }

    void Update()
    {
        if (isPlaying)
        {
            if (!GmMngFls.startFlag && !GmMngFls.overFlag && !GmMngFls.clearFlag)
            {
                First();
            }
            if (GmMngFls.startFlag)
            {
                if (Music.IsJustChangedBeat())
                {
                    if (GmMngFls.turn == "Memorize")
                    {
                        // In the memorize turn the theme changes on beats 0 and 2.
                        if (Music.Just.Beat == 0 || Music.Just.Beat == 2)
                        {
                            manage.ChangeTheme();
                        }
                    }
                    else if (GmMngFls.turn == "Interval")
                    {
                        manage.IntervalCtr();
                    }
                    else if (GmMngFls.turn == "Answer")
                    {
                        if (Music.Just.Beat == 0)
                        {
                            // On beat 0 of the answer turn, a pending extension is consumed and
                            // skips one check; otherwise the answer count must equal the score for
                            // new balloons to come, and any mismatch ends the game with the
                            // wrong-answer sound.
                            if (GmMngFls.extendFlag)
                            {
                                GmMngFls.extendFlag = false;
                            }
                            else if (GmMngFls.AnsCnt == GmMngFls.Score)
                            {
                                manage.BaloonCtr();
                            }
                            else
                            {
                                if (PlayerPrefs.GetInt("setSoundFlag") == 0)
                                {
                                    SoundMng.gmEffect[1].Play();
                                }
                                GmMngFls.startFlag = false;
                                GmMngFls.overFlag = true;
                                CmnMng.processFlag = true;
                                manage.WrongInfo();
                            }
                        }
                        else if (Music.Just.Beat == 2)
                        {
                            // Balloons are withdrawn on beat 2 unless an extension is pending.
                            if (!GmMngFls.extendFlag)
                            {
                                manage.BaloonDisable();
                            }
                        }
                    }
                    // The crowd is raised on every beat change and lowered whenever
                    // Music.Near.Unit is 1.
                    manage.CrowdUpCtr();
                }
                if (Music.Near.Unit == 1)
                {
                    manage.CrowdDownCtr();
                }
            }
        }
    }

    /// <summary>
    /// The 0.0.0 and 1.0.0 positions each fire two calls in order, first the intro info and then
    /// GmMngFls.Init.
    /// </summary>
    void First()
    {
        if (Music.IsJustChangedAt(0, 0, 0)) // 0.0.0
        {
            manage.FirstInfo(2);
        }
        if (Music.IsJustChangedAt(0, 1, 1)) // 0.1.1
        {
            manage.FirstInfo(3);
        }
        if (Music.IsJustChangedAt(0, 2, 1)) // 0.2.1
        {
            manage.FirstInfo(4);
        }
        if (Music.IsJustChangedAt(0, 3, 1)) // 0.3.1
        {
            manage.FirstInfo(5);
        }
        if (Music.IsJustChangedAt(1, 0, 0)) // 1.0.0
        {
            manage.FirstInfo(6);
        }
        if (Music.IsJustChangedAt(0, 0, 0)) // 0.0.0
        {
            manage.Init(1);
        }
        if (Music.IsJustChangedAt(0, 3, 0)) // 0.3.0
        {
            manage.Init(2);
        }
        if (Music.IsJustChangedAt(1, 0, 0)) // 1.0.0
        {
            manage.Init(3);
        }
    }
}
