using UnityEngine;

public class EarthDamage : MonoBehaviour {
	/// <summary>
	/// Static like the player's health, so it survives scene loads until resetEarthDamage is called.
	/// </summary>
	private static float earthInitialHP = 10;
	private static float earthHP = earthInitialHP;

	/// <summary>
	/// Whole percent, truncated, e.g. 7 of 10 gives 70.
	/// </summary>
	public static int getEarthPercentHP () {
		return (int) ((earthHP / earthInitialHP) * 100);
	}

	public static void resetEarthDamage () {
		earthHP = earthInitialHP;
	}

	void OnTriggerEnter (Collider other) {
		if (other.CompareTag("Rocket")) {
			// Each enemy rocket that reaches the Earth takes one point; the last one ends the game.
			Destroy(other.gameObject);
			if (earthHP > 0 && --earthHP <= 0) {
				GameplayManager.activateFinalCamera ();
			}
		}
	}
}
