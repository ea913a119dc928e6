using UnityEngine;

public class block : MonoBehaviour {
	
	// Public Variables
	[Tooltip("Score value of object when hit or destroyed")]
	public int value = 1; // score value of this block
	[Tooltip("force that object needs to be hit with to count")]
	public float scoreForce = 5.0f; // force that object needs to be hit with to count

	[Tooltip("particle system to use for explosion")]
	public ParticleSystem explosionParticles;
	[Tooltip("Sound that should play when object is destroyed")]
	public AudioClip deathSFX;
	// Private Variables
	private bool isHit;
	private bool dying = false;
	private string GOTag;

	/// <summary>
	/// Static and reassigned by every block's Start; all blocks share one scoring reference.
	/// </summary>
	public static scoring scoring;
	// Use this for initialization
	void Start () {
		scoring = GameObject.Find("Character").GetComponent<scoring>();
		gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.75f,1.25f);
        GOTag = gameObject.tag;
	}
	
	void Awake() {
		// Blocks start asleep so they stay put until something collides with them.
		gameObject.GetComponent<Rigidbody>().Sleep();
	}
	// Update is called once per frame
	void Update () {
		//If the timer has run out, stop moving the rigidbody for funn effect, stop not-yet-played sounds, and turn on point bubbles
		if(DinoCharacterController.timeRemaining <= 0){
			gameObject.GetComponent<Rigidbody>().isKinematic = true;
			gameObject.GetComponent<AudioSource>().Stop();
		}

		// A block that falls below y = -1 is treated as hit with zero force.
		if (gameObject.transform.position.y < -1) {
			scorePoints(0f);
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		// Wake up
		gameObject.GetComponent<Rigidbody>().useGravity = true;
		
		if (collision.relativeVelocity.magnitude > scoreForce) {
			scorePoints(collision.relativeVelocity.magnitude);
		}
		
	}
	
	//** Function for tallying points hit
	void scorePoints(float hitForce) {
		// Play SFX
		if (!gameObject.GetComponent<AudioSource>().isPlaying) {
			gameObject.GetComponent<AudioSource>().Play();
		}
		// Tally which object this is
		if (!isHit) {
			scoring.tallyScore(value);
			scoring.tallyObjects(gameObject.tag);
			isHit = true;
		}
		
		// sometimes blocks die when hit
		if ( (Random.Range(0, 10) > 3) && (!dying)) {
            dying = true;
			Debug.Log(hitForce + "! Bye bye " + gameObject.name + "!");
			
			// Play particles
			gameObject.GetComponent<AudioSource>().PlayOneShot(deathSFX);
			// Sets the material on the prefab itself, so later explosions from any block start
			// with the last block's material.
			explosionParticles.transform.GetComponent<ParticleSystemRenderer>().material= GetComponent<MeshRenderer>().material;
			Object.Instantiate(explosionParticles, transform.position, transform.rotation);

			//respawn tanks, enemies, etc
			if(GOTag == "police" || GOTag == "helicopter" || GOTag == "tank"){
				//if helicopter, turn off gravity
				if(gameObject.tag == "helicopter"){
					gameObject.GetComponent<Rigidbody>().useGravity = false;
				}
				// The clone is made while this object is still alive, before its collider is
				// disabled.
				gameObject.GetComponent<enemyAI>().SendMessage("respawn",true);
				Debug.Log("Respawning "+gameObject.name);
				
			}
			// Hide body
			gameObject.GetComponent<MeshRenderer>().enabled = false;
			
			// Turn off physics & collision
			setCollidersStatus(false);

			// Destroy object
			Destroy(gameObject, deathSFX.length);
            
		}
	}

	private void setCollidersStatus(bool active)
	{
		foreach (Collider col in GetComponents<Collider>())
		{
			col.enabled = active;
		}
	}
}
