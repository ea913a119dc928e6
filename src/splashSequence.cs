using UnityEngine;
using System.Collections;

public class splashSequence : MonoBehaviour {
//Public
    public GameObject screens;
// Private
    public static bool playedIntro = false;
	private GameObject cardboardInstructions;
	private GameObject logo;
	private GameObject title;
	private TextMesh startText;
	private float instructionsTime = 0;
	private float logoTime = 0;
	private float logo2Time = 0;
	private float fadeDuration = 1.0f;
	private bool instructionsTimerStart;
	private bool logoTimerStart;
	private bool logo2TimerStart;
    
	// Use this for initialization
	void Start () {
        if (!playedIntro)
        {
            Debug.Log("first playthrough -- playing intro");
            screens.SetActive(true);

            cardboardInstructions = GameObject.Find("cardboardInst");
            logo = GameObject.Find("logo");
            title = GameObject.Find("title");
            startText = GameObject.Find("startText").GetComponent<TextMesh>();
            startText.gameObject.SetActive(false);

            // Only the second logo timer is used; the instruction and first logo coroutines are
            // never started.
            StartCoroutine(logo2Delay());
        }
        else
        {
            Debug.Log("not first playthrough -- skipping intro");
            // Already true on this path; the assignment changes nothing.
            playedIntro = true;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (!playedIntro)
        {
            //if the timer has run out, fade away from logo and then fade in to title screen
            if (logo2TimerStart && logo2Time < fadeDuration)
            {
                var percentFaded2 = logo2Time / fadeDuration;
                // Sine easing: fade starts fast and slows, e.g. halfway in time gives about 71%
                // faded.
                percentFaded2 = Mathf.Sin(percentFaded2 * Mathf.PI * 0.5f);
                logo.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, percentFaded2));
                logo2Time += Time.deltaTime;
            }
            else if (logo2Time > fadeDuration)
            {
                logo2Time = fadeDuration;
                StartCoroutine(titleDelay());
            }
        }
        else if (startText != null)
        {
            // Blinks the start text once the intro has played.
            startText.gameObject.SetActive((Time.time%1 < 0.5f));
        }
	}

    IEnumerator instructionsDelay() {
		yield return new WaitForSeconds(3);
		instructionsTimerStart = true;
    }
    
    IEnumerator logoDelay() {
		yield return new WaitForSeconds(1);
		logoTimerStart = true;
    }
    
    IEnumerator logo2Delay() {
		yield return new WaitForSeconds(3);
		logo2TimerStart = true;
    }
    
    IEnumerator titleDelay() {
		yield return new WaitForSeconds(1);
		title.GetComponent<Renderer>().material.color = new Color(1f,1f,1f,1f);
		GetComponent<AudioSource>().Play();
		yield return new WaitForSeconds(3);
		// Shown for the first half of each second; Update blinks it from here on.
		startText.gameObject.SetActive((Time.time%1 < 0.5f));
		playedIntro = true;
    }
}
