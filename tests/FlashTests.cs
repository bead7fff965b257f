/*
 * Plays flash rounds through the Play harness. A round is started from the start screen, the board
 * texts shown while memorizing are recorded, and each question's four balloons are answered by
 * tapping the word of a right or a wrong one. The helpers read the game's static state (answer
 * count, score, theme numbers, the word table) to decide when to tap and which word to tap. They
 * poll in 0.02 s steps so the game clock moves between checks. Calls must follow play order, since
 * each helper waits on state the step before produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlashTests
{
	// The answer balloons still in play.
	static WordMngFls[] Balloons()
	{
		// Only tagged objects whose WordMngFls has effectiveFlag set count, so tapped balloons
		// drop out: a length of 4 marks a fresh question, and an empty result marks an answered
		// one.
		return GameObject.FindGameObjectsWithTag("Baloon").Select(g => g.GetComponent<WordMngFls>()).Where(w => w != null && w.effectiveFlag).ToArray();
	}

	/// <summary>
	/// KindNo is indexed by Score, which equals the number of right answers so far (see the perfect
	/// round). After two right answers, the third theme's kind decides which balloons are right.
	/// </summary>
	static bool IsRight(WordMngFls w) { return WordDb.json["Chara" + GmMngFls.ChrCnt][w.No]["k"].AsInt == GmMngFls.KindNo[GmMngFls.Score]; }

	static string Word(int no) { return (string)WordDb.json["Chara" + GmMngFls.ChrCnt][no]["t"]; }

	static void WaitFor(Play play, Func<bool> done, float seconds = 40f)
	{
		// Each step runs one "wait 0.02" command, so the 40 s default allows up to 2000 steps; the
		// loop stops as soon as done holds.
		for (float t = 0; t < seconds && !done(); t += 0.02f) play.Do("wait 0.02");
		// Checked again after the loop, so a timeout fails the test instead of letting it go on
		// with stale state.
		Assert.True(done());
	}

	// Waits for question q's balloons and taps a right or a wrong one by its word.
	static void Answer(Play play, int q, bool right)
	{
		// Waiting for both the answer count and four live balloons keeps the tap off the previous
		// question's balloons.
		WaitFor(play, () => GmMngFls.AnsCnt == q && Balloons().Length == 4);
		Assert.Contains("ThemeWord \"" + q + "/" + DataMng.GmQueCnt + "\"", play.Screen());
		// At least one right balloon must differ from the theme word itself (ThemeNo at the
		// current Score).
		Assert.Contains(Balloons(), w => IsRight(w) && w.No != GmMngFls.ThemeNo[GmMngFls.Score]);
		// Taps the first balloon whose rightness matches the flag; asking for a wrong one throws
		// if all four are right.
		play.Do("tap " + Word(Balloons().First(w => IsRight(w) == right).No));
	}

	/// <summary>
	/// The result counts as ready only once its scene object is active and the shared processFlag
	/// is cleared.
	/// </summary>
	static void WaitForResult(Play play) { WaitFor(play, () => Play.Find("ResultScene(Clone)") != null && !CmnMng.processFlag); }

	static string Start(Play play)
	{
		play.Do("tap FlashBtn");
		// "show" runs before the start tap, so the returned text still holds the modal's question
		// count.
		return play.Do("show", "tap FlashModal/StartBtn");
	}

	[Fact]
	public void PerfectRoundShowsThemesThenClearsToResultWhoseNextStartsALongerGame()
	{
		using Play play = new Play();
		play.Do("tap ManageBtn", "tap RecBtn", "tap ManageModal/CloseBtn", "wait 1");
		// A fresh save offers four questions, shown as "004".
		Assert.Contains("FlashModal/QueDig 004", Start(play));
		Assert.Equal(2, GmMngFls.ChrCnt);
		// Memorize: each theme with its reading on beats 0 and 2, then 4, 3, 2, 1 on the beats.
		Text board = Play.Find("ThemeWord").GetComponent<Text>();
		List<string> seen = new List<string>();
		List<int> beats = new List<int>();
		WaitFor(play, () => {
			// Adds a board text only when it differs from the last one seen, so each text is
			// paired with the beat it first appeared on.
			if (board.enabled && board.text != "" && (seen.Count == 0 || seen[^1] != board.text)) { seen.Add(board.text); beats.Add(Music.Just.Beat); }
			return GmMngFls.AnsCnt == 1;
		});
		Assert.Equal(4, GmMngFls.ThemeNo.Length);
		IEnumerable<string> themes = GmMngFls.ThemeNo.Select(n => Word(n) + "\n<size=40>" + (string)WordDb.json["Chara2"][n]["r"] + "</size>");
		// The last entry is the first question's header in its sized form.
		Assert.Equal(themes.Concat(new[] { "4", "3", "2", "1", " 1<size= 39>/4</size>" }), seen);
		Assert.Equal(new[] { 0, 2, 0, 2, 0, 1, 2, 3, 0 }, beats);
		for (int q = 1; q <= 4; q++) {
			Answer(play, q, true);
			Assert.Equal(q, GmMngFls.Score);
			Assert.Empty(Balloons());
		}
		WaitForResult(play);
		string result = play.Do("wait 2", "show");
		Assert.Contains("ScrText \"4/4\"", result);
		Assert.Contains("[everyplay] metadata [FLASH] Score: 4/4", play.Out.ToString());
		Assert.Contains("record:CLEAR", result);
		Assert.Contains("ResultScene/NextBtn", result);
		Assert.DoesNotContain("RetryBtn", result);
		// Coins go from 100 to 104, one per right answer; the round with one right answer ends at
		// 101.
		Assert.Contains("ResultScene/CoinDig 104", result);
		Assert.Equal(104, ZPlayerPrefs.GetInt("recCoinCnt"));
		// Clearing raises the saved count from 4 to 5, which is why the next game has five themes.
		Assert.Equal(5, PlayerPrefs.GetInt("recQueCnt2"));
		Assert.Contains("[ranking] LEADERBOARD_ID_FLASH_2 score 4", play.Out.ToString());
		Assert.Equal(2, PlayerPrefs.GetInt("setCharLvFls"));
		// Next: the old game goes, a new one of five questions begins.
		play.Do("tap NextBtn", "wait 2");
		// Exactly one game scene after Next, so the old one was removed rather than stacked.
		Assert.Single(Runner.Objects(), g => g.name == "GameSceneFls(Clone)");
		Assert.Null(Play.Find("ResultScene(Clone)"));
		WaitFor(play, () => GmMngFls.AnsCnt == 1);
		Assert.Equal(5, GmMngFls.ThemeNo.Length);
		Assert.Contains("ThemeWord \"1/5\"", play.Screen());
	}

	[Fact]
	public void WrongTapOrNoAnswerByTheNextBarEndsTheRound()
	{
		using Play play = new Play();
		play.Do("tap ManageBtn", "tap RecBtn", "tap ManageModal/CloseBtn", "wait 1");
		Start(play);
		Answer(play, 1, true);
		Answer(play, 2, false);
		Assert.Contains("board:Miss", play.Screen());
		WaitForResult(play);
		string result = play.Screen();
		Assert.Contains("ScrText \"1/4\"", result);
		Assert.Contains("[everyplay] metadata [FLASH] Score: 1/4", play.Out.ToString());
		Assert.Contains("ResultScene/RetryBtn", result);
		Assert.DoesNotContain("NextBtn", result);
		Assert.DoesNotContain("record:", result);
		Assert.Equal(101, ZPlayerPrefs.GetInt("recCoinCnt"));
		Assert.Equal(4, PlayerPrefs.GetInt("recQueCnt2"));
		// No answer: the balloons fade from beat 2, and the next bar ends the round.
		play.Do("tap RetryBtn");
		WaitFor(play, () => GmMngFls.AnsCnt == 1 && Balloons().Length == 4);
		Image balloon = Balloons()[0].Btn.GetComponent<Image>();
		WaitFor(play, () => Music.Just.Beat == 3);
		// By beat 3 the balloon is under 0.9 alpha, yet the round is not over until the next bar.
		Assert.True(balloon.color.a < 0.9f);
		Assert.False(GmMngFls.overFlag);
		WaitFor(play, () => GmMngFls.overFlag);
		Assert.Contains("board:Miss", play.Screen());
		WaitForResult(play);
		Assert.Contains("ScrText \"0/4\"", play.Screen());
	}

	[Fact]
	public void ExtendKeepsTheBalloonsABarAndSkipCountsAsRight()
	{
		using Play play = new Play();
		// 500 coins cover one extend (100) and two skips (200 each).
		ZPlayerPrefs.SetInt("recCoinCnt", 500);
		Start(play);
		// During the interval the item buttons are absent; they appear once the first question
		// starts.
		WaitFor(play, () => GmMngFls.turn == "Interval");
		Assert.DoesNotContain("ItemBtn", play.Screen());
		WaitFor(play, () => GmMngFls.AnsCnt == 1);
		Assert.Contains("Menus/ItemBtn3 Menus/ItemBtn4", play.Screen());
		// Extend while the balloons fade: they come back and stay through the next bar.
		Image balloon = Balloons()[0].Btn.GetComponent<Image>();
		WaitFor(play, () => Music.Just.Beat == 3);
		Assert.True(balloon.color.a < 0.9f);
		play.Do("tap ItemBtn3", "wait 0.1");
		Assert.Equal(400, ZPlayerPrefs.GetInt("recCoinCnt"));
		Assert.DoesNotContain("ItemBtn3", play.Screen());
		// On beat 1 of the next bar, the extended balloons are still live at full alpha and the
		// question has not advanced.
		WaitFor(play, () => Music.Just.Beat == 1);
		Assert.Equal(4, Balloons().Length);
		Assert.True(balloon.color.a > 0.99f);
		Assert.Equal(1, GmMngFls.AnsCnt);
		Assert.False(GmMngFls.overFlag);
		play.Do("tap ItemBtn4");
		// A skip costs 200 and counts as a right answer: Score becomes 1 and the balloons go.
		Assert.Equal(200, ZPlayerPrefs.GetInt("recCoinCnt"));
		Assert.Equal(1, GmMngFls.Score);
		Assert.Empty(Balloons());
		Answer(play, 2, true);
		Answer(play, 3, true);
		WaitFor(play, () => GmMngFls.AnsCnt == 4 && Balloons().Length == 4);
		play.Do("tap ItemBtn4");
		Assert.True(GmMngFls.clearFlag);
		WaitForResult(play);
		string result = play.Screen();
		Assert.Contains("ScrText \"4/4\"", result);
		Assert.Contains("ResultScene/NextBtn", result);
		// 500 - 100 - 200 - 200 leaves 0, plus 4 for the four answers counted right, skips
		// included.
		Assert.Equal(4, ZPlayerPrefs.GetInt("recCoinCnt"));
	}

	[Fact]
	public void SixRightAtTheCurrentFlashLevelUnlocksTheNextCount()
	{
		using Play play = new Play();
		PlayerPrefs.SetInt("recQueCnt2", 8);
		Assert.Contains("FlashModal/QueDig 008", play.Do("tap FlashBtn", "show"));
		// Two steps down and one up: 8 to 7 to 6, then back to 7.
		Assert.Contains("FlashModal/QueDig 007", play.Do("tap QueNum1/ArrowBot", "tap QueNum1/ArrowBot", "tap QueNum1/ArrowTop", "show"));
		play.Do("tap FlashModal/StartBtn");
		for (int q = 1; q <= 6; q++) Answer(play, q, true);
		Answer(play, 7, false);
		WaitForResult(play);
		Assert.Contains("ScrText \"6/7\"", play.Screen());
		Assert.Equal(3, PlayerPrefs.GetInt("setCharLvFls"));
		// The saved count stays 8, since 6/7 did not clear the round.
		Assert.Equal(8, PlayerPrefs.GetInt("recQueCnt2"));
		// Six right below the current level unlocks nothing more.
		play.Do("tap RetryBtn");
		for (int q = 1; q <= 6; q++) Answer(play, q, true);
		Answer(play, 7, false);
		WaitForResult(play);
		Assert.Equal(3, PlayerPrefs.GetInt("setCharLvFls"));
		// The start screen now offers three letters, with its own count.
		play.Do("tap HomeBtn", "wait 3", "tap FlashBtn");
		Assert.Contains("FlashModal/FlsChar3", play.Screen());
		// The three-letter count keeps its own saved question count, starting at 4.
		Assert.Contains("FlashModal/QueDig 004", play.Do("tap FlsChar3", "show"));
		play.Do("tap FlashModal/StartBtn");
		Answer(play, 1, true);
		Assert.Equal(3, GmMngFls.ChrCnt);
		Assert.Equal(3, PlayerPrefs.GetInt("setCharLvFls"));
	}
}
