/*
 * Copies the inspector's effect sources into statics in Awake so other scripts can play game and
 * click sounds without a reference.
 */
using UnityEngine;
using UnityEngine.UI;


public class SoundMng : MonoBehaviour {
	public AudioSource[] GmEffect; // ゲームで使用する効果音
	public AudioSource ClickEffect;	// クリック時に使用する効果音

	public static AudioSource[] gmEffect;
	public static AudioSource clickEffect;

	//　シングルトン化
	void Awake() {
		gmEffect = GmEffect;
		clickEffect = ClickEffect;
	}
}
