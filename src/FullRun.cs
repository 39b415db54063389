/*
 * On Start, logs a debug banner and sets the shared Global.testRun flag to false.
 */
using UnityEngine;
using TaldeVex.Core.Tools;

public class FullRun : MonoBehaviour {

    // Use this for initialization
    public void Start() {
        CoreLogger.LogDebug(this, "~~~~~~~~~~~~~~~~   FULL VERSION RUN   ~~~~~~~~~~~~~~~~");
        Global.testRun = false;
    }
}
