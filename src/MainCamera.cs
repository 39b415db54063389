using UnityEngine;

public class MainCamera : MonoBehaviour
{
	public Vector3 defaultStartPos;
	
	/**
	 * Initialisation
	 */
	void Awake()
	{
		//Destroy the default one
		Camera previousCamera = Global.mainCamera;
        Global.mainCamera = GetComponent<Camera>();
		
		// Only the previous Camera component is destroyed, not its GameObject.
		if (previousCamera != null)
			Destroy (previousCamera);

        if (Global.hudCamera)
        {
            // Keeps a single AudioListener active now that this camera exists.
            Global.hudCamera.GetComponent<AudioListener>().enabled = false;
        }
    }

    // Use this for initialization
    void Start()
    {
        GetComponent<Camera>().transparencySortMode = TransparencySortMode.Perspective;
        transform.position = defaultStartPos;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
