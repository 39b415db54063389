/*
 * Animates localScale from startScale to endScale, both taken as multiples of the scale the object
 * had when first initialised, over scaleDuration seconds. Update waits for any TextBox on the
 * object to finish initialising before it captures that base scale. Then, while running is true,
 * it advances elapsed time and applies a linear, sine-eased or wobble curve. Scale restarts the
 * animation with new values; with baseRelativeScale it multiplies them by the inspector start
 * scale captured at initialisation. Zero scales are replaced by 0.01.
 */
using UnityEngine;

public class Scaler : MonoBehaviour {
		
  public enum eScaleStyle
  {
    ESS_LINEAR = 0,
    ESS_WOBBLE = 1,
    ESS_SMOOTH_IN = 2,
  }
  /// <summary>
  /// Scale sets this, and it is cleared when elapsed time reaches the duration; set in the
  /// inspector, it plays the inspector values once initialisation is done.
  /// </summary>
  public bool running;
	private Vector3 startWorkScale;
	private Vector3 endWorkScale;
	
	private Vector3 currentWorkScale;
	private Vector3 deltaScale;
	
	/// <summary>
	/// The localScale captured at initialisation; every work scale is a multiple of it.
	/// </summary>
	private Vector3 baseWorkScale;
	
	private float totalTimeElapsed;
	
	public float startScale = 1.0f;
	public float endScale = 1.0f;
	
	/// <summary>
	/// Inspector values captured at initialisation, which Reset restores.
	/// </summary>
	private float baseStartScale;
	private float baseEndScale = 1.0f;
	
	public float scaleDuration = 0.5f;
	private float baseScaleDuration = 0.5f;
  public eScaleStyle scaleStyle;
  public bool initialised;
  void Awake()
  {
  }

	/// <summary>
	/// Recomputes the current, delta and end work scales from the captured values, but leaves
	/// startWorkScale and running as they are.
	/// </summary>
	void Reset()
	{
		totalTimeElapsed = 0;
		
		startScale = baseStartScale;
		endScale = baseEndScale;
		scaleDuration = baseScaleDuration;
		
		currentWorkScale = baseWorkScale*startScale;
        deltaScale = baseWorkScale*(endScale - startScale)/scaleDuration;
		endWorkScale = baseWorkScale*endScale;
	}

	// Update is called once per frame
	void Update () 
	{
        if (initialised == false)
        {
            bool waitForTextBox = false;
            // A TextBox on the same object may still be changing its scale, so the base scale is
            // captured only after it reports Initialised.
            if (GetComponent<TextBox>() && GetComponent<TextBox>().Initialised == false)
            {
                waitForTextBox = true;
            }
            if(waitForTextBox == false)
            {
                baseWorkScale = gameObject.transform.localScale;

                // initialise the values
                if(startScale == 0.0f)
                {
                    // Zero factors become 0.01, so the object never collapses to a zero scale.
                    startScale = 0.01f;
                }

                if(endScale == 0.0f)
                {
                    endScale = 0.01f;
                }
                totalTimeElapsed = 0;

                baseStartScale = startScale;
                baseEndScale = endScale;
                baseScaleDuration = scaleDuration;

                currentWorkScale = baseWorkScale * startScale;
                startWorkScale = baseWorkScale * startScale;
                // This is the change per second; for example, base 2, start 1, end 3 and duration
                // 0.5 give 8. Update interpolates with Lerp rather than using it.
                deltaScale = baseWorkScale * (endScale - startScale) / scaleDuration;
                endWorkScale = baseWorkScale * endScale;
                initialised = true;
            }
        }

		if(running == true)
		{
			if(totalTimeElapsed <= scaleDuration)
			{
				totalTimeElapsed += Time.deltaTime;
				
				// Clamping keeps the interpolation parameter within 0 to 1 when a frame overshoots
				// the duration.
				totalTimeElapsed = Mathf.Clamp(totalTimeElapsed, 0.0f, scaleDuration);
				
                switch (scaleStyle)
                {
                    case eScaleStyle.ESS_LINEAR:
				        currentWorkScale = Vector3.Lerp (startWorkScale, endWorkScale, totalTimeElapsed/scaleDuration);
                        break;
                    case eScaleStyle.ESS_SMOOTH_IN:
                        // Sine ease-out: at half the duration the parameter is sin(pi/4), about
                        // 0.71, so most of the change happens early.
                        currentWorkScale = Vector3.Lerp(startWorkScale, endWorkScale, Mathf.Sin(Mathf.PI * 0.5f * totalTimeElapsed/scaleDuration));
                        break;

                    // The cosine term swings the factor between endScale and startScale three
                    // times over the duration, starting at endScale. Lerping that toward the end
                    // work scale damps the swing as time runs out.
                    case eScaleStyle.ESS_WOBBLE:
                        // mess around with input time
                        float wobbleScale = endScale + ((1 - Mathf.Cos(totalTimeElapsed * Mathf.PI * 6 / scaleDuration)) * 0.5f * (startScale - endScale));
                        Global.AddDebugText("Wobble: " + wobbleScale + " startScale: " + startScale + "   endScale: " + endScale);
                        
				        currentWorkScale = Vector3.Lerp (baseWorkScale * wobbleScale , endWorkScale, totalTimeElapsed/scaleDuration);
                        break;
                }

				// On the last step the exact end scale is written instead of the interpolated
				// value.
				if(totalTimeElapsed >= scaleDuration)
				{
					gameObject.transform.localScale = endWorkScale;

				 	running = false;
				}
				else
				{
					// Move the object
					gameObject.transform.localScale = currentWorkScale;
				}
			}
			else
			{
				running = false;
			}
		}
	}
	
	/// <summary>
	/// Uses the factors as absolute multiples of the base scale.
	/// </summary>
	public void Scale(eScaleStyle scaleStyle, float startScale, float endScale, float scaleDuration)
	{
        Scale(scaleStyle, startScale, endScale, scaleDuration, false);
	}

	/// <summary>
	/// With baseRelativeScale, both factors are multiplied by the captured inspector start scale;
	/// for example, inspector start 0.5 with arguments 1 and 2 gives 0.5 and 1. Zero arguments
	/// become 0.01 before that multiplication.
	/// </summary>
	public void Scale(eScaleStyle scaleStyle, float startScale, float endScale, float scaleDuration, bool baseRelativeScale)
	{
        TaldeVex.Core.Tools.CoreLogger.LogDebug(this, "Starting Scaling[" + name + "] start= " + startScale + "   endScale= " + endScale);
        this.scaleStyle = scaleStyle;
        totalTimeElapsed = 0;
		
		if(startScale == 0.0f)
		{
			startScale = 0.01f;
		}

		if(endScale == 0.0f)
		{
			endScale = 0.01f;
		}

        if (baseRelativeScale)
        {
            startScale *= baseStartScale;
            endScale *= baseStartScale;
        }
	
		this.scaleDuration = scaleDuration;
		
		currentWorkScale = baseWorkScale*startScale;
		deltaScale = baseWorkScale*(endScale - startScale)/scaleDuration;

        startWorkScale = baseWorkScale * startScale;
		endWorkScale = baseWorkScale*endScale;
		
		this.startScale = startScale;
		this.endScale = endScale;
		
		// Update plays the animation from elapsed zero on the following frames.
		running = true;
	}
}
