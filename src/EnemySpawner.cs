/*
 * Spawns an enemy every spawnInterval seconds, starting one second after Start, on a far plane
 * along z and moving toward the earth. The loop ends once the game is over.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour {
	public GameObject enemyPrefab;
	public GameObject earth;

	public int spawnInterval = 15;

	// Use this for initialization
	void Start () {
		Invoke ("SpawnEnemy", 1.0f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void SpawnEnemy () {
		Vector3 spawnPosition = getRandomPosition ();
		Quaternion rotation = getRotationToEarth ();
		
		GameObject enemy = Instantiate(enemyPrefab, spawnPosition, rotation) as GameObject;
		enemy.SetActive(true);

		Rigidbody rb = enemy.GetComponent<Rigidbody>();
		// This unit-length push toward the earth sets the heading. Scripts that rescale velocity
		// by its direction need it to be nonzero.
		rb.velocity = (earth.transform.position - enemy.transform.position).normalized * 1;
		
		enemy.transform.rotation = Quaternion.LookRotation(-rb.velocity);
		enemy.transform.Rotate(new Vector3(270, 0, 180));


		if (!GameplayManager.isGameOver()) {
			Invoke ("SpawnEnemy", spawnInterval);
		}
	}

	Vector3 getRandomPosition() {
		int posX = Random.Range(-5000, 5000);
		int posY = Random.Range(-5000, 5000);
		// With equal bounds this is always 50000. x and y are whole numbers in -5000..4999,
		// because the int overload excludes the maximum.
		int posZ = Random.Range(50000, 50000);

		return new Vector3(posX, posY, posZ);
	}

	Quaternion getRotationToEarth () {
		return Quaternion.LookRotation(earth.transform.position - this.transform.position);
	}
}
