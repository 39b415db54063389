/*
 * Reparents this object under Global.dropScreenManager once it exists, retrying every frame until
 * then.
 */
using UnityEngine;

public class AttachToDropscreen : MonoBehaviour {

	void Start ()
	{
		if(Global.dropScreenManager)
		{
			gameObject.transform.parent = Global.dropScreenManager.gameObject.transform;
			enabled = false;
		}
	}

	void Update ()
	{
		Start();
	}
}
