/*
 * Unity test screen that gets the MigrationManager singleton in Start. OnGUI shows two stacked
 * buttons: one logs the result of GetUnlockedAssets, and the other calls DeleteUnlockedAssets.
 * Each button writes a log line before and after its call.
 */
using UnityEngine;
using TaldeVex.Core.Native.Migration;

public class MigrationManagerTest : MonoBehaviour 
{
	private MigrationManager migrationManager;

	// Use this for initialization
	void Start()
	{
		migrationManager = MigrationManager.GetInstance(); 
	}

	void OnGUI()
	{
		GUILayout.Space (40);
		if (GUILayout.Button ("Get Unlocked Assets", GUILayout.Height (150), GUILayout.Width(300)))
		{
			Debug.Log ("Getting Unlocked Assets..");
			var assets = migrationManager.GetUnlockedAssets ();
			Debug.Log ("Unlocked Assets Retreived: " + assets);
		}
		GUILayout.Space (100);
		if (GUILayout.Button ("Delete Unlocked Assets", GUILayout.Height (150), GUILayout.Width(300)))
		{
			Debug.Log ("Deleting Unlocked Assets..");
			migrationManager.DeleteUnlockedAssets ();
			Debug.Log ("Deleted Unlocked Assets");
		}
	}
}
