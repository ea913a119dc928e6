using UnityEngine;

public class citySpawner : MonoBehaviour {
    // Private Variables
    private GameObject player;

    // Public Variables
    [Tooltip("Distance from player to turn off city group")]
    public float activateDistance = 100; // Distance from player to turn off city group

	// Use this for initialization
	void Start () {
        player = GameObject.Find("Character");
	}
	
	// Update is called once per frame
	void Update () {
        // Only the first child is toggled; the group needs at least one child and a "Character"
        // object in the scene.
        if (Vector3.Distance(transform.position, player.transform.position) < activateDistance) {
            gameObject.transform.GetChild(0).gameObject.SetActive(true);
        } else {
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
	}
}
