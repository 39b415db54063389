using UnityEngine;

public class TimeLines : MonoBehaviour
{
    public Script[] targetScripts;
    /**
     * Method is called on startup when this game object can be found in the 
     * scene. <p>
     * 
     * Registers this game object globally.
     */
    private void Awake() {
        // There is no duplicate check, so the last TimeLines to run Awake is the one registered.
        Global.timeLines = gameObject;
    }

    /// <summary>
    /// Runs the script (used by animation event)
    /// </summary>
    /// <param name="tgt">target script index</param>
    public void RunScript( int tgt ) {
        // An index outside targetScripts throws IndexOutOfRangeException.
        targetScripts[ tgt ].Run();
    }
}
