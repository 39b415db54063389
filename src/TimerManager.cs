/*
 * Shows a countdown as text plus either cloned segment objects or two scrolling bar textures.
 * SetTimer picks the mode, and StartTimer sets the duration and start moment. Update then
 * recomputes the displayed seconds each frame: counting down by wall-clock time in show-time mode,
 * or counting up at timerBuildupSpeed in build-up mode until it reaches the duration and stops.
 * Busy mode shows the busy animation and clears the display; the other modes hide it.
 */
using System;
using UnityEngine;

public class TimerManager : MonoBehaviour
{
	#region interface variables
	public GameObject leftSegment;
	public GameObject rightSegment;
	
	public GameObject leftBar;
	public GameObject rightBar;
	public bool segmentVersion = false;
	
	public GameObject busyAnim;
    public GameObject timerBacking;
	public TextBox timerTime;
	
	public float timerBuildupSpeed;
	
	public int numSegments; 
	
	public Vector3 segmentOffsetPerc;
	#endregion

	#region local variables
	public enum eTimerMode
	{
		ETM_EMPTY_OFF,
		ETM_SHOW_TIME,
		ETM_SHOW_TIME_STOPPED,
		ETM_SHOW_TIME_BUILDUP,
		ETM_SHOW_BUSY,
	}
	
	/// <summary>
	/// Index 0 holds the left clones and index 1 the right clones; the array is filled only in
	/// segment mode.
	/// </summary>
	private GameObject[,] segments;
	private Vector3 segmentOffset ;
	
	private float timeDuration;
	private float stateTime;			// Counting up
	private DateTime timerStartTime;
	private eTimerMode currDisplayMode;
	#endregion
	
	#region Public functions
	void Start () 
	{
		Initialise ();
	}
	
	
	void Initialise ()
	{
		if (segmentVersion)
		{
			
			segments = new GameObject[2, numSegments];
			
			segmentOffset = Global.VectorScale(segmentOffsetPerc, PercentagePosition.GetPercentagePositionSize2X(1f));
			
			TaldeVex.Core.Tools.CoreLogger.LogDebug(this, "TimerManager: Offset= " + segmentOffset + "   (Scale= " + (PercentagePosition.GetPercentagePositionSize2X(1f)) + ")");
			
			// Clone count sits count offsets from its template, left clones moving one way and
			// right clones the other, so clone 0 sits on the template itself.
			for (int count = 0; count < numSegments; count++)
			{
				segments[0, count] = Instantiate(leftSegment, leftSegment.transform.position, leftSegment.transform.rotation) as GameObject;		// to be the cloned object
				segments[0, count].transform.parent = gameObject.transform;
				segments[0, count].transform.position -= segmentOffset * (float)count;
				
				segments[1, count] = Instantiate(rightSegment, rightSegment.transform.position, rightSegment.transform.rotation) as GameObject;		// to be the cloned object
				segments[1, count].transform.parent = gameObject.transform;
				segments[1, count].transform.position += segmentOffset * (float) count;
			}
		}
		
		UpdateTimerDisplay(0);
	}
	
	public void SetTimer(eTimerMode displayTimeMode)
	{
		TaldeVex.Core.Tools.CoreLogger.LogDebug(this, "Setting timer: " + displayTimeMode);
		currDisplayMode = displayTimeMode;
		
		if (currDisplayMode == eTimerMode.ETM_SHOW_BUSY)
		{
			// Show is called only when visibility actually changes.
			if (busyAnim.GetComponent<ShowSystem>().Showing == false)
				busyAnim.GetComponent<ShowSystem>().LocalShow(true);
			
			ClearTimer();
		}
		else
		{
			if (busyAnim.GetComponent<ShowSystem>().Showing)
				busyAnim.GetComponent<ShowSystem>().LocalShow(false);
		}
		
		switch (currDisplayMode)
		{
		case eTimerMode.ETM_SHOW_TIME_BUILDUP:
			// Build-up counts from zero, starting from the moment this mode is set.
			stateTime = 0;
			break;
		}
	}
	
	private void ClearTimer()
	{
		timerTime.SetText("");
		UpdateTimerDisplay(0);
	}
	
	private void UpdateTimerDisplay(float time)
	{
		// Turns seconds into a fraction of timeDuration, which is 0 when no duration has been set.
		// Segment count lights when the fraction exceeds count/numSegments: with 10 segments and
		// half the time left, segments 0 to 4 light.
		time = timeDuration > 0 ? time / timeDuration : 0;
		
		if (segmentVersion)
		{
			for (int side = 0; side < 2; side ++)
			{
				for (int count = 0; count < numSegments; count++)
				{
					segments[side, count].GetComponent<AnimatedTextureExtendedUV>().SetFrame(time > ((float)count / numSegments) ? 1 : 0);
				}
			}
		}
		else
		{
			// Both bars get the same horizontal offset, which grows linearly with the fraction.
			float vis = 2.15f;
			leftBar.renderer.material.SetTextureOffset("_MainTex", new Vector2(time / vis + 0.5f - 1 / vis, 0));
			rightBar.renderer.material.SetTextureOffset("_MainTex", new Vector2(time / vis + 0.5f - 1 / vis, 0));
		}
	}
	
	public void StartTimer(float timerTotal)
	{
		// Uses wall-clock time, so show-time mode counts from this moment whatever the frame rate
		// or time scale.
		timerStartTime = System.DateTime.Now;
        this.timeDuration = timerTotal;
	}
	
	void Update()
	{
		stateTime += Time.deltaTime;
		
		if (currDisplayMode != eTimerMode.ETM_EMPTY_OFF)
			Global.AddDebugText("TimerManager: " + currDisplayMode);
		
		switch(currDisplayMode)
		{
		case eTimerMode.ETM_SHOW_TIME:
			System.TimeSpan deltaTime = (DateTime.Now - timerStartTime);
			// The remaining seconds, clamped between zero and the duration: 10 s total with 3.2 s
			// elapsed gives 6.8.
			float showTime = Mathf.Clamp(timeDuration - (float)deltaTime.TotalSeconds, 0, timeDuration);
			
			SetTime(showTime);
			
			break;
		case eTimerMode.ETM_SHOW_TIME_BUILDUP:
			
			// Example: with duration 10 and speed 5, the value passes 10 after 2 s. It is pinned
			// to exactly 10, and the mode becomes stopped, which Update no longer animates.
			if (stateTime * timerBuildupSpeed > timeDuration)
			{
				stateTime = timeDuration / timerBuildupSpeed;		// So we don't miss the tick by overshooting a frame.
				
				currDisplayMode = eTimerMode.ETM_SHOW_TIME_STOPPED;
			}
			
			SetTime(stateTime * timerBuildupSpeed);
			break;
		}
	}
	
	void SetTime(float showTime)
	{
		// Rounds up so a partial second still shows: 6.8 shows 7, while 0.005 shows 0.
		timerTime.SetText("" + (int)(showTime +0.99f));	// Animate
		
		UpdateTimerDisplay(showTime);
	}
	
	public void Show(bool show)
	{
		GetComponent<ShowSystem>().Show(show, 0.5f);
	}
	#endregion
}
