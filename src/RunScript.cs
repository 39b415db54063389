/*
 * On Awake, runs the attached Script, optionally only in test runs.
 */
using UnityEngine;

public class RunScript : MonoBehaviour {

	public bool runOnlyIfTestRun;

	void Awake () {
		if (!runOnlyIfTestRun || Global.testRun)
		{
			GetComponent<Script>().Run();
		}
	}
}
