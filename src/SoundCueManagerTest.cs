/*
 * Unity test screen for sound-cue listening. Start gets one SoundCueManager for each of two
 * SoundCueType values, and the two buttons start and stop listening on the Intrasonics manager
 * only. onIntrasonicsDecoderConfidenceChange logs whatever string it is given.
 */
using UnityEngine;
using TaldeVex.Core.Native.SoundCue;

public class SoundCueManagerTest : MonoBehaviour 
{
	private SoundCueManager soundCueISManager;
	private SoundCueManager soundCueMFManager;

	// Use this for initialization
	void Start () 
	{
		soundCueISManager = SoundCueManager.GetInstance(SoundCueType.Intrasonics);
		soundCueMFManager = SoundCueManager.GetInstance(SoundCueType.Muffin); 
	}

	public void onIntrasonicsDecoderConfidenceChange(string msg){
		Debug.Log("receiveevent: " + msg);
	}

	void OnGUI() {

		GUILayout.Space (40);
		if (GUILayout.Button ("Start Listening Intrasonics", GUILayout.Height (150), GUILayout.Width(300))) {
			Debug.Log("Start Listening");
			soundCueISManager.StartListening();
			Debug.Log ("IntrasonicsEvent instance created");
		}
		GUILayout.Space (100);
		if (GUILayout.Button ("Stop Listening Intrasonics", GUILayout.Height (150), GUILayout.Width(300))) {
			Debug.Log("Stop Listening");
			soundCueISManager.StopListening();	
		}		
	}
}
