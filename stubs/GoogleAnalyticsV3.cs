// Stand-in for the Google Analytics plugin for Unity and its service, which can't be had here: it sends nothing,
// but keeps each hit that it would send in hits and prints it.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public List<string> hits = new List<string>();

	public void StartSession() {
		send("StartSession");
	}

	public void StopSession() {
		send("StopSession");
	}

	public void LogEvent(string category, string action, string label, long value) {
		send("Event " + category + "/" + action + "/" + label + "/" + value);
	}

	public void LogTiming(string category, long interval, string name, string label) {
		send("Timing " + category + "/" + name + "/" + label + "/" + interval);
	}

	void send(string hit) {
		hits.Add(hit);
		Debug.Log("GA hit: " + hit);
	}
}
