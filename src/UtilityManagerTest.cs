/*
 * Unity test screen that gets the UtilityCOM instance from COMRepository in Start. It then offers
 * four buttons, each logging its label and making one UtilityCOM call with fixed arguments: play a
 * movie from a URL, show a web view, open an email composer whose body holds an anchor tag, and
 * schedule a notification.
 */
using UnityEngine;
using TaldeVex.Core.Native.Utils;
using TaldeVex.Backend.Com;

public class UtilityManagerTest : MonoBehaviour
{
	private UtilityCOM utilityCOM;

	// Use this for initialization
	void Start()
	{
		utilityCOM = COMRepository.GetUtilityCOMInstance(); 

	}

	void OnGUI()
	{
		// GUILayout stacks the buttons vertically, each 300 wide and 100 high, with Space adding
		// fixed gaps between them.
		GUILayout.Space (40);
		if (GUILayout.Button ("Play Video", GUILayout.Height (100), GUILayout.Width(300)))
		{
			Debug.Log ("Play Video");
			utilityCOM.PlayMovie ("http://prime31.com/_dump/demoVid.mp4", 0xff0000, true, ScalingMode.AspectFit, true, true, false);
		}
		GUILayout.Space (60);
		if (GUILayout.Button ("Show Web View", GUILayout.Height (100), GUILayout.Width(300)))
		{
			Debug.Log ("Show Web View");
			utilityCOM.ShowWebView ("http://prime31.com", true);
		}


		GUILayout.Space (60);
		if (GUILayout.Button ("Send Email", GUILayout.Height (100), GUILayout.Width(300)))
		{
			Debug.Log ("Send Email");
			utilityCOM.ShowEmailComposer ("test.user@mail.example", "Message subject", "click <a href='http://somelink.com'>here</a> for a present", true);
		}
		GUILayout.Space (60);
		if (GUILayout.Button ("Notify", GUILayout.Height (100), GUILayout.Width(300)))
		{
			Debug.Log ("Notify");
			utilityCOM.ScheduleNotification (20, "Title", "Check me out!  I've got some stuff for you to see!", "Check it Out");
		}
	}
}
