using UnityEngine;

public class EnemyDamage : MonoBehaviour {
	public GameObject explosionBigParticle;
	public GameObject explosionSmallParticle;

	public int enemyHP = 100;

	// Use this for initialization
	void Start () {
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.CompareTag("Bullet")) {
			// Post-decrement compares the old value, so with enemyHP 100 the kill lands on the
			// 101st hit, and only once, even when more bullets strike before the destroy takes effect.
			if (enemyHP-- == 0) {
				Destroy(gameObject);
				createBigExplosion(transform.position);
				ScoreManager.addPlayerScore(ScoreManager.ENEMY_DESTROY_SCORE);
				ScoreManager.addPlayerKills(1);
			}
			createSmallExplosion(other.transform.position);
			Destroy (other.gameObject);
			// Every bullet hit scores, the killing hit included, on top of the destroy bonus.
			ScoreManager.addPlayerScore(ScoreManager.ENEMY_DAMAGE_SCORE);
		}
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
