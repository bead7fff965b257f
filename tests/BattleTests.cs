using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BattleTests
{
	readonly ITestOutputHelper log;
	public BattleTests(ITestOutputHelper log) { this.log = log; }

	static WordMng[] Balloons() { return GameObject.FindGameObjectsWithTag("Baloon").Select(g => g.GetComponent<WordMng>()).Where(w => w != null && w.gameObject.activeInHierarchy && w.cnvs.enabled).ToArray(); }
	static bool Rhymes(WordMng w) { return WordDb.json["Chara" + GmMng.ChrCnt][w.No]["k"].AsInt == GmMng.KindNo; }
	static string Word(WordMng w) { return w.BtnText.text.Split('\n')[0]; }

	static void Lose(Play play, bool start = true)
	{
		if (start) play.Do("wait 3", "tap BattleBtn", "tap BattleModal/StartBtn");
		for (int i = 0; i < 400 && GmMng.Life > 0; i++) {
			WordMng w = Balloons().FirstOrDefault(b => !Rhymes(b));
			if (w != null && GmMng.startFlag && !GmMng.changeFlag) play.Do("tap " + Word(w));
			else play.Do("wait 0.1");
		}
		for (int i = 0; i < 100 && Play.Find("ResultScene(Clone)") == null; i++) play.Do("wait 0.1");
	}

	[Fact]
	public void Explore8()
	{
		using Play play = new Play();
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn", "wait 8");
		log.WriteLine(play.Do("pause", "resume", "show", "tap ResumeBtn", "show", "wait 0.5", "show", "wait 0.5", "show", "wait 3", "show"));
		log.WriteLine("pause " + GmMng.pauseFlag + " busy " + CmnMng.processFlag);
	}

	[Fact]
	public void Explore7()
	{
		using Play play = new Play();
		UnityEngine.Purchasing.Store.Paying = true;
		log.WriteLine(play.Do("tap StoreBtn", "wait 1", "show", "tap Remove ads", "wait 8", "show", "tap StoreModal/CloseBtn", "wait 1"));
		log.WriteLine("noads " + ZPlayerPrefs.GetInt("setNoAdsFlag"));
		UnityEngine.Purchasing.Store.Paying = false;
		int mark = play.Out.ToString().Length;
		for (int n = 0; n < 2; n++) { Lose(play); play.Do("wait 4"); log.WriteLine(play.Do("show", "tap PauseBtn")); play.Do("tap HomeBtn", "wait 3"); }
		log.WriteLine(play.Out.ToString().Substring(mark));
		string server = System.IO.Path.Combine(play.Data, "server2");
		System.IO.Directory.CreateDirectory(server);
		foreach (string f in System.IO.Directory.GetFiles(Play.Folder("server"))) System.IO.File.Copy(f, System.IO.Path.Combine(server, System.IO.Path.GetFileName(f)));
		System.IO.File.WriteAllText(System.IO.Path.Combine(server, "Property_v2.php"), System.IO.File.ReadAllText(System.IO.Path.Combine(server, "Property_v2.php")).Replace("\"AndAdMobFlag\":\"false\"", "\"AndAdMobFlag\":\"true\""));
		ZPlayerPrefs.SetInt("setNoAdsFlag", 0);
		play.Restart(server: server);
		mark = play.Out.ToString().Length;

	}

	[Fact]
	public void Explore6()
	{
		using Play play = new Play();
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn", "wait 6");
		var seen = new System.Collections.Generic.HashSet<WordMng>();
		string seq = "";
		int life = 3;
		for (int i = 0; i < 3000 && GmMng.Life > 0; i++) {
			play.Do("wait 0.02");
			foreach (var w in Balloons()) if (seen.Add(w)) seq += (Rhymes(w) ? "R" : ".") + (w.No == GmMng.ThemeNo ? "!" : "");
			if (GmMng.Life != life) { life = GmMng.Life; seq += "|H" + life + " AnswerCnt " + GmMng.AnswerCnt + "|"; }
		}
		log.WriteLine(seq);
		log.WriteLine(play.Do("wait 5", "show"));
	}

	[Fact]
	public void Explore5()
	{
		using Play play = new Play();
		log.WriteLine(play.Do("tap ManageBtn", "show", "tap RecBtn", "tap ManageModal/CloseBtn", "wait 1"));
		log.WriteLine("rec " + PlayerPrefs.GetInt("setRecFlag"));
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn", "wait 6");
		log.WriteLine(play.Screen());
		int taps = 0;
		for (int i = 0; i < 4000 && GmMng.Life > 0 && !(GmMng.maxChrFlag && taps > 80); i++) {
			play.Do("wait 0.1");
			WordMng r = Balloons().FirstOrDefault(Rhymes);
			if (r != null && GmMng.startFlag && !GmMng.changeFlag) {
				int c = GmMng.ChrCnt; bool m = GmMng.maxChrFlag;
				string o = play.Do("tap " + Word(r));
				taps++;
				if (c != GmMng.ChrCnt || m != GmMng.maxChrFlag) log.WriteLine("tap " + taps + " t=" + Time.time + " ChrCnt " + GmMng.ChrCnt + " max " + GmMng.maxChrFlag + " stock " + GmMng.ScrStock + " " + play.Screen());
				if (m) log.WriteLine("max tap chr " + GmMng.ChrCnt + " stock " + GmMng.ScrStock);
			}
		}
		log.WriteLine("taps " + taps + " chars " + GmMng.Chars + " score " + GmMng.Score);
		Lose(play, false);
		log.WriteLine(play.Do("wait 4", "show"));
		log.WriteLine("lv " + PlayerPrefs.GetInt("setCharLv") + " coins " + ZPlayerPrefs.GetInt("recCoinCnt") + " best " + PlayerPrefs.GetInt("recBestScr") + " clct " + PlayerPrefs.GetString("setTrackClct"));
		log.WriteLine(string.Join("\n", play.Out.ToString().Split('\n').Where(l => l.Contains("everyplay") || l.Contains("rank"))));
	}

	[Fact]
	public void Explore4()
	{
		using Play play = new Play();
		for (int n = 0; n < 5; n++) {
			Lose(play);
			log.WriteLine("result " + n + " InstCnt " + CmnMng.InstCnt + " " + Runner.Objects().Count(g => g.name.StartsWith("ResultScene")));
			log.WriteLine(play.Do("wait 3", "show"));
			if (DialogManager.Instance.Open != null) log.WriteLine(play.Do("answer yes", "wait 3", "show"));
			if (n == 0) log.WriteLine(play.Do("tap ShareBtn", "show", "wait 2", "show", "tap ShareBtn", "wait 3", "show"));
			if (n == 1) { log.WriteLine(play.Do("tap RetryBtn", "wait 2", "show")); Lose(play, false); log.WriteLine("retry result " + Runner.Objects().Count(g => g.name.StartsWith("GameScene")) + play.Do("wait 3", "show")); }
			log.WriteLine(play.Do("tap HomeBtn", "wait 2", "show"));
		}
	}

	[Fact]
	public void Explore3()
	{
		using Play play = new Play();
		ZPlayerPrefs.SetInt("recCoinCnt", 400);
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn", "wait 6");
		log.WriteLine(play.Screen());
		log.WriteLine(play.Do("tap ItemBtn0", "show"));
		log.WriteLine("coins " + ZPlayerPrefs.GetInt("recCoinCnt") + " delay " + GmMng.delayFlag);
		log.WriteLine(play.Do("tap ItemBtn1", "show"));
		log.WriteLine("coins " + ZPlayerPrefs.GetInt("recCoinCnt") + " answer " + GmMng.answerFlag);
		for (int i = 0; i < 8; i++) { play.Do("wait 0.5"); log.WriteLine(string.Join(",", Balloons().Select(w => Word(w) + (Rhymes(w) ? "*" : "")))); }
		log.WriteLine("answer " + GmMng.answerFlag + " t=" + Time.time);
		WordMng wr = Balloons().FirstOrDefault(w => !Rhymes(w));
		log.WriteLine(play.Do("tap " + Word(wr), "show"));
		log.WriteLine(play.Do("tap ItemBtn2", "show"));
		log.WriteLine("coins " + ZPlayerPrefs.GetInt("recCoinCnt") + " life " + GmMng.Life);
		log.WriteLine(play.Do("tap PauseBtn", "show", "wait 3", "show"));
		log.WriteLine(play.Do("tap ResumeBtn", "show", "wait 0.5", "show", "wait 2", "show"));
		log.WriteLine(play.Do("pause", "show", "resume", "show", "wait 2", "show"));
		log.WriteLine(play.Do("tap PauseBtn", "wait 3", "tap HomeBtn", "wait 1", "show"));
	}

	[Fact]
	public void Explore2()
	{
		using Play play = new Play();
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn", "wait 1");
		log.WriteLine("tempo " + Music.CurrentSection.Tempo + " track " + ResultMng.tNo);
		play.Do("wait 5");
		log.WriteLine(play.Screen());
		GameObject gs = Play.Find("GameScene(Clone)") ?? Runner.Objects().First(g => g.name.StartsWith("GameScene"));
		foreach (var n in new[]{"Stage0","Stage1","Speakers","Crowd0","Crowd1","Crowd2","Crowd3"}) { var g = Runner.Objects().First(o => o.name == n && o.activeInHierarchy); log.WriteLine(n + " " + g.transform.position + " " + g.transform.localScale); }
		int taps = 0;
		for (int i = 0; i < 200 && GmMng.Life > 0; i++) {
			play.Do("wait 0.25");
			WordMng r = Balloons().FirstOrDefault(w => (taps < 3) == Rhymes(w));
			if (r != null && GmMng.startFlag && !GmMng.changeFlag) {
				log.WriteLine("t=" + Time.time + " tap " + Word(r) + " rhymes " + Rhymes(r) + " score " + GmMng.Score + " chars " + GmMng.Chars + " life " + GmMng.Life);
				log.WriteLine(play.Do("tap " + Word(r), "show"));
				taps++;
			}
		}
		for (int i = 0; i < 12; i++) log.WriteLine(play.Do("wait 1", "show"));
		log.WriteLine(play.Out.ToString());
	}

	[Fact]
	public void Explore()
	{
		using Play play = new Play();
		play.Do("tap BattleBtn", "tap BattleModal/StartBtn");
		for (int i = 0; i < 200 && GmMng.Life > 0; i++) {
			play.Do("wait 0.25");
			WordMng r = Balloons().FirstOrDefault(Rhymes);
			if (r != null && GmMng.startFlag && !GmMng.changeFlag) {
				log.WriteLine("t=" + Time.time + " theme " + GmMng.ThemeNo + " tap " + Word(r) + " score " + GmMng.Score + " stock " + GmMng.ScrStock + " chars " + GmMng.Chars + " ChrCnt " + GmMng.ChrCnt + " fever " + GmMng.feverFlag);
				play.Do("tap " + Word(r));
			}
		}
		log.WriteLine(play.Screen());
	}
}
