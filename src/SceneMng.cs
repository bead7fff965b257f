/*
 * Drives the fade transitions between the start, game and result screens. Awake instantiates the
 * start screen and publishes it to GmMng and CmnMng, and Start shows the banner and fades this
 * object's colour out. ResultToStart fades in and reloads the scene. ResultToGame fades in,
 * destroys the given object, restores the banner and spawns the game prefab for DataMng.GmMode
 * before fading out. col is enabled during a transition and disabled by OnComplete when the
 * fade-out ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SceneMng : MonoBehaviour{
	public GameObject StartScene;
	private GameObject startScene;
	public GameObject GameScene;
	public GameObject GameSceneFls;
	public BoxCollider2D col;

	/// <summary>
	/// The base duration in seconds; the opening fade takes twice this.
	/// </summary>
	public static float movetime = 0.5f;

	void Awake () {
		// オブジェクトの生成
		startScene = Instantiate(StartScene);

		GmMng.StartScene = startScene;

		CmnMng.SceneManager = gameObject;
		CmnMng.sceneMng = this;
	}

	// Use this for initialization
	IEnumerator Start () {
		if(ZPlayerPrefs.GetInt("setNoAdsFlag") == 0) {
			if(CmnMng.AdMob) {
				CmnMng.AdMobShow ("BN");
			} else {
				// BanaShow makes the ADG banner initialise once per launch and only be shown on
				// later scene starts.
				if(!CmnMng.BanaShow) {
					ADGUnitySDK_BN.initADG();
					CmnMng.BanaShow = true;
				} else if(CmnMng.BanaShow) {
					ADGUnitySDK_BN.showADG();
				}
			}
		}

		yield return new WaitForSeconds(movetime);
		iTween.ColorTo (this.gameObject, iTween.Hash("a",0,"time", movetime*2, "oncomplete","OnComplete","easeType","linear"));
	}
	
	public void ResultToStart(GameObject go) {
		ADGUnitySDK_RC.hideADG();
		CmnMng.AdMobHide ("RC");
		startScene.SetActive (false);
		iTween.ColorTo (this.gameObject, iTween.Hash("a",1,"time",movetime,"oncomplete","ResultToStartMove","oncompleteparams",go,"easeType","linear"));
	}
	
	IEnumerator ResultToStartMove() {
		yield return new WaitForSeconds(movetime);
		// Reloads the active scene by name; CmnMng survives the reload.
		SceneManager.LoadScene(Application.loadedLevelName);
	}
	
	public void ResultToGame(GameObject go) {
		ADGUnitySDK_RC.hideADG();
		CmnMng.AdMobHide ("RC");
		col.enabled = true;
		iTween.ColorTo (this.gameObject, iTween.Hash("a",1,"time",movetime,"oncomplete","ResultToGameMove","oncompleteparams",go,"easeType","linear"));
	}
	
	IEnumerator ResultToGameMove(GameObject go) {
		Destroy(go);
		yield return new WaitForSeconds(movetime);
		if(ZPlayerPrefs.GetInt("setNoAdsFlag") == 0) {
			if(CmnMng.AdMob) {
				CmnMng.AdMobShow("BN");
			} else {
				ADGUnitySDK_BN.initADG();
			}
		}
		// Modes other than Flash and Battle spawn no game prefab.
		if(DataMng.GmMode == "Flash") {
			Instantiate(GameSceneFls);
		}
		if(DataMng.GmMode == "Battle") {
			Instantiate(GameScene);
		}
		iTween.ColorTo (this.gameObject, iTween.Hash("a",0,"time",movetime,"oncomplete","OnComplete","easeType","linear"));
	}

	private void OnComplete() {
		col.enabled = false;
	}
	
}
