/*
 * Checks the start screen and its modals: the coin and best digits, the outside ad, the rewards
 * button, letter-count choice, question-count arrows, how-to pages, settings, and the links each
 * button opens. Set writes int preferences and then restarts, so the screen is built from them.
 * Restart copies the server folder, changes one file, and restarts against that copy. The tests
 * read both the printed screen and object state found through Play.Find.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartScreenTests
{
	/// <summary>
	/// Play.Find returns only active objects, so asking for a hidden one throws here.
	/// </summary>
	static float Alpha(string name) { return Play.Find(name).GetComponent<SpriteRenderer>().color.a; }

	static void Set(Play play, params (string key, int value)[] prefs)
	{
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
		play.Restart();
	}

	[Fact]
	public void LaunchShowsCoinsBestMusicVideoAdAndRewards()
	{
		using Play play = new Play();
		string screen = play.Screen();
		Assert.Contains("StartScene/CoinDig 100 | StartScene/BestDig 0", screen);
		// Three coin digits shift the coin display to 0.32.
		Assert.Equal(0.32f, Play.Find("CoinDig").transform.localPosition.x, 3);
		Assert.Equal(0f, Play.Find("BestDig").transform.localPosition.x, 3);
		Assert.Contains("playing: StartScene", screen);
		Assert.Contains("StartScene/FreeCoinBtn StartScene/OutAdObj StartScene/RakutenObj", screen);
		Assert.Equal(1f, Alpha("FreeCoinBtn"));
		// The outside ad: the picked image is downloaded, written and made into the sprite.
		Assert.Contains("[www] https://ads.example/appli/InRhythm/AppImg/" + StartMng.OutAdNo + ".png", play.Out.ToString());
		Assert.True(File.Exists(Path.Combine(play.Data, "AppImg.png")));
		// A sprite name other than the object's own shows that the downloaded image replaced the
		// default.
		Assert.NotEqual("OutAdObj", Play.Find("OutAdObj").GetComponent<SpriteRenderer>().sprite.name);
		Assert.DoesNotContain("badge:", screen);
		SessionM.GetInstance().LogAction("1Day1Play");
		Assert.Contains("badge:Badge", play.Do("wait 0.1", "show"));
		// Tapping the rewards button claims the one logged action, and the badge then goes.
		Assert.Contains("portal shown, 1 claimed", play.Do("tap RakutenObj"));
		Assert.DoesNotContain("badge:", play.Do("wait 0.1", "show"));
		// The rewards button needs both the server's flag and the JP area.
		Assert.DoesNotContain("RakutenObj", Restart(play, "Property_v2.php", "\"RakutenFlag\":\"true\"", "\"RakutenFlag\":\"false\""));
		Assert.DoesNotContain("RakutenObj", Restart(play, "ipcheck.php", "JP", "US"));
	}

	// Starts again on a copy of the server with one file changed; returns the screen 3 s later.
	static string Restart(Play play, string file, string from, string to)
	{
		// Naming the folder after the changed file gives each call its own copy.
		string server = Path.Combine(play.Data, "server-" + file);
		Directory.CreateDirectory(server);
		foreach (string f in Directory.GetFiles(Play.Folder("server"))) File.Copy(f, Path.Combine(server, Path.GetFileName(f)));
		File.WriteAllText(Path.Combine(server, file), File.ReadAllText(Path.Combine(server, file)).Replace(from, to));
		play.Restart(server: server);
		return play.Do("wait 3", "show");
	}

	[Fact]
	public void ChoosingALetterCountRefusesLockedOnes()
	{
		using Play play = new Play();
		Set(play, ("setCharLv", 3), ("setCharLvFls", 3));
		string screen = play.Do("tap BattleBtn", "show");
		Assert.Contains("BattleModal/BtlChar3(dim)", screen);
		// Levels of 3 allow counts 2 and 3; 4 and 5 show as locked.
		Assert.Contains("shows: copyright:Copyright BtlChar4:Lock BtlChar5:Lock", screen);
		Assert.DoesNotContain("BtlChar2", screen);
		// The selected count is left out of the button list and drawn at full alpha.
		Assert.Equal(1f, Alpha("BtlChar2"));
		play.Do("tap BtlChar4");
		// Tapping a locked count leaves the choice at 2.
		Assert.Equal(2, DataMng.charNo);
		screen = play.Do("tap BtlChar3", "show");
		Assert.Equal(3, DataMng.charNo);
		Assert.Contains("BattleModal/BtlChar2(dim)", screen);
		Assert.DoesNotContain("BtlChar3", screen.Substring(screen.IndexOf("buttons:")));
		// An unselected count is dimmed to 0x99/255, about 0.6 alpha.
		Assert.Equal(0x99 / 255f, Alpha("BtlChar2"), 3);
		play.Do("tap CloseBtn", "tap FlashBtn", "tap FlsChar5", "tap FlsChar3");
		// The flash choice is kept apart: locked 5 is refused, 3 is taken, and the battle choice
		// is unchanged.
		Assert.Equal(3, DataMng.charNoFls);
		Assert.Equal(3, DataMng.charNo);
	}

	[Fact]
	public void QuestionCountStepsBetweenFourAndTheSavedCount()
	{
		using Play play = new Play();
		Set(play, ("recQueCnt2", 30), ("recQueCnt3", 150), ("setCharLvFls", 3));
		string screen = play.Do("tap FlashBtn", "show");
		Assert.Contains("FlashModal/QueDig 030", screen);
		// At the saved maximum only the down arrows show.
		Assert.Contains("QueNum1/ArrowBot QueNum10/ArrowBot FlashModal/StartBtn", screen);
		screen = play.Do("tap QueNum10/ArrowBot", "show");
		Assert.Contains("QueDig 020", screen);
		Assert.Contains("QueNum1/ArrowTop QueNum1/ArrowBot QueNum10/ArrowTop QueNum10/ArrowBot FlashModal/StartBtn", screen);
		screen = play.Do("tap QueNum10/ArrowBot", "tap QueNum10/ArrowBot", "show");
		// Two more tens down from 20 stop at the floor of 4 (20, 10, then 4) instead of reaching
		// 0.
		Assert.Contains("QueDig 004", screen);
		Assert.Contains("QueNum1/ArrowTop QueNum10/ArrowTop FlashModal/StartBtn", screen);
		Assert.Equal(4, DataMng.GmQueCnt);
		screen = play.Do("tap QueNum10/ArrowTop", "tap QueNum10/ArrowTop", "tap QueNum10/ArrowTop", "show");
		// Up three tens from 4 goes 14, 24, then stops at the saved 30.
		Assert.Contains("QueDig 030", screen);
		Assert.Equal(30, DataMng.GmQueCnt);
		// Over a hundred the hundreds arrows come in.
		screen = play.Do("tap FlsChar3", "show");
		Assert.Contains("QueDig 150", screen);
		Assert.Contains("QueNum1/ArrowBot QueNum10/ArrowBot QueNum100/ArrowBot FlashModal/StartBtn", screen);
		screen = play.Do("tap QueNum100/ArrowBot", "show");
		// One hundred down from 150 gives 50.
		Assert.Contains("QueDig 050", screen);
		Assert.Contains("QueNum100/ArrowTop", screen);
		Assert.Equal(50, DataMng.GmQueCnt);
		// The saved counts come back when the modal opens again.
		Assert.Contains("QueDig 150", play.Do("tap CloseBtn", "tap FlashBtn", "show"));
	}

	[Fact]
	public void HowtoPagesWrapAndGoBackToTheMenu()
	{
		using Play play = new Play();
		Assert.Contains("page:HowtoMenu", play.Do("tap HowtoBtn", "show"));
		Assert.Contains("page:HowtoBattle1", play.Do("tap HowtoBattleBtn", "show"));
		Assert.Contains("page:HowtoBattle4", play.Do("tap ArrowLeft", "show"));
		Assert.Contains("page:HowtoBattle1", play.Do("tap ArrowRight", "show"));
		// From Other1, two steps right land back on the first page.
		Assert.Contains("page:HowtoOther1", play.Do("tap HowtoBackBtn", "tap HowtoOtherBtn", "tap ArrowRight", "tap ArrowRight", "show"));
		string screen = play.Do("tap HowtoBackBtn", "show");
		Assert.Contains("page:HowtoMenu", screen);
		Assert.Contains("HowtoMenus/HowtoFlashBtn", screen);
		// The how-to menu shows no page arrows.
		Assert.DoesNotContain("ArrowLeft", screen);
		Assert.Contains("StartScene/HowtoBtn", play.Do("tap CloseBtn", "show"));
		Assert.Null(Play.Find("HowtoModal"));
	}

	[Fact]
	public void SettingsSwitchTogetherAndPersistAcrossARestart()
	{
		using Play play = new Play();
		string screen = play.Do("tap ManageBtn", "show");
		// On a first start, recording and face are dimmed together while music and sound are lit.
		Assert.Contains("ManageModal/RecBtn(dim) ManageModal/FaceBtn(dim) ManageModal/MusicBtn ManageModal/SoundBtn ", screen);
		screen = play.Do("tap MusicBtn", "tap SoundBtn", "tap FaceBtn", "wait 1", "show");
		// Tapping face alone also lights recording, so the two switch as a pair.
		Assert.Contains("ManageModal/RecBtn ManageModal/FaceBtn ManageModal/MusicBtn(dim) ManageModal/SoundBtn(dim) ", screen);
		Assert.DoesNotContain("playing:", screen);
		play.Restart();
		screen = play.Do("tap ManageBtn", "show");
		// Music stays off after the restart, so no track plays.
		Assert.DoesNotContain("playing:", screen);
		Assert.Contains("ManageModal/RecBtn ManageModal/FaceBtn ManageModal/MusicBtn(dim) ManageModal/SoundBtn(dim) ", screen);
		Assert.Contains("RecBtn(dim) ManageModal/FaceBtn(dim)", play.Do("tap RecBtn", "show"));
		// Dimming both again matches saved flags of 1, the first-start values.
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("setRecFlag"), PlayerPrefs.GetInt("setFaceFlag")));
		Assert.Contains("playing: StartScene", play.Do("tap MusicBtn", "show"));
		// Sound back on adds the click sound to the playing list.
		Assert.Contains("playing: ClickSE StartScene", play.Do("tap SoundBtn", "show"));
	}

	[Fact]
	public void LinksOpenTheirAddresses()
	{
		using Play play = new Play();
		// One Do gathers the output of every link button in a single pass.
		string said = play.Do("tap ManageBtn", "tap ReviewBtn", "tap TelleVioBtn", "tap ContactBtn", "tap CloseBtn", "tap VideoBtn", "tap RankBtn", "tap OutAdObj", "tap RakutenObj");
		Assert.Contains("[open] https://play.google.com/store/apps/details?id=jp.rc.Into.Rhythm", said);
		Assert.Contains("[open] http://ad.studio.example/applist/all.php?Name=INTORHYTHM", said);
		Assert.Contains("[open] mailto:info@studio.example?subject=%E3%82%A4%E3%83%B3%E3%83%88%E3%83%AA%E3%82%BA%E3%83%A0_Android_" + DataMng.AppVer, said);
		Assert.Contains("[open] https://everyplay.com/intorizumu/videos", said);
		Assert.Contains("[ranking] leaderboard", said);
		// The outside-ad link is OutAdUrl at the index of the picked ad.
		Assert.Contains("[open] " + StartMng.OutAdUrl[StartMng.OutAdNo], said);
		Assert.Contains("[sessionm] portal shown", said);
	}
}
