/*
 * Sizes the orthographic camera for a layout 640 pixels wide (768 on iPad models), first in Awake
 * before calling uiMng.Init, then again every frame.
 */
using UnityEngine;

public class CameraSetting : MonoBehaviour {

	public Camera camera;
	public static int targetWidth = 640;
	public UiMng uiMng;
	bool init;

	// 独自レイヤー(トランスフォーム)変換の計算に使用
	public static float pixelsToUnits = 100f;
	public static float Ratio;

	void Awake()
	{
		init = false;
		Ratio = (float)Screen.width/Screen.height;
		if (SystemInfo.deviceModel.Contains ("iPad"))
			targetWidth = 768;
		else
			targetWidth = 640;

		// For example, a 1080x1920 screen at width 640 gives round(640/1080*1920) = 1138, so
		// orthographicSize = 1138/100/2 = 5.69.
		int cameraNum = Mathf.RoundToInt(((float)targetWidth / Screen.width) * Screen.height);
		camera.orthographicSize = cameraNum / pixelsToUnits / 2;

		// UI関連情報取得
		uiMng.Init();
		init = true;

	}

	void Update()
	{
		// onGUIの中では上手くいかない
		if (init) {
			int cameraNum = Mathf.RoundToInt (((float)targetWidth / Screen.width) * Screen.height);
			camera.orthographicSize = cameraNum / pixelsToUnits / 2;
		}
	}

}
