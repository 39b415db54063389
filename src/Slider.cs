using UnityEngine;
using TaldeVex.Backend.Modifiers;

/// <summary>
/// Places the object offset units below the position captured on its first Update.
/// </summary>
public class Slider : MonoBehaviour
{

    Vector3 basePos;
    bool initialised = false;
    public float offset = 0;
    public bool verticalScroll = true;

    /// <summary>
    /// Call after moving the object to make its current position the new base.
    /// </summary>
    public void ResetBase()
    {
        basePos = transform.position;
    }

	// Update is called once per frame
	void Update ()
    {
        if (initialised == false)
        {
            basePos = transform.position;
            initialised = true;
        }

        // Only update position if no animator attached to transform OR the animator is inactive
        if (transform.parent.GetComponent<Animator>() == false || transform.parent.GetComponent<Animator>().IsActive() == false)
        {
            // Only update position if the system has been initialised
            if (initialised == true)
            {
                UpdatePosition();
            }
        }
	}

	void UpdatePosition()
	{
        // Only update position if the system has been initialised
        if (initialised == false)
        {
            return;
        }

	    // Scroll vertically
	    if (verticalScroll)
	    {
	        transform.position = new Vector3(basePos.x, basePos.y - offset, basePos.z);
	    }
	    else
	    {
	        TaldeVex.Core.Tools.CoreLogger.LogError(this, "TODO!");
	    }
	}

}
