// Stand-in for Google Play Games: a local player who is always signed in, and leaderboards that
// keep each board's best score in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		static Dictionary<string, long> best = new Dictionary<string, long>();
		PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static PlayGamesPlatform Instance
		{
			get {
				if (instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static void Activate() { Social.Active = Instance; }

		public ILocalUser localUser { get { return user; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!best.TryGetValue(board, out long old) || score > old) best[board] = score;
			Runner.Print("[ranking] " + board + " score " + score + " reported, best " + best[board]);
			if (callback != null) callback(true);
		}

		public void ShowLeaderboardUI(string board)
		{
			Runner.Print("[ranking] leaderboard " + board + " opened");
			if (best.Count == 0) Runner.Print("[ranking] no scores yet");
			// This prints every board's best score, not only the named board's; the real call
			// opens the UI for that one board.
			foreach (KeyValuePair<string, long> pair in best) Runner.Print("[ranking] " + pair.Key + ": " + pair.Value);
		}
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			Runner.Print("[ranking] local player signed in");
			if (callback != null) callback(true);
		}
	}
}
