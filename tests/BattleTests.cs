/*
 * Plays battles through a Play session and reads the game state from static fields such as
 * GmMng.Life, GmMng.Chars and Music.CurrentSection. The helpers find the balloons on screen,
 * decide from the word data whether a balloon's word matches the current kind, and tap new
 * balloons by the first line of their text, waiting in 0.02 s steps in between. Tests use these
 * helpers for scoring, lost hearts, fever and level-up, coin items, and pause, resume and home.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// A balloon counts only if its tagged object has a WordMng whose canvas is enabled; hidden
	/// balloons still carry the tag.
	/// </summary>
	internal static WordMng[] Balloons() { return GameObject.FindGameObjectsWithTag("Baloon").Select(g => g.GetComponent<WordMng>()).Where(w => w != null && w.cnvs.enabled).ToArray(); }

	/// <summary>
	/// GmMng.ChrCnt picks the word list, "Chara2" at the start of a battle, and a word rhymes when
	/// its "k" value equals GmMng.KindNo.
	/// </summary>
	internal static bool Rhymes(WordMng w) { return WordDb.json["Chara" + GmMng.ChrCnt][w.No]["k"].AsInt == GmMng.KindNo; }

	/// <summary>
	/// The text is escaped so brackets and dots in it are counted literally.
	/// </summary>
	internal static int Count(string screen, string what) { return Regex.Matches(screen, Regex.Escape(what)).Count; }

	// Taps, by its word, the first new balloon that rhymes (or not) as soon as it shows.
	internal static string Tap(Play play, bool rhyme)
	{
		// Balloons already showing are left out, so every call taps a balloon that appeared after
		// the call began.
		WordMng[] old = Balloons();
		for (int i = 0; i < 2000; i++) {
			// Looks for a balloon only while startFlag is set and changeFlag is not; at other
			// times it just lets the game run.
			WordMng w = GmMng.startFlag && !GmMng.changeFlag ? Balloons().Except(old).FirstOrDefault(b => Rhymes(b) == rhyme) : null;
			if (w != null) {
				Assert.NotEqual(GmMng.ThemeNo, w.No);
				// The button is tapped by the first line of the balloon's text; the show command
				// returns the screen after the tap.
				return play.Do("tap " + w.BtnText.text.Split('\n')[0], "show");
			}
			// 2000 steps of 0.02 s give the game 40 seconds to send a matching balloon before the
			// test fails.
			Game.Execute("wait 0.02");
		}
		throw new Xunit.Sdk.XunitException("no balloon came");
	}

	// Taps wrong words until the hearts are gone, then waits for the result screen to take input.
	internal static void Lose(Play play, bool start = true)
	{
		// Passing false lets a test that has already started a battle, or already lost its hearts,
		// just wait for the result.
		if (start) play.Do("tap BattleBtn", "tap BattleModal/StartBtn");
		while (GmMng.Life > 0) Tap(play, false);
		// Waits up to 400 × 0.05 = 20 s for the result scene to exist and processFlag to clear,
		// and stops sooner if a dialog opens.
		for (int i = 0; i < 400 && (Play.Find("ResultScene(Clone)") == null || CmnMng.processFlag) && DialogManager.Instance.Open == null; i++) Game.Execute("wait 0.05");
	}

	[Fact]
	public void RhymesScoreAndThreeWrongTapsEndInTheResult()
	{
		using Play play = new Play();
		string intro = play.Do("tap BattleBtn", "tap BattleModal/StartBtn", "wait 6", "show");
		// The song's tempo has to equal the bpm stored for the chosen track, ResultMng.tNo.
		Assert.Equal(DataMng.bpms[ResultMng.tNo], Music.CurrentSection.Tempo);
		SimpleJSON.JSONNode theme = WordDb.json["Chara2"][GmMng.ThemeNo];
		Assert.Contains("ThemeWord \"" + (string)theme["t"] + " " + (string)theme["r"] + "\"", intro);
		Assert.Equal(theme["k"].AsInt, GmMng.KindNo);
		Assert.Equal(0f, Play.Find("Stage1").transform.position.x);
		Assert.Equal(1f, Play.Find("Speakers").transform.localScale.y);
		Assert.Equal(0f, Play.Find("Crowd1").transform.localScale.y);
		Assert.DoesNotContain("rec:REC", intro);

		Assert.Contains("RightSE", Tap(play, true));
		string right = Tap(play, true);
		Assert.Matches("board:(Good|Great|Nice)", right);
		Assert.DoesNotContain("ThemeWord", right);
		// Each right tap scores the tempo times 2, cast to int, so at tempo 120 one tap gives 240
		// and two give 480.
		int per = (int)(Music.CurrentSection.Tempo * 2);
		Assert.Contains("GameScene/ScoreDig " + 2 * per, play.Do("wait 1", "show"));
		Assert.Equal(4, GmMng.Chars);
		Assert.Contains("ThemeWord", play.Screen());

		// Each wrong tap takes one heart, leaving 2, then 1, then 0 on screen.
		for (int hearts = 2; hearts >= 0; hearts--) {
			string miss = Tap(play, false);
			Assert.Contains("WrongSE", miss);
			Assert.Equal(hearts, Count(miss, "heart:Heart"));
		}
		Assert.Contains("board:GameOver", play.Do("wait 1", "show"));
		// After game over the track display is gone and the stage sprite has faded to below 0.1
		// alpha.
		Assert.DoesNotContain("TrackMng", play.Do("wait 3", "show"));
		Assert.True(Play.Find("Stage1").GetComponent<SpriteRenderer>().color.a < 0.1f);
		Lose(play, false);
		GameObject result = Play.Find("ResultScene(Clone)");
		// The result screen is created as a child of the game scene, not beside it.
		Assert.Equal("GameScene(Clone)", result.transform.parent.name);
		Assert.Contains("IndexText \"BATTLE SCORE\" | ScrText \"" + 2 * per + "\"", play.Screen());
	}

	[Fact]
	public void IgnoredRhymesCostAHeartAndRightStreaksBringFeverAndMoreLetters()
	{
		using Play play = new Play();
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn");
		var seen = new System.Collections.Generic.HashSet<WordMng>();
		// Waits without tapping for up to 3000 × 0.02 = 60 s until a heart is lost, noting every
		// rhyming balloon shown; the asserts expect that loss after exactly four rhyming balloons
		// were left untapped.
		for (int i = 0; i < 3000 && GmMng.Life == 3; i++) {
			foreach (WordMng w in Balloons()) if (Rhymes(w)) seen.Add(w);
			Game.Execute("wait 0.02");
		}
		Assert.Equal(2, GmMng.Life);
		Assert.Equal(4, seen.Count);

		// A streak of four right taps gives no fever; the fifth brings four fever spots and the
		// Fever board.
		for (int n = 1; n <= 4; n++) Assert.DoesNotContain("fever:", Tap(play, true));
		string fever = Tap(play, true);
		Assert.Equal(4, Count(fever, "fever:FeverSpot"));
		Assert.Contains("board:Fever", play.Do("wait 1", "show"));
		while (GmMng.Chars < 22) Tap(play, true);
		Assert.Equal(2, GmMng.ChrCnt);
		Assert.Contains("board:LevelUp", Tap(play, true));
		Assert.Equal(3, GmMng.ChrCnt);
		Assert.Contains("ThemeWord \"" + (string)WordDb.json["Chara3"][GmMng.ThemeNo]["t"] + " ", play.Do("wait 3", "show"));
		Assert.Equal(1f, Play.Find("Crowd1").transform.localScale.y);
	}

	[Fact]
	public void ItemsCostCoinsAndGreyOutWhenShort()
	{
		using Play play = new Play();
		// 400 coins are enough for the three items bought below: 200, then 100, then 50.
		ZPlayerPrefs.SetInt("recCoinCnt", 400);
		string start = play.Do("tap BattleBtn", "tap BattleModal/StartBtn", "wait 6", "show");
		Assert.Contains("Menus/ItemBtn1", start);
		// With all hearts left, the heart item is not offered; one wrong tap below makes it
		// appear.
		Assert.DoesNotContain("ItemBtn2", start);

		Tap(play, false);
		string life = play.Do("tap ItemBtn2", "show");
		Assert.Equal(3, Count(life, "heart:Heart"));
		Assert.Contains("GameScene/CoinDig 200", life);
		Assert.Equal(200, ZPlayerPrefs.GetInt("recCoinCnt"));

		play.Do("tap ItemBtn1");
		Assert.Equal(100, ZPlayerPrefs.GetInt("recCoinCnt"));
		// Once used, the item's sprite is tinted to 0.4 red.
		Assert.Equal(0.4f, Play.Find("ItemBtn1").GetComponent<SpriteRenderer>().color.r);
		int balloons = 0;
		// For 15 music time units after that item is bought, every balloon on screen must rhyme.
		for (float t = 0; t < Music.MusicTimeUnit * 15; t += 0.02f) {
			foreach (WordMng w in Balloons()) { Assert.True(Rhymes(w)); balloons++; }
			Game.Execute("wait 0.02");
		}
		Assert.True(balloons > 0);

		play.Do("wait 3", "tap ItemBtn0");
		Assert.Equal(50, ZPlayerPrefs.GetInt("recCoinCnt"));
		WordMng[] before = Balloons(), now;
		while ((now = Balloons().Except(before).ToArray()).Length == 0) Game.Execute("wait 0.02");
		float shown = Time.time;
		while (now[0].BtnText.color.a > 0.99f) Game.Execute("wait 0.02");
		// After the time item, a new balloon stays fully opaque for 16 to 17 time units before it
		// starts to fade.
		Assert.InRange(Time.time - shown, Music.MusicTimeUnit * 16, Music.MusicTimeUnit * 17);

		// While the extra time runs its button stays off, also when a wrong tap refreshes the buttons.
		string busy = play.Do("tap ItemBtn0", "show");
		Assert.DoesNotContain("ItemBtn", busy);
		Assert.Contains("GameScene/CoinDig 50", busy);
		Assert.DoesNotContain("ItemBtn", Tap(play, false));
		// Neither the tap on the running item nor the wrong tap costs coins.
		Assert.Equal(50, ZPlayerPrefs.GetInt("recCoinCnt"));
	}

	[Fact]
	public void PauseResumeAndHome()
	{
		using Play play = new Play();
		// Turning recording on in the manage modal makes the battle record.
		play.Do("tap ManageBtn", "tap RecBtn", "tap ManageModal/CloseBtn", "wait 1");
		string playing = play.Do("tap BattleBtn", "tap BattleModal/StartBtn", "wait 8", "show");
		Assert.Contains("rec:REC", playing);
		Assert.Contains("[everyplay] recording started", playing);

		play.Do("tap ItemBtn0");
		string paused = play.Do("tap PauseBtn", "show");
		Assert.Contains("pause:PauseRect", paused);
		Assert.Contains("[ad] ADG centre rectangle", paused);
		Assert.DoesNotContain("ThemeWord", paused);
		// While paused, the theme word and the balloon buttons are hidden, and the home button
		// shows up only after two seconds.
		Assert.DoesNotContain("[Btn", paused);
		Assert.DoesNotContain("HomeBtn", paused);
		paused = play.Do("wait 2", "show");
		Assert.Contains("GameScene/HomeBtn GameScene/ResumeBtn", paused);
		Assert.DoesNotContain("TrackMng", paused);

		play.Do("tap ResumeBtn");
		// pauseFlag stays set after the tap on resume and clears later, at which point the game is
		// on beat 3.
		Assert.True(GmMng.pauseFlag);
		while (GmMng.pauseFlag) Game.Execute("wait 0.02");
		Assert.Equal(3, Music.Just.Beat);
		Assert.Contains("ThemeWord", play.Do("wait 1", "show"));
		// The extra time stopped by the pause runs again and ends.
		Assert.True(GmMng.delayFlag);
		// The invariant format keeps a decimal point in the command whatever the culture is, so
		// the wait parses; 64 time units are enough for the extra time to end.
		Assert.Contains("Menus/ItemBtn0", play.Do(System.FormattableString.Invariant($"wait {Music.MusicTimeUnit * 64}"), "show"));
		Assert.False(GmMng.delayFlag);

		// The app goes to the background and back, and the player resumes before the fade would end.
		Assert.Contains("GameScene/ResumeBtn", play.Do("pause", "resume", "show"));
		play.Do("tap ResumeBtn", "wait 3");
		string back = play.Screen();
		Assert.False(GmMng.pauseFlag);
		Assert.Contains("TrackMng", back);
		Assert.DoesNotContain("ResumeBtn", back);

		string home = play.Do("tap PauseBtn", "wait 2", "tap HomeBtn", "wait 1", "show");
		// Going home stops the recording, brings back the start music and removes the game scene.
		Assert.Contains("[everyplay] recording stopped", home);
		Assert.Contains("playing: StartScene", home);
		Assert.Contains("copyright:Copyright", home);
		Assert.Null(Play.Find("GameScene(Clone)"));
	}
}
