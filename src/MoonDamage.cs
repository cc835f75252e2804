using UnityEngine;

public class MoonDamage : MonoBehaviour {
	public GameObject explosionHugeParticle;
	public GameObject explosionBigParticle;
	public GameObject explosionSmallParticle;

	public int moonHP = 50;

	void OnTriggerEnter (Collider other) {
		if (other.CompareTag("Bullet")) {			
			// Shooting the moon costs one point of health and uses the MOON_FRIENDLY_FIRE score
			// value.
			moonHP--;
			createSmallExplosion(other.transform.position);
			Destroy (other.gameObject);
			ScoreManager.addPlayerScore(ScoreManager.MOON_FRIENDLY_FIRE);
		} else if (other.CompareTag("Rocket")) {
			// A single rocket is enough to destroy a moon at its default health of 50.
			moonHP-=50;
			createBigExplosion(other.transform.position);
			Destroy (other.gameObject);
		}

		// Checked after every trigger contact, so the achievement and explosion happen when health
		// reaches zero and the moon is then deactivated.
		if (moonHP <= 0) {
			PlayGamesManager.publishAchievemment("YOUR_ACHIEVEMENT_KILL_THE_MOON_ID");
			createHugeExplosion (transform.position);
			this.gameObject.SetActive (false);
		}
	}

	void createHugeExplosion (Vector3 position) {		
		GameObject explosion = Instantiate(explosionHugeParticle, position, Quaternion.identity) as GameObject;
		explosion.SetActive(true);
		Destroy (explosion, 15.0f);
	}

	void createBigExplosion (Vector3 position) {		
		GameObject explosion = Instantiate(explosionBigParticle, position, Quaternion.identity) as GameObject;
		explosion.SetActive(true);
		Destroy (explosion, 5.0f);
	}

	void createSmallExplosion (Vector3 position) {		
		GameObject explosion = Instantiate(explosionSmallParticle, position, Quaternion.identity) as GameObject;
		explosion.SetActive(true);
		Destroy (explosion, 2.0f);
	}
}
