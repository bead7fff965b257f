/*
 * Shows the loading overlay 0.2 s after the scene starts; Receiver, called directly or from the
 * submit button of the update-failure dialog, waits one second, initializes recording, fades the
 * overlay's alpha to zero over one second and then loads MainScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadMng : MonoBehaviour
{

    public CmnMng manage;
    public GameObject Loading;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.2f);
        Loading.SetActive(true);
    }

    public void Receiver()
    {
        StartCoroutine("ChangeScene");
    }

    IEnumerator ChangeScene()
    {
        float t = 1.0f;
        yield return new WaitForSeconds(t);
        manage.EveryplayInit();
        iTween.ColorTo(Loading, iTween.Hash("time", t, "a", 0, "easeType", "linear"));
        yield return new WaitForSeconds(t);

        SceneManager.LoadScene("MainScene");
    }

    public void updateAlert()
    {
        string text = "最新データの取得に失敗しました。\r\nネットワーク接続を確認してください。\r\nデータを最新にすることで、より沢山の言葉でゲームをお楽しみいただけます。";
        DialogManager.Instance.ShowSubmitDialog(text, click => { Receiver(); });
    }

}
