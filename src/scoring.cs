using UnityEngine;
using UnityEngine.UI;

public class scoring : MonoBehaviour {

	/// <summary>
	/// Static so the results panel can read totals after this object is gone.
	/// </summary>
	public static int score = 0;
	public static int numBlocks;
	public static int numCars;
	public static int numHelicopters;
	public static int numTanks;

	// Private Variables
	Text scoreText;

	// Use this for initialization
	void Start () {
		scoreText = GameObject.Find("text_HUDscore").GetComponent<Text>();
		// Score and object counters start again each round.
		score = 0;
		numBlocks = numCars = numHelicopters = numTanks = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public int tallyScore(int points){
		score += points;
		updateScore(score);
		return score;
	}

	public void tallyObjects(string tag){
		if(tag == "block"){
			numBlocks++;
		} else if(tag == "car" || tag == "police"){
			numCars++;
		} else if(tag == "helicopter"){
			numHelicopters ++;
		} else if(tag == "tank"){
			numTanks ++;
		}
	}
	                                            
	void updateScore(int points)
	{
		// After time runs out the HUD stops updating, though score keeps accumulating.
		if(DinoCharacterController.timeRemaining>0){
			// Update text element
			scoreText.text = points.ToString();
		}
	}
}
