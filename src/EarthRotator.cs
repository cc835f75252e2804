/*
 * Spins this object about its local y axis every frame and sweeps a light direction, written as
 * _LightDir to both renderers' materials. Its x and z each bounce between about -0.99 and 0.99 at
 * 0.01 times rotationSpeed per second.
 */
using UnityEngine;

public class EarthRotator : MonoBehaviour {
	public MeshRenderer earthRenderer;
	public MeshRenderer atmosphereRenderer;

	public float rotationSpeed = 1.0f;

	private Vector3 lightVector;
	private bool lightVectorBackX;
	private bool lightVectorBackZ;

	// Use this for initialization
	void Start () {
		lightVector = new Vector3 (1f, 0f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 rotation = new Vector3 (0f, -0.9f, 0f) * rotationSpeed * Time.deltaTime;
		transform.Rotate(rotation);
		
		// Each flag is true while its part climbs. Both start false, so x falls from 1 and z falls
		// from 0, and the two sweeps stay out of step. y stays 0.
		if (lightVectorBackX) {
			lightVector.x += 0.01f * rotationSpeed * Time.deltaTime;
			if (lightVector.x >= 0.99f) {
				lightVectorBackX = false;
			}
		} else {
			lightVector.x -= 0.01f * rotationSpeed * Time.deltaTime;
			if (lightVector.x <= -0.99f) {
				lightVectorBackX = true;
			}
		}
		
		if (lightVectorBackZ) {
			lightVector.z += 0.01f * rotationSpeed * Time.deltaTime;
			if (lightVector.z >= 0.99f) {
				lightVectorBackZ = false;
			}
		} else {
			lightVector.z -= 0.01f * rotationSpeed * Time.deltaTime;
			if (lightVector.z <= -0.99f) {
				lightVectorBackZ = true;
			}
		}
		
		earthRenderer.material.SetVector ("_LightDir", lightVector);
		atmosphereRenderer.material.SetVector ("_LightDir", lightVector);
	}
}
