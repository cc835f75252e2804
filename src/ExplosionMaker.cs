using UnityEngine;

public class ExplosionMaker : MonoBehaviour {
	/// <summary>
	/// Static and set nowhere here; it must be assigned before createBigExplosion is called.
	/// </summary>
	public static GameObject bigExplosionParticle;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static void createBigExplosion (Vector3 position) {
		GameObject explosion = Instantiate (bigExplosionParticle, position, Quaternion.identity) as GameObject;
		Destroy (explosion, 5.0f);
	}

}
