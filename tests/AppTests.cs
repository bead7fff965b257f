/*
 * Drives the whole app through a Play session, which taps objects by name, waits game time and
 * sends back, pause and resume, and then checks the printed output, the files left on disk,
 * PlayerPrefs and static game state. Each test makes its own Play in a using declaration, so it is
 * disposed when the test ends. Later steps depend on earlier ones in the same test: a battle must
 * already be running before back or a face-camera check means anything.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AppTests
{
	[Fact]
	public void BackInAGameSavesAndDeletesBeforeTheProgramEnds()
	{
		using Play play = new Play();
		string app = Path.Combine(play.Data, "AppImg.png"), shot = Path.Combine(play.Data, "screenshotR.png");
		Assert.True(File.Exists(app));
		// The screenshot file is made here only so the test can see that quitting deletes it; its
		// single byte does not matter.
		File.WriteAllBytes(shot, new byte[] { 1 });
		// Taps the music setting and starts a battle; the three seconds give the game time to get
		// going before back is pressed.
		play.Do("tap ManageBtn", "tap MusicBtn", "tap ManageModal/CloseBtn", "tap BattleBtn", "tap BattleModal/StartBtn", "wait 3");
		// The word goes straight into the list in memory, so only the save done on back can put it
		// on disk for the restart below to load.
		WordDb.saveWords.Add("亀");
		string said = play.Do("back");
		Assert.True(Runner.QuitRequested);
		Assert.Contains("[ad] ADG banner finished", said);
		Assert.Contains("[ad] ADG interstitial finished", said);
		Assert.False(File.Exists(app));
		Assert.False(File.Exists(shot));
		// Starting again reads the saved data back, so the word and the music flag show that both
		// were written before the quit.
		play.Start();
		Assert.Contains("亀", WordDb.saveWords);
		Assert.Equal(1, PlayerPrefs.GetInt("setMusicFlag"));
	}

	[Fact]
	public void PauseWritesTheSavedWordsAndPausesTheRewardVideo()
	{
		using Play play = new Play();
		WordDb.saveWords.Add("亀");
		// Pausing must both write SaveData.xml and pause the reward video; resuming must resume
		// the video.
		Assert.Contains("[ad] AdStir paused", play.Do("pause"));
		Assert.Contains("亀", File.ReadAllText(Path.Combine(play.Data, "SaveData.xml")));
		Assert.Contains("[ad] AdStir resumed", play.Do("resume"));
	}

	[Fact]
	public void FirebaseStartsForTheUserLogsEventsAndKeepsTheNewestLog()
	{
		using Play play = new Play();
		string boot = play.Out.ToString();
		Assert.Contains("[firebase] collection enabled", boot);
		Assert.Contains("[firebase] user property sign_up_method=Google", boot);
		Assert.Contains("[firebase] user id " + CmnMng.UUID, boot);
		FirebaseMng firebase = Play.Find("CmnMng").GetComponent<FirebaseMng>();
		firebase.AnalyticsLevelUp();
		Assert.Contains("[firebase] event level_up level=5 character=mrspoon hit_accuracy=3.14", play.Out.ToString());
		for (int i = 0; i < 2000; i++) firebase.DebugLog("line " + i.ToString("0000"));
		string log = (string)typeof(FirebaseMng).GetField("logText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(firebase);
		// The log is trimmed at a line start, so it can end up to one 10-character line short of
		// 16382, and StartsWith shows the cut never lands mid-line.
		Assert.InRange(log.Length, 16382 - 10, 16382);
		Assert.StartsWith("line ", log);
		Assert.EndsWith("line 1999\n", log);
	}

	[Fact]
	public void OutlineAddsCopiesAroundEachVertexAndNothingWhileOff()
	{
		using Play play = new Play();
		GameObject label = new GameObject("Label", typeof(RectTransform));
		label.AddComponent<Text>();
		FontOutline outline = label.AddComponent<FontOutline>();
		// With 4 copies, the triangle's 3 vertices become 4 × 3 = 12 copies followed by the 3
		// originals, 15 in all.
		outline.copyCount = 4;
		outline.effectDistance = new Vector2(2f, 3f);
		outline.effectColor = new Color(1f, 0f, 0f, 1f);
		Color32 white = new Color32(255, 255, 255, 255);
		Mesh mesh = new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0) }, colors32 = new[] { white, white, white }, triangles = new[] { 0, 1, 2 } };
		outline.ModifyMesh(mesh);
		Assert.Equal(15, mesh.vertices.Length);
		Assert.Equal(15, mesh.triangles.Length);
		Vector3[] v = mesh.vertices;
		// Copies come in groups of three: indices 0–2 are moved by +3 in y, 3–5 by +2 in x, 6–8 by
		// −3 in y and 9–11 by −2 in x, so vertex (0,1) at index 8 ends at (0,−2). Rounding to four
		// places allows for float error.
		Assert.Equal((0f, 3f), (v[0].x, (float)System.Math.Round(v[0].y, 4)));
		Assert.Equal((3f, 0f), ((float)System.Math.Round(v[4].x, 4), (float)System.Math.Round(v[4].y, 4)));
		Assert.Equal((0f, -2f), ((float)System.Math.Round(v[8].x, 4), (float)System.Math.Round(v[8].y, 4)));
		Assert.Equal((-2f, 1f), ((float)System.Math.Round(v[11].x, 4), (float)System.Math.Round(v[11].y, 4)));
		Assert.Equal(new Color32(255, 0, 0, 255), mesh.colors32[5]);
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0) }, new[] { v[12], v[13], v[14] });
		Assert.Equal(white, mesh.colors32[14]);
		// Had the disabled effect run again, the 15 vertices would have grown to 75.
		outline.enabled = false;
		outline.ModifyMesh(mesh);
		Assert.Equal(15, mesh.vertices.Length);
	}

	[Fact]
	public void FaceButtonIsOfferedAndTurningItOnFilmsTheFaceInAGame()
	{
		using Play play = new Play();
		// The face button is listed but dimmed until it is tapped.
		Assert.Contains("ManageModal/FaceBtn(dim)", play.Do("tap ManageBtn", "show"));
		string screen = play.Do("tap FaceBtn", "show");
		Assert.Contains("ManageModal/RecBtn ManageModal/FaceBtn ", screen);
		// Turning on face filming here leaves both flags in PlayerPrefs at 0.
		Assert.Equal(0, PlayerPrefs.GetInt("setFaceFlag"));
		Assert.Equal(0, PlayerPrefs.GetInt("setRecFlag"));
		screen = play.Do("tap ManageModal/CloseBtn", "tap BattleBtn", "tap BattleModal/StartBtn", "wait 4", "show");
		Assert.Contains("[everyplay] face cam started", screen);
		Assert.True(Everyplay.FaceCamRunning);
		Assert.True(Everyplay.IsRecording);
		Assert.Contains("rec:REC", screen);
	}
}
