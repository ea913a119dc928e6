/*
 * Moves an enemy toward the player on a horizontal plane until it is inside its own circling
 * radius, then orbits the player in a randomly chosen direction. All movement stops once the round
 * timer reaches zero. respawn is a message target that clones the object at its recorded spawn
 * position.
 */
using UnityEngine;

public class enemyAI : MonoBehaviour {
	// Public Variables
	public float enemySpeed = 1;
	public float enemyCircleSpeed = 10;
	
	// Private Variables
	private GameObject playerCharacter;
	private Vector3 targetPos;
	private float minDist = 10; //minimum distance to player
	private float maxDist = 15;	// maximum distance
	private float circleDist = 10; // distance to circle from player
	private bool coinFlip;
	private Vector3 spawnLocation;
	private Vector3 spawnRotation;
	
	// Use this for initialization
	void Start () {
		playerCharacter = GameObject.Find("Character");
		spawnLocation = transform.position;
		// Each enemy gets its own orbit radius between minDist and maxDist, here 10 to 15.
		circleDist = Random.Range(minDist, maxDist);
		// The integer Range returns 1 to 9, and values 1 to 4 pass, so about 4 in 9 enemies orbit
		// the first way.
		coinFlip = Random.Range(1,10) <5;
	}
	
	// Update is called once per frame
	void Update () {
		if (DinoCharacterController.timeRemaining > 0) {
  			moveCharacter();
		}
	}
	
	void moveCharacter() {
		float dist =  Vector3.Distance(transform.position, playerCharacter.transform.position);
		// The target keeps the enemy's own height, so LookAt and MoveTowards never tilt or lift
		// it.
		targetPos = new Vector3(playerCharacter.transform.position.x, transform.position.y , playerCharacter.transform.position.z);
		transform.LookAt(targetPos, Vector3.up);

		// Move towards player inititally
		if(dist > circleDist){
			transform.position = Vector3.MoveTowards(transform.position, targetPos, enemySpeed * Time.deltaTime);
		}else{
			if(coinFlip){
				// LookAt resets the facing every frame, so this quarter turn points the enemy
				// along its orbit for that frame.
				transform.Rotate(0,-90,0);
				transform.RotateAround(targetPos, Vector3.up, Time.deltaTime * enemyCircleSpeed);
			}else{
				transform.Rotate(0,90,0);
				transform.RotateAround(targetPos, Vector3.up, Time.deltaTime * enemyCircleSpeed * -1);
			}
		}
	}    
	
	void respawn(bool revive) {
		if(revive){
			// The clone keeps the current rotation, and copying the name drops the "(Clone)"
			// suffix that Instantiate adds.
			Object newEnemy = Object.Instantiate(gameObject, spawnLocation, transform.rotation);
			newEnemy.name = gameObject.name;
			revive = false;
		}
	}
}
