/*
 * Signs in to Google Play Games through Unity's Social API and reports scores to leaderboards
 * chosen by game mode and length; connect records whether sign-in succeeded.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class RankingMng : MonoBehaviour
{
  public static bool connect;

  // ゲームセンター初期化
  public static void Auth()
  {
    // Authentication finishes asynchronously, so connect stays false until the callback reports
    // success.
    connect = false;

    Debug.Log("Start GameCenter Auth");
    PlayGamesPlatform.Activate();

    Social.localUser.Authenticate((bool success) => {
      Debug.Log("login: " + success);
      if (success) {
        Debug.Log("Authenticated, checking achievements");
        connect = true;
      } else {
        Debug.Log("Failed to authenticate");
      }
    });
  }

  private static void ProcessAuthentication(bool success)
  {
    if (success) {
      Debug.Log("Authenticated, checking achievements");
      connect = true;
    } else {
      Debug.Log("Failed to authenticate");
    }
  }

  // ランキング画面表示
  public static void ShowLeaderboardUI()
  {
    PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_BATTLE");
  }

  // スコア報告 Leaderboard ID は Android の コードを指定する
  public static void ReportScore(string mode, int length, long score)
  {
    string leaderboardId = string.Empty;

    // Flash has one leaderboard per length from 2 to 5 and Battle has one for all; any other mode
    // or length leaves leaderboardId empty and the score is still sent, e.g. ReportScore("Flash",
    // 6, 100).
    if (mode == "Flash")
    {
      if (length == 2) { leaderboardId = "LEADERBOARD_ID_FLASH_2"; }
      if (length == 3) { leaderboardId = "LEADERBOARD_ID_FLASH_3"; }
      if (length == 4) { leaderboardId = "LEADERBOARD_ID_FLASH_4"; }
      if (length == 5) { leaderboardId = "LEADERBOARD_ID_FLASH_5"; }
    }

    if (mode == "Battle") { leaderboardId = "LEADERBOARD_ID_BATTLE"; }


    Debug.Log("スコア " + score + " を次の Leaderboard に報告します。" + leaderboardId);

    // The callback only logs the outcome; nothing is retried or returned to the caller.
    Social.ReportScore(score, leaderboardId, (bool success) => {
      Debug.Log(success ? "スコア報告は成功しました" : "スコア報告は失敗しました");
    });
  }
}
