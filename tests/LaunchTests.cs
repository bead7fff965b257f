/*
 * Checks what the program does at boot, depending on the data folder and the server folder the
 * harness points it to: a first start, a second start, an update whose word file is empty, and an
 * offline start. Each test compares the number of words loaded into WordDb with the count in
 * either the server's or the bundled JSON file, to tell which source was used.
 */
using System.IO;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class LaunchTests
{
	/// <summary>
	/// Parses the whole file and counts the entries under "Chara" plus n; n = 2 reads the "Chara2"
	/// array.
	/// </summary>
	static int Words(string file, int n) { return JSONNode.Parse(File.ReadAllText(file))["Chara" + n].Count; }

	[Fact]
	public void FirstStartOnlineGivesThePresentAndTheDownloadedWords()
	{
		using Play play = new Play();
		string screen = play.Screen();
		Assert.Contains("StartScene/CoinDig 100", screen);
		Assert.Contains("StartScene/BestDig 0", screen);
		Assert.Equal("MainScene", Runner.SceneName);
		Assert.Equal(Words(Play.Folder("server/WordDataX.json"), 2), WordDb.json["Chara2"].Count);
		// A first online start loads the server's words and saves version 1.
		Assert.Equal(1, PlayerPrefs.GetInt("recDbVer"));
		Assert.Equal(0, PlayerPrefs.GetInt("setMusicFlag"));
		Assert.Equal(1, PlayerPrefs.GetInt("setRecFlag"));
		Assert.Equal(4, PlayerPrefs.GetInt("recQueCnt5"));
		Assert.Equal("0", PlayerPrefs.GetString("setTrackClct"));
		Assert.Contains("[analytics] app view", play.Out.ToString());
		Assert.True(File.Exists(Path.Combine(play.Data, "SaveData.xml")));
	}

	[Fact]
	public void SecondStartGivesNoSecondPresentAndDownloadsNothing()
	{
		using Play play = new Play();
		string uuid = CmnMng.UUID;
		play.Restart();
		Assert.Contains("StartScene/CoinDig 100", play.Screen());
		// Searching from the last "session start" limits the check to the restarted run's output.
		Assert.DoesNotContain("WordDataX.json", play.Out.ToString().Substring(play.Out.ToString().LastIndexOf("session start")));
		Assert.Equal(Words(Play.Folder("server/WordDataX.json"), 3), WordDb.json["Chara3"].Count);
		Assert.Equal(uuid, CmnMng.UUID);
	}

	[Fact]
	public void InvalidDownloadFallsBackToTheBundledWordsAndKeepsTheCache()
	{
		using Play play = new Play();
		string cache = ZPlayerPrefs.GetString("setWord");
		string server = Path.Combine(play.Data, "server2");
		Directory.CreateDirectory(server);
		foreach (string f in Directory.GetFiles(Play.Folder("server"))) File.Copy(f, Path.Combine(server, Path.GetFileName(f)));
		// Raising DbVer2 from 1 to 2 makes an update due, while the served word file holds an
		// empty Chara2 list and ipcheck returns an HTML page.
		File.WriteAllText(Path.Combine(server, "Property_v2.php"), File.ReadAllText(Path.Combine(server, "Property_v2.php")).Replace("\"DbVer2\":\"1\"", "\"DbVer2\":\"2\""));
		File.WriteAllText(Path.Combine(server, "WordDataX.json"), "{\"Chara2\":[]}");
		File.WriteAllText(Path.Combine(server, "ipcheck.php"), "<html>Service Unavailable</html>");
		play.Restart(server: server);
		Assert.NotNull(DialogManager.Instance.Open);
		// The dialog has to be answered before the boot goes on.
		play.Do("answer yes", "wait 3");
		Assert.Equal(Words(Play.Folder("Resources/WordDataX.json"), 2), WordDb.json["Chara2"].Count);
		// The failed update leaves the cached words and the saved version as they were.
		Assert.Equal(cache, ZPlayerPrefs.GetString("setWord"));
		Assert.Equal(1, PlayerPrefs.GetInt("recDbVer"));
		Assert.Equal("MainScene", Runner.SceneName);
		Assert.DoesNotContain("Exception", play.Out.ToString());
		// The next start is no update: the cached words come back with their own counts.
		play.Restart();
		Assert.Equal(Words(Play.Folder("server/WordDataX.json"), 2), WordDb.json["Chara2"].Count);
		// setWordCnt2 holds one less than the number of words, e.g. 120 for 121 entries.
		Assert.Equal(WordDb.json["Chara2"].Count - 1, PlayerPrefs.GetInt("setWordCnt2"));
	}

	[Fact]
	public void OfflineStartGoesThroughTheDialogToTheStartScreen()
	{
		using Play play = new Play(offline: true);
		Assert.Equal("Boot", Runner.SceneName);
		Assert.NotNull(DialogManager.Instance.Open);
		string screen = play.Do("answer yes", "wait 3", "show");
		Assert.Contains("StartScene/CoinDig 0", screen);
		Assert.DoesNotContain("OutAdObj", screen);
		Assert.DoesNotContain("Exception", play.Out.ToString());
		Assert.Equal(Words(Play.Folder("Resources/WordDataX.json"), 5), WordDb.json["Chara5"].Count);
		// An offline start stays in Boot behind a dialog; after "yes" it reaches a start screen
		// with 0 coins, no outside ad and the bundled words.
		Assert.Equal(2, CmnMng.InstWaitCnt);
	}
}
