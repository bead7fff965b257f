/*
 * Fits UI objects to the screen. Awake copies the inspector colour and digit-sprite arrays into
 * statics. CameraSetting calls Init after it sets the camera size. Init computes the screen's half
 * width and half height in world units, then UiCtr sets up the canvases, pins objects to the top
 * and bottom edges, and stores balloon screen positions in static fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMng : MonoBehaviour {

	public static float scrnWidth;
	public static float scrnHeight;
	public Canvas[] cnvs;
	public Color32[] BtnColor;
	public static Color32[] btnColor;
	public Sprite[] BigNums;
	public static Sprite[] bigNums;
	public Sprite[] SmlNums;
	public static Sprite[] smlNums;

	public GameObject[] CmnObj;
	public GameObject[] Copyrights;
	public GameObject[] GameScene;

	public GameObject[] BlnVerObj;
	public Canvas BlnVerCvs;
	public UnityEngine.UI.Image[] BlnVerImg;
	public static int[] Blnvp;
	public GameObject BlnRvsObj;
	public static int Blnrp;
	public static int[] Blnhp = new int[2];

	void Awake()
	{
		btnColor = BtnColor;
		bigNums = BigNums;
		smlNums = SmlNums;
	}

	public void Init()
	{
		// px is screen pixels per layout pixel, taken from the shorter side. For example,
		// 1080x1920 at width 640 gives px = 3.375, scrnWidth = 3.2 and scrnHeight ≈ 5.69, which
		// matches the camera's orthographic size.
		float px = Mathf.Min(Screen.width, Screen.height) / (CameraSetting.targetWidth/2f);

		scrnWidth = Screen.width / px / CameraSetting.pixelsToUnits;
		scrnHeight = Screen.height / px / CameraSetting.pixelsToUnits;

		// ここから個別コード
		UiCtr();

	}
		
	void UiCtr()
	{
		// Canvasの基本設定
		for (int i = 0; i < cnvs.Length; i++) {
			cnvs[i].GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(CameraSetting.targetWidth, 960);
		}

		// Canvasのサイズ調整
		float scl = 1.1f;
		// 自己責任ならばコピーライトの下端位置の調整
		if (ZPlayerPrefs.GetInt("setNoAdsFlag") == 1)
			scl = 0.1f;
		
		for (int i = 0; i < CmnObj.Length; i++) {
			Vector3 p = CmnObj[i].transform.position;
			CmnObj[i].transform.position = new Vector3(p.x, scrnHeight, p.z);
		}
		for (int i = 0; i < Copyrights.Length; i++) {
			Vector3 p = Copyrights[i].transform.position;
			Copyrights[i].transform.position = new Vector3(p.x, -scrnHeight + scl, p.z);
		}
		for (int i = 0; i < GameScene.Length; i++) {
			Vector3 p = GameScene[i].transform.position;
			GameScene[i].transform.position = new Vector3(p.x, -scrnHeight + scl + 0.3f, p.z);
		}

			// 横反転時の配置用
			float inf = scrnWidth - 1.08f;
			// Stores the screen x pixel of points 1.08 units inside the left and right edges.
			Blnhp [0] = (int)Camera.main.WorldToScreenPoint (new Vector3 (-inf, 0f, 0f)).x;
			Blnhp [1] = (int)Camera.main.WorldToScreenPoint (new Vector3 (inf, 0f, 0f)).x;
			Debug.Log ("min: " + Blnhp [0] + "  max: " + Blnhp [1]);
			// When the full height is at most 10.24 units (for example a 1536x2048 screen at width
			// 768), the first balloon slot is dropped and BlnVerImg is read from index 1.
			// BlnVerImg needs at least BlnVerObj.Length entries.
			if (scrnHeight * 2f <= 10.24f) {
				Blnvp = new int[BlnVerObj.Length-1];
				for (int i = 0; i < Blnvp.Length; i++) {
					Blnvp [i] = (int)BlnVerImg [i + 1].GetComponent<RectTransform> ().anchoredPosition.y;
				}
			} else {
				Blnvp = new int[BlnVerObj.Length];
				for (int i = 0; i < Blnvp.Length; i++) {
					Blnvp [i] = (int)BlnVerImg [i].GetComponent<RectTransform> ().anchoredPosition.y;
				}
			}
			// The canvas is disabled only after its positions have been read.
			BlnVerCvs.enabled = false;
			Blnrp = (int)Camera.main.WorldToScreenPoint (BlnRvsObj.transform.position).x;
	}

}
