/*
 * Holds game-wide state as statics: the game-over flag, the play time in seconds, and the one live
 * instance whose scene objects the static methods reach. Start resets this state along with score,
 * kills and earth and player damage. It then adds one second of play time each second until the
 * game is over. activateFinalCamera ends the round: it swaps the HUD for the result screen, fills
 * in time and score, and publishes them with achievements through PlayGamesManager.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class GameplayManager : MonoBehaviour {
	/// <summary>
	/// Statics survive a scene reload, so Start clears them at the beginning of every round.
	/// </summary>
	private static bool gameOver = false;
	private static int playTime;

	/// <summary>
	/// Set in Start. Static methods that touch scene objects need Start to have run first.
	/// </summary>
	private static GameplayManager scriptInstance;
	private static InterstitialAd interstitial;

	public UnityEngine.UI.Text timeTextField;	

	public GameObject finalCamera;
	public GameObject hud;
	public GameObject resultHud;
	public InstantGuiElement resultHudTime;
	public InstantGuiElement resultHudScore;

	public static void setGameOver(bool isGameOver) {
		gameOver = isGameOver;
	}

	public static bool isGameOver() {
		return gameOver;
	}

	public static void clearPlayTime() {
		playTime = 0;
	}

	public static int getPlayTime() {
		return playTime;
	}

	public static void activateFinalCamera() {
		setGameOver (true);
		scriptInstance.finalCamera.SetActive (true);
		scriptInstance.hud.SetActive (false);
		scriptInstance.resultHud.SetActive (true);
		fillHudWithScore ();
		sendScores ();
		sendAchievements ();
	}

	private static void loadAd() {
		string adUnitId = "YOUR_AD_UNIT_ID";
		interstitial = new InterstitialAd (adUnitId);			
		AdRequest request = new AdRequest.Builder()
			.Build();
		interstitial.LoadAd(request);
	}

	private static void showAd() {
		if (interstitial != null && interstitial.IsLoaded()) {
			interstitial.Show();
		} else {
			Debug.Log ("Not loaded!");
		}
	}

	private static void sendScores() {
		PlayGamesManager.publishBestScore (ScoreManager.getPlayerScore ());
		// Play time is kept in seconds and reported in milliseconds, so 90 s is reported as 90000.
		PlayGamesManager.publishBestTime (getPlayTime () * 1000);
	}

	private static void sendAchievements() {
		// These are sent as increment steps, so kills and minutes add up across rounds.
		int kills = (int) ScoreManager.getPlayerKills ();
		PlayGamesManager.publishAchievemment ("YOUR_ACHIEVEMENT_DESTROY_5_ROCKETS_ID", kills);
		PlayGamesManager.publishAchievemment ("YOUR_ACHIEVEMENT_DESTROY_20_ROCKETS_ID", kills);
		PlayGamesManager.publishAchievemment ("YOUR_ACHIEVEMENT_DESTROY_50_ROCKETS_ID", kills);
		// Whole minutes, by integer division: 119 s counts as 1.
		PlayGamesManager.publishAchievemment ("YOUR_ACHIEVEMENT_PLAY_1_MINUTE_ID", getPlayTime () / 60);
		PlayGamesManager.publishAchievemment ("YOUR_ACHIEVEMENT_PLAY_2_MINUTES_ID", getPlayTime () / 60);
		PlayGamesManager.publishAchievemment ("YOUR_ACHIEVEMENT_PLAY_5_MINUTES_ID", getPlayTime () / 60);
		PlayGamesManager.publishAchievemment ("YOUR_ACHIEVEMENT_PLAY_10_MINUTES_ID", getPlayTime () / 60);
	}

	private static void fillHudWithScore() {
        scriptInstance.resultHudTime.text = "Time: " + getPlayTimeText();
		scriptInstance.resultHudScore.text = "Score: " + ScoreManager.getPlayerScore ();
	}

	public static string getPlayTimeText ()
	{
		int mins = getPlayTime () / 60;
		// 125 s gives mins 2 and secs 5, which format as "02:05".
		int secs = getPlayTime () - mins * 60;
		
		return string.Format("{0,2:d2}:{1,2:d2}", mins, secs);
	}

	void UpdateTimeText() {
		if (!gameOver) {
			// The call reschedules itself, so the chain ends at the first tick after game over.
			playTime++;
			timeTextField.text = getPlayTimeText ();
			scriptInstance.Invoke ("UpdateTimeText", 1.0f);	
		}
	}

	// Use this for initialization
	void Start () {
		scriptInstance = this;
		setGameOver (false);
		clearPlayTime ();
		ScoreManager.clearPlayerScore ();
		ScoreManager.clearPlayerKills ();
		EarthDamage.resetEarthDamage ();
		PlayerDamage.resetPlayerDamage ();
		// Shows the interstitial loaded during an earlier round, because the static survives
		// reloads, then loads the next one. In the first round nothing is loaded yet, so it only
		// logs.
		showAd ();
		loadAd ();
		PlayGamesManager.publishAchievemment("YOUR_ACHIEVEMENT_START_PLAYING_ID");	
		scriptInstance.Invoke ("UpdateTimeText", 1.0f);	
	}
	
	// Update is called once per frame
	void Update () {		
	}
}
