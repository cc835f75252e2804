/*
 * Wraps Google Play Games sign-in, leaderboards and achievements in static calls. Start configures
 * and activates the platform, then begins a sign-in with no callback. Every other method signs in
 * first and acts only on success. The publish methods share one flag: after one failed sign-in
 * they all stop trying for the rest of the process, while the show methods still try each time.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class PlayGamesManager : MonoBehaviour {
	/// <summary>
	/// Nothing here sets it back to false, so one failure silences publishing until the app
	/// restarts.
	/// </summary>
	private static bool notLogged = false;

	void Start () {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.
		Builder().Build();
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate ();
		PlayGamesPlatform.Instance.Authenticate(null, true);
	}
	
	public static void showAchievements() {
		PlayGamesPlatform.Instance.Authenticate((success) => {
			if (success) { 					
				PlayGamesPlatform.Instance.ShowAchievementsUI();
			}
		});
	}

	public static void showLeaderboards() {
		PlayGamesPlatform.Instance.Authenticate((success) => {
			if (success) { 					
				PlayGamesPlatform.Instance.ShowLeaderboardUI();
			}
		});
	}

	public static void publishBestScore(long score) {
		if (notLogged) { return; }
		PlayGamesPlatform.Instance.Authenticate((success) => {
			if (success) { 					
				PlayGamesPlatform.Instance.ReportScore(score, 
				                                       "YOUR_LEADERBOARD_BEST_SCORE_ID", 
				                                       null);
			} else {
				notLogged = true;
			}
		});
	}

	public static void publishBestTime(long timeMillis) {
		if (notLogged) { return; }
		PlayGamesPlatform.Instance.Authenticate((success) => {
			if (success) { 					
				PlayGamesPlatform.Instance.ReportScore(timeMillis, 
				                                       "YOUR_LEADERBOARD_TOTAL_PLAY_TIME_ID", 
				                                       null);
			} else {
				notLogged = true;
			}
		});
	}

	public static void publishAchievemment(string achieve, int steps) {
        if (notLogged) { return; }
		PlayGamesPlatform.Instance.Authenticate((success) => {
			if (success) { 					
				// Adds steps to an incremental achievement, so repeated calls accumulate.
				PlayGamesPlatform.Instance.IncrementAchievement( achieve, steps, null);
			} else {
				notLogged = true;
			}
		});
    }

	public static void publishAchievemment(string achieve) {
		if (notLogged) { return; }
		PlayGamesPlatform.Instance.Authenticate((success) => {
			if (success) { 		
				// Progress of 100 unlocks a standard achievement in one call.
				PlayGamesPlatform.Instance.ReportProgress( achieve, 100f, null);				
			} else {
				notLogged = true;
			}
		});
	}
}
