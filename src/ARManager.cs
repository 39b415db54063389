using UnityEngine;
using TaldeVex.Core.Tools;

public class ARManager : MonoBehaviour {

	// ********************************************************************
	public GameObject arCamera;
	// ********************************************************************
	/// <summary>
	/// Awake this instance.  Make sure no duplicates.
	/// </summary>
	void Awake() 
	{
		// if the instance hasn't been set yet, we're the first
		if( LocalGlobal.aRManager != null)
		{
			// the _instance is set, so we must be a duplicate, and must die
			DestroyObject(gameObject);
		}
		else
		{
			// if the Instance is not set, we're not a duplicate, so we set the _instance to this object
			LocalGlobal.aRManager = this;
		}
	}

	public void EnableARCamera(bool enable)
	{
        CoreLogger.LogDebug(this, "EnableARCamera: enable = " + enable);
		arCamera.SetActive(enable);

		// With the AR camera on, the HUD camera clears only depth, so the image already drawn
		// stays behind the HUD. When it is off, the HUD clears to a solid colour.
		Global.hudCameraObj.clearFlags = enable ? CameraClearFlags.Depth : CameraClearFlags.SolidColor;
	}
}
