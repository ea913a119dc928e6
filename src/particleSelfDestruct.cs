using UnityEngine;

public class particleSelfDestruct : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Removes the explosion instance once all its particles have finished.
		if (!gameObject.GetComponent<ParticleSystem>().IsAlive()) {
			Destroy(gameObject);
		}
	}
}
