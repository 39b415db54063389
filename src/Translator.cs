/*
 * Moves the object from its current world or local position to a target over a duration, with
 * optional easing and an optional rotation slerp. At the end of a move it can hide the object and
 * runs a completion Script. Every SetTranslate overload ends in the five-argument SetTranslateCmd,
 * which captures the start, applies relative offsets and calls ProcessTranslate once with a zero
 * step. Update waits for any PercentagePosition on the object before capturing the base pose that
 * ResetPosition restores, then advances the move each frame. A separate spin set by SetRotation
 * ramps up and down over accelTime.
 */
using UnityEngine;

public class Translator : MonoBehaviour 
{
	/// <summary>
	/// SetTranslateCmd captures this from localPosition or position, depending on setLocalPosition;
	/// the start rotation always comes from localRotation.
	/// </summary>
	public Vector3 startPosition;
    
	public Quaternion startRotation;
	public Vector3 targetPosition;
    
	public Quaternion targetRotation;
	/// <summary>
	/// With relativeMove, the target position is added to the start position, and the target
	/// rotation is applied on top of the start rotation.
	/// </summary>
	public bool relativeMove = false;	// Absolute move or relative move?
	public bool setLocalPosition;

    /// <summary>
    /// The pose captured once at initialisation; ResetPosition restores the world position and
    /// rotation.
    /// </summary>
    public Vector3 basePosition;
    public Vector3 baseLocalPosition;
    public Quaternion baseRotation;
	private bool initialised = false;
        
    private float time = 0.0f;
	private float duration = 0.0f;

    private float rotTime = 0.0f;
    private float rotDuration = 0.0f;
    private float rotAccelTime = 0.0f;
	
    public enum eSmooth
    {
        ESMOOTH_OFF = 0,
        ESMOOTH_FULL = 1,
        ESMOOTH_OUT = 2,
        ESMOOTH_IN = 3,
    }
    eSmooth smoothPath;
    
    private bool rotating = false;
		/// <summary>
		/// Only the overloads that take a rotation turn the object; the position-only overload
		/// leaves rotation alone.
		/// </summary>
		bool useTranslateRotate = false;
    
    private Quaternion rotationDelta;

	public enum eTransState	// Transform state
	{
		ETS_OFF = 0,
		ETS_TRANSLATE = 1,
		ETS_TURN = 2,
		/// <summary>
		/// Only ETS_TRANSLATE moves the object in ProcessTranslate; in other states time still
		/// advances and completion still fires.
		/// </summary>
		TES_RELATIVE_OFFSET = 3,
	}

	/// <summary>
	/// Runs each time a move reaches its duration, and stays set across moves until replaced.
	/// </summary>
	public Script completionScript;					// What do we do when we're done?
    public bool hideOnCompletion = false;           // Hide on completion?
	public eTransState translatorState = eTransState.ETS_OFF;
    
    public bool Initialised
    {
        get { return initialised; }
        set {initialised = value;}
    }
    
    // Use this for initialization
    void Awake () 
	{
	}
	
	/// <summary>
	/// Fully Resets the state.
	/// </summary>
	public void Reset()
	{
		// Clears the timers and stops the spin, but leaves the transform, the state and the
		// completion script unchanged.
		rotating = false;
		time = 0.0f;
		duration = 0.0f;

        rotTime = 0.0f;
        rotDuration = 0.0f;
	}

    public void ResetPosition()
    {
        // The base pose is captured in Update, so it must have run first.
        Global.Assert(Initialised, "Resetting before initialised: " + name);
        Reset();
        transform.position = basePosition;
        transform.rotation = baseRotation;        
    }

    public void ResetBasePosition()
    {
        basePosition = transform.position;
        baseRotation = transform.rotation;
    }

	/// <summary>
	/// Copies both the position and the rotation of obj, so the object also turns to match it.
	/// </summary>
	public void SetTranslate(GameObject obj, float duration, bool smooth)
	{
        SetTranslate(obj.transform.position, obj.transform.rotation, duration, smooth);
	}
	
	public void SetTranslate(Vector3 targetPos, float duration, bool smooth)
	{
		useTranslateRotate = false;
		SetTranslateCmd(targetPos, Quaternion.identity, duration, smooth);
	}			
	
	public void SetTranslate(Vector3 targetPos, Quaternion targetRot, float duration, bool smooth)
	{
		useTranslateRotate = true;
		SetTranslateCmd(targetPos, targetRot, duration, smooth);
	}			

    public void SetTranslateCmd(Vector3 targetPos, Quaternion targetRot, float duration, bool smooth)
    {
        // Eases with ESMOOTH_FULL when smooth is set, otherwise moves linearly.
        SetTranslateCmd(targetPos, targetRot, duration, smooth ? eSmooth.ESMOOTH_FULL : eSmooth.ESMOOTH_OFF);
    }
	
	public void SetTranslateCmd(Vector3 targetPos, Quaternion targetRot, float duration, eSmooth smoothMode)
	{
        SetTranslateCmd(targetPos, targetRot, duration, smoothMode, null);
	}

	public void SetTranslateCmd(Vector3 targetPos, Quaternion targetRot, float duration, eSmooth smoothMode, Script completionScr)
	{
        // setLocalPosition decides whether the start, the target and the interpolation are in
        // parent space or world space.
        if (setLocalPosition)
        {
            startPosition = transform.localPosition;
        }
        else
        {
            startPosition = transform.position;
        }

        // Rotation is always handled in local space, even for world-space moves.
        startRotation = transform.localRotation;

        targetPosition = targetPos;
		targetRotation = targetRot;
        
		if(relativeMove)
		{
			targetPosition += startPosition;
			targetRotation = startRotation * targetRot;
		}
		
        this.duration = duration;
        smoothPath = smoothMode;

		time = 0;

		translatorState = eTransState.ETS_TRANSLATE;

		// A null script keeps the completion script that was already set.
		if(completionScr != null)
		{
			completionScript = completionScr;
		}

        // The forced zero step applies the pose for time zero at once. With a zero duration this
        // jumps straight to the target and runs completion immediately.
        ProcessTranslate(0.0f, true);
	}

	public void SetCompletionScript(Script completionScript)
	{
		this.completionScript = completionScript;
	}

    /// <summary>
    /// Each frame the object turns by rotationDelta scaled by 20 times the frame time. The step
    /// ramps up over the first accelTime seconds and down over the last accelTime seconds.
    /// </summary>
    public void SetRotation(Quaternion rotationDelta, float accelTime, float totalTime)
    {
        // Linear rotation
        this.rotationDelta = rotationDelta;
        rotAccelTime = accelTime;
        
        // Math ok without this
        if (totalTime == 0.0f)
        {
            // The tiny duration still lets one frame of rotation through the rotTime < rotDuration
            // check.
            totalTime = 0.00001f;
        }
        rotDuration = totalTime;
        rotating = true;
        rotTime = 0.0f;
    }

    // Update is called once per frame
    void Update () 
	{
        if (initialised == false)
        {
            bool waitForPercentagePosition = false;
            // A PercentagePosition on the same object may still be placing it, so the base pose
            // waits until it reports Initialised.
            if(GetComponent<PercentagePosition>() != null && GetComponent<PercentagePosition>().Initialised == false)
            {
                waitForPercentagePosition = true;
            }
            if(waitForPercentagePosition == false)
            {
                basePosition = transform.position;
                baseLocalPosition = transform.localPosition;
                baseRotation = transform.rotation;
                initialised = true;
            }
        }

		// Movement runs even before initialisation is complete.
		ProcessTranslate(Time.deltaTime, false);
	}

	void ProcessTranslate(float delta, bool force)
	{
		// Once time reaches the duration, later frames skip translation; force lets
		// SetTranslateCmd run a zero step even when the duration is zero.
		if(time < duration || force)
		{
			time += delta;
			if(time >= duration)
			{
				// Clamping time makes IsTranslating false and stops completion from firing again
				// on later frames.
				time = duration;
                if(hideOnCompletion)
                {
                    // ShowSystem is used for hiding when present; otherwise deactivating the
                    // GameObject also stops its Update.
                    if (GetComponent<ShowSystem>())
                    {
                        GetComponent<ShowSystem>().Show(false);
                    }
                    else
                    {
                        gameObject.SetActive(false);	// If no handlers, assume we just want to hide the object
                    }
                }
				
				if(completionScript != null)
				{
					completionScript.Run();
				}
			}
	
			switch(translatorState)
			{
			case eTransState.ETS_TRANSLATE:
				float delta2 = 0;
                if (duration > 0.0f)
                {
                    delta2 = time / duration;
                }
                else
                {
                    // A zero duration means jumping straight to the target.
                    delta2 = 1.0f;
                }

		        // ESMOOTH_OFF keeps the parameter linear; the other modes reshape it with the
		        // Global easing helpers.
		        switch(smoothPath)
		        {
		            case eSmooth.ESMOOTH_FULL:
		                delta2 = Global.SmoothLerp(delta2);
		                break;

		            case eSmooth.ESMOOTH_OUT:
		                delta2 = Global.SmoothLerpOut(delta2);
		                break;

		            case eSmooth.ESMOOTH_IN:
		                delta2 = Global.SmoothLerpIn(delta2);
		                break;
		        }
		
                if (setLocalPosition)
                {
                    transform.localPosition = Vector3.Lerp(startPosition, targetPosition, delta2);
                }
                else
                {
                    transform.position = Vector3.Lerp(startPosition, targetPosition, delta2);
                }

				if(useTranslateRotate)
				{
                    transform.localRotation = Quaternion.Slerp(startRotation, targetRotation, delta2);
				}
				
				break;
			}
		}
		else
		{
            
			// Not a valid condition to be in
		}
        
		if(rotating && rotTime < rotDuration)
	    {
	        // For example, at 50 frames per second the step is 0.4 of rotationDelta.
	        Quaternion deltaQuat = Quaternion.Slerp (Quaternion.identity, rotationDelta, delta * 20.0f);
        
	        rotTime += delta;

	        if(rotTime >= rotDuration)
	        {
	            rotTime = rotDuration;
	            rotating = false;
	        }

	            
	        // For example, with accelTime 0.5 and a total of 2, the step is halved at rotTime 0.25
	        // and full at rotTime 1.0; it shrinks again with the remaining fraction during the
	        // last 0.5 seconds.
	        if(rotTime < rotAccelTime)
	        {
	            transform.localRotation *= Quaternion.Slerp (Quaternion.identity,deltaQuat,rotTime/rotAccelTime);
	        }
	        else if(rotTime + rotAccelTime > rotDuration)
	        {
	            transform.localRotation *= Quaternion.Slerp (Quaternion.identity,deltaQuat,(rotDuration - rotTime)/rotAccelTime);
	        }
	        else
	        {
	            transform.localRotation *= deltaQuat;
	        }
        
	    }
    }

    /// <summary>
    /// True while the current move has time left; false once it has finished.
    /// </summary>
    public bool IsTranslating()
    {
        return (time < duration);
    }
}
