// Stand-in for the Google Play Games plug-in: no service is reached. It signs the player in unless the
// player declines, and keeps what was reported and shown so that the example can print it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames {

	public class PlayGamesPlatform : ISocialPlatform {
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform ();

		public readonly List<string> achievements = new List<string> ();
		public readonly List<long> scores = new List<long> ();
		public readonly List<string> shown = new List<string> ();
		private PlayGamesUser user = new PlayGamesUser ();

		public static void Activate () {
			Social.Active = Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			achievements.Add (achievementID + " " + progress);
			callback (user.authenticated);
		}

		public void ReportScore (long score, string board, Action<bool> callback) {
			scores.Add (score);
			callback (user.authenticated);
		}

		public void ShowAchievementsUI () {
			shown.Add ("achievements");
		}

		public void ShowLeaderboardUI (string leaderboardId) {
			shown.Add ("leaderboard " + leaderboardId);
		}
	}
}

namespace GooglePlayGames.BasicApi {

	public class PlayGamesUser : ILocalUser {
		// The stand-in's setting: the player declines the sign-in.
		public static bool decline;

		public bool authenticated { get; set; }
		public string id { get { return "player1"; } }

		public void Authenticate (Action<bool> callback) {
			authenticated = !decline;
			callback (authenticated);
		}
	}
}
