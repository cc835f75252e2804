/*
 * Tracks the player's health as a static that the HUD can read, and decides when the ship dies.
 * Enemies and orbs kill at once, and rockets take one point each. On death it hands over to
 * GameplayManager.activateFinalCamera and destroys the player object.
 */
using UnityEngine;

public class PlayerDamage : MonoBehaviour {
	public GameObject playerObject;
	public GameObject playerCamera;
	public GameObject playerExplosionParticle;

	private static float playerInitialHP = 5;
	private static float playerHP = playerInitialHP;

	public static int getPlayerPercentHP () {
		// Percent of the starting 5 points, truncated: 3 points left gives 60.
		return (int) ((playerHP / playerInitialHP) * 100);
	}

	public static void resetPlayerDamage () {
		playerHP = playerInitialHP;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.CompareTag("Enemy")) {
			playerHP = 0;
			GameplayManager.activateFinalCamera ();
			Destroy(playerObject);
		} else if (other.CompareTag("Orb")) {
			playerHP = 0;
			GameplayManager.activateFinalCamera ();
			Destroy(playerObject);
		} else if (other.CompareTag("Rocket")) {
			// Compares the value before the decrement, so with 5 health the ship dies on the sixth
			// rocket.
			if (playerHP-- <= 0) {
				GameplayManager.activateFinalCamera ();
				Destroy(playerObject);
			}
			createPlayerExplosion(new Vector3(0, 0, 0));
			Destroy(other.gameObject);
		}
	}

	void createPlayerExplosion (Vector3 position) {		
		// Turns on the attached particle object instead of spawning one, and turns it off two
		// seconds later.
		playerExplosionParticle.SetActive (true);
		Invoke ("deactivateParticle", 2.0f);
	}

	void deactivateParticle () {
		playerExplosionParticle.SetActive (false);
	}
}
