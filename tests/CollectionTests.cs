/*
 * Drives the collection screen — vowel slots with arrows, search, letter buttons and the track
 * player — and checks its lists against lists built straight from server/WordDataX.json. List
 * reads the words of Chara2 to Chara5, keeps those the filter accepts, sorts them by reading and
 * formats them like the screen's "texts:" line. The search results must therefore match the data
 * file in content and in order.
 */
using System;
using System.Linq;
using System.IO;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class CollectionTests
{
	// The list a search should give: the heading, then each word with its reading, in reading order.
	static string List(string heading, Func<JSONNode, bool> take)
	{
		JSONNode data = JSONNode.Parse(File.ReadAllText(Play.Folder("server/WordDataX.json")));
		// Enumerable.Range(2, 4) gives 2, 3, 4 and 5. OrderBy keeps the file order of words with
		// the same reading, and the screen has to use the same culture comparison for the order to
		// match.
		var words = Enumerable.Range(2, 4).SelectMany(n => Enumerable.Range(0, data["Chara" + n].Count).Select(i => data["Chara" + n][i]))
			.Where(take).OrderBy(w => (string)w["r"], StringComparer.CurrentCulture);
		// The trailing newline makes a Contains check reach the line's end, so a list with extra
		// words at the end fails.
		return "texts: Heading \"《" + heading + "》\"" + string.Concat(words.Select(w => " | Word \"" + (string)w["t"] + "\" | Read \"" + (string)w["r"] + "\"")) + "\n";
	}

	/// <summary>
	/// Slots in use show at alpha 1; unused slots are dimmed to 0.6.
	/// </summary>
	static float Alpha(string slot) { return Play.Find(slot).GetComponent<SpriteRenderer>().color.a; }

	[Fact]
	public void PatternSearchListsExactlyTheWordsOfThePatternInReadingOrder()
	{
		using Play play = new Play();
		play.Do("tap CollectBtn", "wait 1");
		// Only the first three slots start out usable; setting slot 2 opens slot 3 and gives it an
		// arrow.
		Assert.Equal(0.6f, Alpha("Rhyme3"), 2);
		Assert.DoesNotContain("Rhyme3/ArrowBot", play.Screen());
		string screen = play.Do("tap Rhyme2/ArrowBot", "show");
		Assert.Contains("vowel0:あ vowel1:あ vowel2:あ", screen);
		Assert.Contains("Rhyme3/ArrowBot", screen);
		Assert.Equal(1f, Alpha("Rhyme3"), 2);
		screen = play.Do("tap SearchBtn", "show");
		// Three あ slots expect the words whose "k" is "111".
		Assert.Contains(List("あああ", w => (string)w["k"] == "111"), screen);
		Assert.DoesNotContain("[CloseBtn", play.Do("tap Close", "show"));
		Assert.Null(Play.Find("RhymeList(Clone)"));
	}

	[Fact]
	public void ArrowsStopAtTheirEndsAndEmptyingASlotClearsTheOnesAfter()
	{
		using Play play = new Play();
		play.Do("tap CollectBtn", "wait 1", "tap Rhyme2/ArrowBot", "tap Rhyme3/ArrowBot", "tap Rhyme3/ArrowBot", "tap Rhyme4/ArrowBot");
		// Two taps move slot 3 from あ to い.
		Assert.Contains("vowel2:あ vowel3:い vowel4:あ", play.Screen());
		// Emptying slot 2 also clears slots 3 and 4, which turn dim again and lose their arrows.
		string screen = play.Do("tap Rhyme2/ArrowTop", "show");
		Assert.Contains("vowel1:あ\n", screen);
		Assert.DoesNotContain("Rhyme3/Arrow", screen);
		Assert.Equal(0.6f, Alpha("Rhyme3"), 2);
		Assert.Equal(0.6f, Alpha("Rhyme4"), 2);
		// Four taps move slot 0 from あ to お and five move slot 1 to ん; the bottom arrows disappear
		// at those last entries.
		for (int i = 0; i < 4; i++) play.Do("tap Rhyme0/ArrowBot");
		for (int i = 0; i < 5; i++) play.Do("tap Rhyme1/ArrowBot");
		screen = play.Screen();
		Assert.Contains("vowel0:お vowel1:ん", screen);
		Assert.DoesNotContain("Rhyme0/ArrowBot", screen);
		Assert.DoesNotContain("Rhyme1/ArrowBot", screen);
		Assert.Contains("Rhyme1/ArrowTop", screen);
		// Four taps back up bring slot 0 to its first entry, where its top arrow disappears.
		play.Do("tap Rhyme0/ArrowTop", "tap Rhyme0/ArrowTop", "tap Rhyme0/ArrowTop", "tap Rhyme0/ArrowTop");
		Assert.DoesNotContain("Rhyme0/ArrowTop", play.Screen());
		Assert.Contains(List("あん", w => (string)w["k"] == "16"), play.Do("tap SearchBtn", "show"));
	}

	[Fact]
	public void LetterButtonListsEveryWordStartingWithThatLetter()
	{
		using Play play = new Play();
		Assert.Equal("か", DataMng.letter[5]);
		string screen = play.Do("tap CollectBtn", "wait 1", "tap Char5", "show");
		// Ordinal comparison keeps the prefix test to the exact character, as the screen's list is
		// expected to.
		Assert.Contains(List("か", w => ((string)w["r"]).StartsWith("か", StringComparison.Ordinal)), screen);
		Assert.Contains("Read \"かたつむり\"", screen);
	}

	[Fact]
	public void TracksPlaySwitchAndStopWithTheStartMusic()
	{
		using Play play = new Play();
		// Only the first two tracks are marked as collected; the restart makes the app read the
		// setting.
		PlayerPrefs.SetString("setTrackClct", "1,1,0,0");
		play.Restart();
		string screen = play.Do("tap CollectBtn", "wait 1", "tap TrackBtn", "show");
		Assert.Contains("TrackPanel/PlayBtn0 TrackPanel/PlayBtn1 ", screen);
		Assert.DoesNotContain("PlayBtn2", screen);
		AudioSource track = Play.Find("Collection(Clone)").GetComponent<AudioSource>();
		screen = play.Do("tap PlayBtn0", "wait 1", "show");
		Assert.Contains("playing: Collection\n", screen);
		Assert.Equal("Track0", track.clip.name);
		Assert.Contains("stop:StopIcon play:PlayIcon", screen);
		screen = play.Do("tap PlayBtn1", "show");
		// Switching tracks locks input for a moment, and the new track plays after the wait.
		Assert.Contains("(busy: input locked)", screen);
		screen = play.Do("wait 1", "show");
		Assert.Equal("Track1", track.clip.name);
		Assert.Contains("playing: Collection\n", screen);
		Assert.Contains("play:PlayIcon stop:StopIcon", screen);
		// Tapping the track that is playing stops it and brings back the start music.
		screen = play.Do("tap PlayBtn1", "wait 1", "show");
		Assert.Contains("playing: StartScene\n", screen);
		Assert.False(CmnMng.processFlag);

		// Going to the rhyme tab while a track plays also brings back the start music.
		screen = play.Do("tap PlayBtn0", "wait 1", "tap RhymeBtn", "wait 1", "show");
		Assert.Contains("playing: StartScene\n", screen);
		Assert.Contains("vowel0:あ", screen);

		play.Do("tap TrackBtn", "tap PlayBtn1", "wait 1");
		Assert.NotNull(Play.Find("Collection(Clone)"));
		// Closing the collection while a track plays removes it and brings back the start music.
		screen = play.Do("tap Collection/CloseBtn", "wait 1", "show");
		Assert.Null(Play.Find("Collection(Clone)"));
		Assert.Contains("StartScene/CollectBtn", screen);
		Assert.Contains("playing: StartScene\n", screen);
	}

	[Fact]
	public void OpenedFromAResultItShowsTheBannerAndGivesTheResultBackOnClose()
	{
		using Play play = new Play();
		// With no taps, the battle ends on its own within 60 seconds and shows the score.
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn", "wait 60");
		Assert.Contains("IndexText \"BATTLE SCORE\"", play.Screen());
		string said = play.Do("tap ResultScene/CollectBtn", "wait 1", "show");
		Assert.Contains("[ad] ADG rectangle hidden", said);
		Assert.Contains("[ad] ADG banner shown", said);
		Assert.DoesNotContain("IndexText", said);
		Assert.Contains("Collection/CloseBtn", said);
		// Closing reverses the ad swap and brings back the same result screen.
		said = play.Do("tap Collection/CloseBtn", "show");
		Assert.Contains("[ad] ADG banner hidden", said);
		Assert.Contains("[ad] ADG rectangle shown", said);
		Assert.Contains("IndexText \"BATTLE SCORE\"", said);
		Assert.Contains("ResultScene/CollectBtn", said);
	}
}
