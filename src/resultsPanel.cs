/*
 * Fills the results screen once at Start from the static totals kept by scoring. Each frame it
 * then shows a restart prompt once DinoCharacterController allows a restart: a steady loading
 * message while reloading, otherwise a blinking trigger prompt. Every named text object must
 * already exist when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class resultsPanel : MonoBehaviour {
	
	private Text mainScore;
	private Text statsBlocks;
	private Text statsCars;
	private Text statsHelicopters;
	private Text statsTanks;
	private Text restart;
	
	// Use this for initialization
	void Start () {
		mainScore = GameObject.Find("text_score").GetComponent<Text>();
		statsBlocks = GameObject.Find("text_statsBlock").GetComponent<Text>();
		statsCars = GameObject.Find("text_statsCar").GetComponent<Text>();
		statsHelicopters = GameObject.Find("text_statsHelicopter").GetComponent<Text>();
		statsTanks = GameObject.Find("text_statsTank").GetComponent<Text>();
		restart = GameObject.Find("text_restart").GetComponent<Text>();
        
        // Set the values
		mainScore.text = scoring.score.ToString();

		statsBlocks.text = "x " + scoring.numBlocks.ToString();
		statsCars.text = "x " + scoring.numCars.ToString();
		statsHelicopters.text = "x " + scoring.numHelicopters.ToString();
		statsTanks.text = "x " + scoring.numTanks.ToString();
		// The prompt stays blank until a restart is allowed.
		restart.text = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {

		if(DinoCharacterController.canRestart){
			if(DinoCharacterController.reloading){
				restart.text = "Loading ...";
				restart.enabled = true;
			} else {
				restart.text="Trigger to restart!";
				// The remainder of Time.time divided by 1 shows the text for the first half of
				// each second, so at 12.3 seconds it is visible and at 12.7 seconds it is hidden.
				restart.enabled = (Time.time % 1f < 0.5f);
			}
		}
	}
}
