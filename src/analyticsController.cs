/*
 * Wraps a GoogleAnalyticsV3 component on the same GameObject to record one analytics session at a
 * time. startSession looks the component up, starts a session and logs the session count and
 * device model. logEvent and logStateTime forward events and timings while that session is active,
 * and endSession logs the elapsed unscaled time before stopping. A shared session flag guards each
 * of these calls, so anything sent before startSession or after endSession is dropped.
 */
using UnityEngine;

public class analyticsController : MonoBehaviour {

    public static analyticsController instance { get; private set; }
    
    private GoogleAnalyticsV3 googleAnalytics;
    
    private bool sessionIsActive;
    private float sessionStartTime;
    
	// Constructor
    public analyticsController() {
        // Each construction overwrites the static property, so it always points at the most
        // recently created controller.
        instance = this;
    }

	// Update is called once per frame
	void Update () {
	}
    
    
    
    private bool analyticsIsActive {
        get { return ((null != googleAnalytics) && sessionIsActive); }
    }
    
    public void startSession(int sessionCount) {
        
		// The lookup runs on every start, and a missing component yields null, which leaves the
		// session inactive.
		googleAnalytics = GetComponent("GoogleAnalyticsV3") as GoogleAnalyticsV3;
        
        // A second call while a session is active does nothing, so the count and device events are
        // logged once per session.
        if ((null != googleAnalytics) && (!sessionIsActive)) {
            Debug.LogWarning("Starting GA session");
            googleAnalytics.StartSession();
            
            googleAnalytics.LogEvent("Session", "Count", "Start", sessionCount);
            googleAnalytics.LogEvent("Session", "Device", SystemInfo.deviceModel, 1);
            
            sessionIsActive = true;
            // Unscaled time is used so a change to timeScale does not distort the measured session
            // length.
            sessionStartTime = Time.unscaledTime;
        }
    }
        
        
    public void logEvent(string eventName) {
        if (analyticsIsActive) {
            Debug.LogWarning("Logging " + eventName);
            googleAnalytics.LogEvent("Session", "Event", eventName, 1);
        }
    }
    
    public void logQuit() {
        logEvent("Quit");
    }


    public void logStateTime(string oldStateName, string newStateName, float stateTime) {
        if (analyticsIsActive) {
            Debug.LogWarning("Logging state time: from " + oldStateName + " to " + newStateName + " took " + stateTime.ToString() + "s");
            // The cast truncates, so a state lasting 2.9 seconds is logged as 2.
            googleAnalytics.LogTiming("State Times", (long)stateTime, oldStateName, newStateName);
        }
    }
    
    public void endSession() {
        if (analyticsIsActive) {
            Debug.LogWarning("Ending GA session");
            
            float curTime = Time.unscaledTime;
            float duration = curTime - sessionStartTime;
            
            Debug.LogWarning("Logging session time = " + duration.ToString());

            googleAnalytics.LogTiming("Session", (long)duration, "Timing", "Length");
            
            googleAnalytics.StopSession();
            
            // Clearing the flag lets a later startSession open a new session.
            sessionIsActive = false;
        }
    }
    
}
