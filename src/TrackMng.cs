/*
 * Plays one stage's song and turns its beats into calls on a GmMng manager. Init enables Music and
 * starts Setting. Setting sets the tempo, waits beats, starts Everyplay recording when enabled,
 * shows the first info and starts playback. Update then sends intro cues through First until
 * startFlag is set, and afterwards forwards beat changes unless paused.
 */
using UnityEngine;
using System.Collections;

public class TrackMng : MonoBehaviour {
	public int no;
	public GmMng manage;
	public Music music;
	public AudioSource audioSource;

	/// <summary>
	/// isPlaying gates all work in Update; isResume stays set after Resume until the next beat 3.
	/// </summary>
	bool isPlaying;
	bool isResume;

	void Awake() {
		isPlaying = false;
		isResume = false;
	}
	
	// Use this for initialization
	public void Init () {
		music.enabled = true;
		StartCoroutine("Setting");
	}

	IEnumerator Setting () {
		yield return new WaitForEndOfFrame();
		if (PlayerPrefs.GetInt("setMusicFlag") == 1) {
			audioSource.volume = 0;
		}
		Music.CurrentSection.Tempo = DataMng.bpms[no];
		// Each wait is a number of beats at 60 divided by the track's BPM seconds per beat.
		yield return new WaitForSeconds(60 / DataMng.bpms[no] * 1);
		if (PlayerPrefs.GetInt("setRecFlag") == 0 && CmnMng.RecFlag) {
			if (PlayerPrefs.GetInt("setFaceFlag") == 0 && CmnMng.FaceFlag) {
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
		yield return new WaitForSeconds(60 / DataMng.bpms[no] * 2);
		manage.FirstInfo(1);
		manage.BaloonInit(0);
		yield return new WaitForSeconds(60 / DataMng.bpms[no]);
		Play();
	}

	public void Play () {
		Music.Play(this.name, Music.CurrentSection.Name);
		isPlaying = true;
	}
	
	public void Pause () {
		Music.Stop();
		isPlaying = false;
	}
	
	/** 一時停止からの再開 */
	public void Resume () {
		Music.Play(this.name, Music.CurrentSection.Name);
		isResume = true;
		isPlaying = true;
	}
	
	public void Stop () {
		Music.Stop ();
		isPlaying = false;
	}
	
	void Update () {
		if (isPlaying) {
			if (!GmMng.startFlag && !GmMng.overFlag) {
				First();
			}
			if (GmMng.startFlag) {
				if (!GmMng.pauseFlag) {
					if (Music.IsNearChangedBeat()) {
						manage.BaloonInit(Music.Near.Beat);
					}

					if (Music.IsJustChangedBeat()) {
						manage.BaloonShow(Music.Just.Beat);
					}

					if (Music.Near.Unit == 1) {
						manage.CrowdCtr();
					}
				}
				// After a resume, the theme canvas returns and pauseFlag and processFlag clear
				// only when the beat reaches 3.
				if (isResume) {
					if (Music.Just.Beat == 3) {
						manage.ThemeWordCanvas.enabled = true;
						isResume = false;
						GmMng.pauseFlag = false;
						CmnMng.processFlag = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Cues fire on the exact bar, beat and unit positions Music reports; at shared positions
	/// FirstInfo runs before Init. Once startFlag is set, Update stops calling this.
	/// </summary>
	private void First() {
		if (Music.IsJustChangedAt(0, 0, 0)) {
			manage.FirstInfo(2);
		}
		if (Music.IsJustChangedAt(0, 1, 1)) {
			manage.FirstInfo(3);
		}
		if (Music.IsJustChangedAt(0, 2, 1)) {
			manage.FirstInfo(4);
		}
		if (Music.IsJustChangedAt(0, 3, 1)) {
			manage.FirstInfo(5);
		}
		if (Music.IsJustChangedAt(1, 0, 0)) {
			manage.FirstInfo(6);
		}
		if (Music.IsJustChangedAt(0, 0, 0)) {
			manage.Init(1);
		}
		if (Music.IsJustChangedAt(0, 3, 0)) {
			manage.Init(2);
		}
		if (Music.IsJustChangedAt(1, 0, 0)) {
			manage.Init(3);
		}
	}
}
