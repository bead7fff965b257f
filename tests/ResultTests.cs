/*
 * Plays Battle games to their result through the BattleTests helpers and checks what each result
 * does. The checks cover coins, the best score, the level setting, the track list, the ranking
 * report, the review prompt, the ad schedule and the share present. Result notes the output length
 * before playing, so it returns only that game's lines. Retry taps the result's retry button, then
 * plays the next game the same way. Several tests rely on counters that carry over from one result
 * to the next within one Play, so their steps must run in order.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The Battle side of the result screen and the jobs every result does.
public class ResultTests
{
	// Plays a Battle game to its result (from the start screen, or after Retry); returns what was printed.
	static string Result(Play play, bool start = true)
	{
		// Taken before the game, so Substring below returns only what this game printed.
		int mark = play.Out.ToString().Length;
		BattleTests.Lose(play, start);
		return play.Out.ToString().Substring(mark);
	}

	static string Retry(Play play)
	{
		// The wait lets the new game come up before BattleTests.Lose starts tapping.
		play.Do("tap RetryBtn", "wait 1.5");
		return Result(play, false);
	}

	[Fact]
	public void BattleResultPaysCoinsSavesTheBestAndRaisesTheLevel()
	{
		using Play play = new Play();
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn");
		while (GmMng.ChrCnt == 2) BattleTests.Tap(play, true);
		// Integer division: 17 characters earn 3 coins. The track number is read now, while this
		// game is still the current one.
		int earn = GmMng.Chars / 5, track = ResultMng.tNo;
		while (GmMng.Life > 0) BattleTests.Tap(play, false);
		while (Play.Find("ResultScene(Clone)") == null) Game.Execute("wait 0.02");
		Assert.Equal(100 + earn, ZPlayerPrefs.GetInt("recCoinCnt"));
		// The saved coins already include the earn, while the digits still show 100 when the
		// result appears.
		Assert.Contains("ResultScene/CoinDig 100 ", play.Screen());

		string log = Result(play, false);
		int score = GmMng.Score;
		string screen = play.Screen();
		Assert.Contains("ResultScene/CoinDig " + (100 + earn), screen);
		Assert.Contains("ScrText \"" + score + "\"", screen);
		Assert.Contains("record:NEW", screen);
		Assert.Contains("[ranking] LEADERBOARD_ID_BATTLE score " + score + " reported", log);
		Assert.Equal(score, PlayerPrefs.GetInt("recBestScr"));
		// A new best leaves setCharLv at 3; the unbeaten retry test ends with 2.
		Assert.Equal(3, PlayerPrefs.GetInt("setCharLv"));
		// The track's slot in the comma list becomes "1"; after the restart DataMng.trackClct
		// reads it back.
		Assert.Equal("1", PlayerPrefs.GetString("setTrackClct").Split(',')[track]);

		string home = play.Do("tap HomeBtn", "wait 3", "show");
		Assert.Contains("StartScene/CoinDig " + (100 + earn), home);
		Assert.Contains("StartScene/BestDig " + score, home);
		Assert.Null(Play.Find("GameScene(Clone)"));
		play.Restart();
		Assert.Equal(1, DataMng.trackClct[track]);
	}

	[Fact]
	public void RetryStartsANewGameAndAnUnbeatenScoreKeepsTheBest()
	{
		using Play play = new Play();
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn");
		BattleTests.Tap(play, true);
		Result(play, false);
		int best = PlayerPrefs.GetInt("recBestScr");
		Assert.True(best > 0);
		GameObject old = Play.Find("GameScene(Clone)");

		play.Do("tap RetryBtn", "wait 2");
		GameObject game = Play.Find("GameScene(Clone)");
		// Compared with == so that Unity's overloaded equality reports the destroyed object as
		// null, which a plain null check would not.
		Assert.True(old == null);
		Assert.NotNull(game.GetComponent<GmMng>());
		Assert.Null(Play.Find("ResultScene(Clone)"));
		Assert.Equal(3, GmMng.Life);
		Assert.Contains("ThemeWord", play.Do("wait 6", "show"));

		string log = Result(play, false);
		Assert.DoesNotContain("record:NEW", play.Screen());
		Assert.DoesNotContain("[ranking]", log);
		Assert.Equal(best, PlayerPrefs.GetInt("recBestScr"));
		Assert.Equal(2, PlayerPrefs.GetInt("setCharLv"));
	}

	[Fact]
	public void ReviewPromptComesOnTheFourthResultUntilAnswered()
	{
		using Play play = new Play();
		play.Do("tap ManageBtn", "tap RecBtn", "tap ManageModal/CloseBtn", "wait 1");
		for (int round = 0; round < 2; round++) {
			for (int n = 1; n <= 3; n++) {
				// Only the very first game (round 0, n 1) starts from the start screen; the rest
				// are retries.
				Assert.Contains("[everyplay] sharing modal shown", round + n == 1 ? Result(play) : Retry(play));
				Assert.Null(DialogManager.Instance.Open);
			}
			// The fourth result of each round shows the review dialog instead of the sharing
			// modal.
			string prompt = Retry(play);
			Assert.DoesNotContain("sharing modal", prompt);
			Assert.Contains("[dialog] レビューのお願い: そろそろ韻に慣れてきましたか？ ストアのレビューで君のライミングを披露しよう！", prompt);
			Assert.NotNull(DialogManager.Instance.Open);
			string answer = play.Do(round == 0 ? "answer no" : "answer yes", "wait 3");
			Assert.Contains("[everyplay] sharing modal shown", answer);
		}
		Assert.Contains("[open] https://play.google.com/store/apps/details?id=jp.rc.Into.Rhythm", play.Out.ToString());
		// Answering "no" in round one and "yes" in round two opens the store page exactly once in
		// the whole run.
		Assert.Single(play.Out.ToString().Split('\n'), l => l.StartsWith("[open]"));
		Assert.Equal(200, ZPlayerPrefs.GetInt("recCoinCnt"));
		Assert.Equal(1, PlayerPrefs.GetInt("setReviewFlag"));
		Assert.Equal(DataMng.AppVer, PlayerPrefs.GetString("setAppVer"));
	}

	[Fact]
	public void InterstitialComesOnTheFirstResultAndThenEveryThird()
	{
		using Play play = new Play();
		// Filling the ratio with one name makes every ad pick choose that network.
		CmnMng.InstAdRatio = Enumerable.Repeat("imobile", 10).ToArray();
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn");
		while (GmMng.Life > 0) BattleTests.Tap(play, false);
		while (Play.Find("ResultScene(Clone)") == null) Game.Execute("wait 0.02");
		Assert.Contains("[ad] i-mobile full screen ad shown", play.Out.ToString());
		Assert.Null(Play.Find("BestObj"));
		Assert.Contains("imobileSdkAdsSpotDidClose", play.Do("wait 1.5"));
		// The best display stays hidden while the full-screen ad is up, and appears once it
		// closes.
		Assert.NotNull(Play.Find("BestObj"));
		Result(play, false);

		CmnMng.InstAdRatio = Enumerable.Repeat("AdGen", 10).ToArray();
		for (int n = 2; n <= 4; n++) {
			string log = Retry(play);
			Assert.Contains("[ad] ADG rectangle shown", log);
			// Results 2 to 4 all show the rectangle, but only the fourth shows the interstitial,
			// giving the first and then every third.
			Assert.Equal(n == 4, log.Contains("[ad] ADG interstitial shown"));
			// The review prompt can open on one of these results; answering it keeps the next
			// retry unblocked.
			if (DialogManager.Instance.Open != null) play.Do("answer no");
		}

		ZPlayerPrefs.SetInt("setNoAdsFlag", 1);
		// With no-ads set, every ad line from this result is a hide.
		Assert.DoesNotContain(Retry(play).Split('\n'), l => l.StartsWith("[ad]") && !l.EndsWith("hidden"));

		string server = Path.Combine(play.Data, "server2");
		Directory.CreateDirectory(server);
		foreach (string f in Directory.GetFiles(Play.Folder("server"))) File.Copy(f, Path.Combine(server, Path.GetFileName(f)));
		// Flipping this server flag to true sends the next result's banner and interstitial to
		// that network instead of the rectangle.
		File.WriteAllText(Path.Combine(server, "Property_v2.php"), File.ReadAllText(Path.Combine(server, "Property_v2.php")).Replace("\"AndAdMobFlag\":\"false\"", "\"AndAdMobFlag\":\"true\""));
		ZPlayerPrefs.SetInt("setNoAdsFlag", 0);
		play.Restart(server: server);
		string admob = Result(play);
		Assert.Contains("[ad] AdMob banner 300x250 at Bottom loaded", admob);
		Assert.Contains("[ad] AdMob interstitial shown", admob);
		Assert.DoesNotContain("ADG rectangle", admob);
	}

	[Fact]
	public void ShareGivesTheDailyPresentOnce()
	{
		using Play play = new Play();
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn");
		BattleTests.Tap(play, true);
		Result(play, false);
		string share = play.Do("tap ShareBtn", "wait 4", "show");
		Assert.Contains("[share] 【イントリズム｜BATTLE】 スコア：" + GmMng.Score + "！", share);
		Assert.Contains(Path.Combine(play.Data, "screenshotR.png"), share);
		Assert.True(File.Exists(Path.Combine(play.Data, "screenshotR.png")));
		Assert.False(CmnMng.processFlag);
		Assert.Contains("ResultScene/CoinDig 200", share);
		// The first share of the day adds 100 coins, from 100 to 200.
		Assert.Equal(200, ZPlayerPrefs.GetInt("recCoinCnt"));

		play.Do("tap ShareBtn", "wait 3");
		Assert.Equal(200, ZPlayerPrefs.GetInt("recCoinCnt"));
		Retry(play);
		play.Do("tap ShareBtn", "wait 3");
		// More shares on the same day, including after a retry, pay nothing.
		Assert.Equal(200, ZPlayerPrefs.GetInt("recCoinCnt"));

		// Moving the last present back one day makes the next share pay again, giving 300.
		PlayerPrefs.SetString("recLastPresent", DateTime.Now.AddDays(-1).ToString());
		Retry(play);
		play.Do("tap ShareBtn", "wait 3");
		Assert.Equal(300, ZPlayerPrefs.GetInt("recCoinCnt"));
	}
}
