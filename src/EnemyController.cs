/*
 * Drives one enemy ship from a half-second timer that reschedules itself rather than from Update.
 * Each tick slows the ship as it nears the earth. Once the ship is close enough it fires slow
 * rockets at the earth, and it fires fast rockets at the player when the player is in range. The
 * timer stops rescheduling once the game is over, which ends all firing.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {
	public GameObject rocketPrefab;
	public GameObject fastRocketPrefab;
	public GameObject earth;
	public GameObject player;

	private bool stopped = false;

	private bool firing = false;
	public float distanceToFire = 3000.0f;
	public float distanceToFirePlayer = 2000.0f;
	public float distanceToStop = 2000.0f;

	private float lastFireTime;
	private float lastFastFireTime;

	public int rocketInterval = 20;
	public int fastRocketInterval = 3;
	public int rocketSpeed = 200;
	public int fastRocketSpeed = 500;

	// Use this for initialization
	void Start () {
		Invoke("UpdateEnemyController", 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
	}

	void UpdateEnemyController() {
		adjustEnemySpeed ();
		// firing latches: once the ship has been within distanceToFire of the earth, it keeps
		// firing even if it drifts back out.
		if (!firing && Vector3.Distance (transform.position, earth.transform.position) < distanceToFire) {
			firing = true;
		}

		if (!GameplayManager.isGameOver () && firing && lastFireTime < Time.realtimeSinceStartup) {
			// lastFireTime starts at 0, so the first rocket leaves on the first tick in range.
			// After that one leaves every rocketInterval seconds.
			lastFireTime = Time.realtimeSinceStartup + rocketInterval;
			fireRocket ();
		}

		if (!GameplayManager.isGameOver () && lastFastFireTime < Time.realtimeSinceStartup) {
			if (player != null && Vector3.Distance (transform.position, player.transform.position) < distanceToFirePlayer) {
				fireFastRocket ();
			}
			// The cooldown restarts even when the player is out of range or gone, so the range
			// check runs at most once every fastRocketInterval seconds.
			lastFastFireTime = Time.realtimeSinceStartup + fastRocketInterval;
		}

		if (!GameplayManager.isGameOver ()) {
			Invoke ("UpdateEnemyController", 0.5f);
		}
	}

	void adjustEnemySpeed() {
		float distance = Vector3.Distance (transform.position, earth.transform.position);
		// Speed is the distance beyond distanceToStop divided by ten, in the current direction:
		// 2500 units away gives (2500 - 2000) / 10 = 50, and anywhere inside 2000 gives 0.
		distance -= distanceToStop;
		if (distance < 0) {
			distance = 0;
		}
		if (GameplayManager.isGameOver ()) {
			distance = 0;
		}

		Rigidbody rb = this.GetComponent<Rigidbody>();
		// A zero velocity normalizes to zero, so a ship that has stopped stays stopped.
		rb.velocity = rb.velocity.normalized * distance/10;
	}

	void fireRocket () {
		GameObject rocket = Instantiate(rocketPrefab, transform.position, transform.rotation) as GameObject;		
		Rigidbody rb = rocket.GetComponent<Rigidbody>();
		rb.velocity = (earth.transform.position - rocket.transform.position).normalized * rocketSpeed;
		
		rocket.transform.rotation = Quaternion.LookRotation(rb.velocity);
		rocket.transform.Rotate(new Vector3(270, 0, 180));
	}

	void fireFastRocket () {
		GameObject rocket = Instantiate(fastRocketPrefab, transform.position, transform.rotation) as GameObject;		
		Rigidbody rb = rocket.GetComponent<Rigidbody>();
		rb.velocity = (player.transform.position - rocket.transform.position).normalized * fastRocketSpeed;
		
		rocket.transform.rotation = Quaternion.LookRotation(rb.velocity);
		rocket.transform.Rotate(new Vector3(270, 0, 180));

		// Only fast rockets get a lifetime here; fireRocket sets none for the slow ones.
		Destroy(rocket, 5.0f);
	}

}
