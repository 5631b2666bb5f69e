/*
 * Analytics recorder. The first use of Instance in a run creates it on its own object and counts a
 * session, kept in PlayerPrefs; each event is written to the log as one line with its values.
 */
using System.Collections.Generic;
using UnityEngine;

public class WTAManager : MonoBehaviour {
	
	private static WTAManager instance;
	public static WTAManager Instance {
		get {
			if (instance == null){
				instance = new GameObject("WTAManager").AddComponent<WTAManager>();
				instance.sessionCount = PlayerPrefs.GetInt("wta_session_count", 0) + 1;
				PlayerPrefs.SetInt("wta_session_count", instance.sessionCount);
				PlayerPrefs.Save();
			}
			return instance;
		}
	}
	
	private int sessionCount;
	public int SessionCount {
		get { return sessionCount; }
	}
	
	public void Send(string category, string action, Dictionary<string, int> ints, Dictionary<string, string> strings){
		string line = "WTA event " + category + "/" + action;
		if (ints != null){
			foreach (KeyValuePair<string, int> kvp in ints){
				line += " " + kvp.Key + "=" + kvp.Value;
			}
		}
		if (strings != null){
			foreach (KeyValuePair<string, string> kvp in strings){
				line += " " + kvp.Key + "=" + kvp.Value;
			}
		}
		Debug.Log(line);
	}
	
	public void SendEvent(string category, string action){
		Send(category, action, null, null);
	}
}
