/*
 * Counts launches in PlayerPrefs, and when the stored setting allows analytics it starts a session
 * on a sibling analyticsController, numbered with that count. On quit or destroy it logs a quit
 * and ends the session.
 */
using UnityEngine;

public class saveGame : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		// With the default of 0, the first launch is stored as session 1.
		int sessionCount = PlayerPrefs.GetInt("sessionCount", 0);
        int newSessionCount = sessionCount + 1;
		PlayerPrefs.SetInt("sessionCount", newSessionCount);
        
		// A missing key reads as 1, so analytics stays on unless the value was explicitly set to
		// 0.
		analyticsAllowed = (0 != PlayerPrefs.GetInt("analyticsOn", 1));
        
        Debug.LogWarning("saveGame Start: analyticsAllowed = " + analyticsAllowed.ToString());
        
        if (analyticsAllowed) {
            analyticsController analytics = GetComponent("analyticsController") as analyticsController;
            if (null != analytics)
            {
                analytics.startSession(newSessionCount);
            }
        }
	}
    
    public bool analyticsAllowed { get; private set; }
    
    
    void OnApplicationQuit() {
        logAnalyticsQuit();
    }
    
    /// <summary>
    /// Both quit and destroy lead here, and because the controller ignores calls once its session
    /// has ended, the second call logs nothing.
    /// </summary>
    void OnDestroy() {
        logAnalyticsQuit();
    }

    private void logAnalyticsQuit() {
        if (analyticsAllowed) {
            analyticsController analytics = GetComponent("analyticsController") as analyticsController;
            if (null != analytics)
            {
                analytics.logQuit();
                analytics.endSession();
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
