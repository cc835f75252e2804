/// <summary>
/// Holds the round's score and kills in statics, like GameplayManager holds the match state;
/// GameplayManager clears them when a new game starts.
/// </summary>
public static class ScoreManager {
	public const int ENEMY_DESTROY_SCORE = 100;
	public const int ENEMY_DAMAGE_SCORE = 1;
	// A penalty: shooting the moon takes points away.
	public const int MOON_FRIENDLY_FIRE = -5;

	private static long playerScore;
	private static long playerKills;

	public static void addPlayerScore(int score) {
		playerScore += score;
	}

	public static void addPlayerKills(int kills) {
		playerKills += kills;
	}

	public static long getPlayerScore() {
		return playerScore;
	}

	public static long getPlayerKills() {
		return playerKills;
	}

	public static void clearPlayerScore() {
		playerScore = 0;
	}

	public static void clearPlayerKills() {
		playerKills = 0;
	}
}
