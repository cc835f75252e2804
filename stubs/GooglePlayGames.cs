// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi): a sign-in
// service with no network. Sign-in answers yes unless a test's own call sets failSignIn; each call
// says through Debug.Log what it was given.
using System;
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build () => new PlayGamesClientConfiguration ();
		}
	}
}

namespace GooglePlayGames {
	public class PlayGamesPlatform {
		public static bool DebugLogEnabled;
		public static bool failSignIn;
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform ();

		public static void InitializeInstance (PlayGamesClientConfiguration configuration) => Debug.Log ("PlayGames InitializeInstance");
		public static void Activate () => Debug.Log ("PlayGames Activate");

		public void Authenticate (Action<bool> callback, bool silent = false) {
			Debug.Log ("PlayGames Authenticate silent=" + silent + ": " + (failSignIn ? "failed" : "signed in"));
			callback?.Invoke (!failSignIn);
		}

		public void ShowAchievementsUI () => Debug.Log ("PlayGames ShowAchievementsUI");
		public void ShowLeaderboardUI () => Debug.Log ("PlayGames ShowLeaderboardUI");

		/// <summary>
		/// This and both achievement calls below always call back with true, even before sign-in,
		/// unlike the real plug-in, which calls back with false when no user is authenticated.
		/// </summary>
		public void ReportScore (long score, string board, Action<bool> callback) {
			Debug.Log ("PlayGames ReportScore " + score + " to " + board);
			callback?.Invoke (true);
		}

		public void IncrementAchievement (string achievementId, int steps, Action<bool> callback) {
			Debug.Log ("PlayGames IncrementAchievement " + achievementId + " by " + steps);
			callback?.Invoke (true);
		}

		public void ReportProgress (string achievementId, double progress, Action<bool> callback) {
			Debug.Log ("PlayGames ReportProgress " + achievementId + " " + progress);
			callback?.Invoke (true);
		}
	}
}
