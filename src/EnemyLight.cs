/*
 * Once per updateInterval, sets a light's range from its distance to the player, for as long as
 * the player exists and the game runs.
 */
using UnityEngine;

public class EnemyLight : MonoBehaviour {

	public Light holo;
	public GameObject player;

	public float updateInterval = 1.0f;

	// Use this for initialization
	void Start () {
		Invoke ("UpdateLightHolo", updateInterval);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void UpdateLightHolo () {
		if (player != null && !GameplayManager.isGameOver()) {
			// The range is 0.025 per unit of distance, clamped to 50..1000, so 10000 units gives
			// 250.
			float intensity = Vector3.Distance(holo.transform.position, player.transform.position) * 0.025f;
			if (intensity >= 1000) {
				intensity = 1000;
			} 
		
			if (intensity <= 50) {
				intensity = 50;
			}
			holo.range = intensity;
			Invoke ("UpdateLightHolo", updateInterval);
		} else {
			holo.range = 50;
		}
	}
}
