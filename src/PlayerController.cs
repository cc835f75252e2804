/*
 * Flies the player's ship. Each physics step it sets a constant forward velocity, four times
 * faster while turbo is held, and turns the ship by pitch and roll input. It also fires
 * rate-limited bullets with random spread and keeps a sun object 50000 units further along world z
 * than the ship. Escape returns to the menu scene.
 */
using UnityEngine;
using CnControls;

public class PlayerController : MonoBehaviour {

	public Rigidbody playerRigidbody;
	public int speed = 100;
	public int turnSpeed = 2;
	public GameObject bulletSpawnPosition;
	public GameObject sun;
	public GameObject turboFlame;

	public GameObject bulletPrefab;
	public int bulletSpeed = 1200;
	public int bulletJitter = 20;
	public int bulletsInterval = 5;

	private int bulletsIntervalCount = 0;
	private bool turboOn = false;

	// Use this for initialization
	void Start () {
	}
	
	void Update () {
		if (Input.GetKeyDown("escape")) {
			UnityEngine.SceneManagement.SceneManager.LoadScene("MenuScene");
		}
	}

    /// <summary>
    /// Movement and its input run here, at the physics step rate.
    /// </summary>
    void FixedUpdate () {
		int playerSpeed = speed;
        if (CnInputManager.GetButton("Jump")) {
			playerSpeed = speed * 4;
			// The flame object is toggled only when the turbo state changes, not on every step.
			if (!turboOn) {
				turboOn = true;
				turboFlame.SetActive(true);
			}
		}
		else if (turboOn) {
			turboOn = false;
			turboFlame.SetActive(false);
		}

        if (CnInputManager.GetButton("Fire1"))
        {
            // The check uses the count before it increments, so with bulletsInterval 5 a held
            // button fires on every sixth physics step. fireBullet resets the count, and releasing
            // the button leaves it where it was.
            if (bulletsIntervalCount++ >= bulletsInterval)
            {
                fireBullet();
            }
        }

        Vector3 dir = playerRigidbody.transform.forward;
		// Velocity is overwritten every step, so the ship carries no momentum from turns or turbo.
		playerRigidbody.velocity = dir * playerSpeed;

        playerRigidbody.transform.Rotate(
            (CnInputManager.GetAxis("Vertical")
				* turnSpeed
				* Time.deltaTime), 
			0f,
		    -CnInputManager.GetAxis("Horizontal")
				* turnSpeed
				* Time.deltaTime);

		Vector3 sunPos = playerRigidbody.transform.position;
		sunPos.z += 50000;
		sun.transform.position = sunPos;
    }
    
    void fireBullet () {        
		GameObject bullet = Instantiate(bulletPrefab, bulletSpawnPosition.transform.position, bulletSpawnPosition.transform.rotation) as GameObject;
		bullet.SetActive(true);
		Vector3 bulletVelocity = bullet.transform.forward * bulletSpeed;
        // Each axis gets a whole-number offset in -20..19, added after the velocity is scaled.
        bulletVelocity.x += Random.Range(-bulletJitter, bulletJitter);
        bulletVelocity.y += Random.Range(-bulletJitter, bulletJitter);
        bulletVelocity.z += Random.Range(-bulletJitter, bulletJitter);
        bullet.GetComponent<Rigidbody>().velocity = bulletVelocity;
		
		Destroy(bullet, 5.0f);

        bulletsIntervalCount = 0;
    }
}
