using UnityEngine;

public class RemoveInFull : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Outside test runs, this object is destroyed at start.
        if (!Global.testRun)
        {
            DestroyObject(this.gameObject);
        }
	}
}
