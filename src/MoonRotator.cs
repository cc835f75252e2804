using UnityEngine;

public class MoonRotator : MonoBehaviour {

	public GameObject earth;
	public float rotationSpeed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Orbits the Earth around the world up axis; positive speed runs clockwise seen from
		// above.
		transform.RotateAround(earth.transform.position, Vector3.up, -rotationSpeed * Time.deltaTime);
	}
}
