using UnityEngine;

public class GameExitScript : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Pressing escape, the Android back button, quits the application.
		if (Input.GetKeyDown("escape")) {
				Application.Quit();
		}
	}
}
