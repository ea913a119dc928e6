using UnityEngine;
using UnityEngine.SceneManagement;

public class DinoCharacterController : MonoBehaviour {

	// Public Variables
	[Tooltip("Length of a round in seconds")]
	public float roundLength = 60.0f; // length of a round in seconds
	[Tooltip("Results panel to show when time is up")]
	public GameObject resultsPanel;

	/// <summary>
	/// Static so that blocks, enemies, scoring and the results panel all read the same round.
	/// </summary>
	public static float timeRemaining;
	public static bool canRestart;
	public static bool reloading;

	// Use this for initialization
	void Start () {
		timeRemaining = roundLength;
		canRestart = false;
		reloading = false;
	}

	// Update is called once per frame
	void Update () {
		if (timeRemaining > 0) {
			timeRemaining -= Time.deltaTime;
			// Time is up: the results panel reads the final totals as it starts
			if (timeRemaining <= 0) {
				resultsPanel.SetActive(true);
				canRestart = true;
			}
		}
	}

	// Trigger handler (a CardboardControlDelegate): reloads the scene once the round is over
	public void onTrigger(object sender) {
		if (canRestart && !reloading) {
			reloading = true;
			SceneManager.LoadScene(0);
		}
	}
}
