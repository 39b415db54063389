/*
 * Plays procedural scale, rotation and position animations on its own transform, chosen from the
 * eAnimation states. StartAnim sets the state, zeroes stateTime and animValue, enables the
 * component only for states other than off, and applies the first frame. Update then adds
 * Time.deltaTime to stateTime and re-evaluates the state each frame. Timed states call FinishAnim
 * at their end, which runs an optional finish script and switches to off. Throb, both rotations
 * and swiper run until the next StartAnim.
 */
using UnityEngine;

namespace TaldeVex.Backend.Modifiers {
public class Animator : MonoBehaviour
{
	public const float TRANSITION_OVERLAY_1_TIME = 0.5f;
	public const float TRANSITION_OVERLAY_2_TIME = 0.5f;

	public const float SWIPER_WIDTH = 1.2f;
	public const float SWIPER_SPEED = 0.75f;

	public const float BUTTON_MOVE_DEPTH = 1.0f;

	public enum eAnimation
	{
		EANIMATION_OFF =					0,
		EANIMATION_PUNCH_SCALE =			1,
		EANIMATION_FALL_SCALE =				2,
		EANIMATION_THROB_SCALE =			3,
		EANIMATION_ROTATE_ALL_SLOW =		4,
		EANIMATION_SCALE_IN_FAST =			5,
		EANIMATION_SCALE_OUT_FAST =			6,
		EANIMATION_BUTTON_PRESS =			7,
		EANIMATION_BUTTON_RETURN_TO_START =	8,
		EANIMATION_BUTTON_PRESSED_RIGHT =	9,
		EANIMATION_SCALE_IN_ICON =			10,
		EANIMATION_SCALE_OUT_ICON =			11,
		EANIMATION_SWIPER =					12,
		EANIMATION_FACING_ROTATE_MEDIUM =	13,

		EANIMATION_TRANSITION_OVERLAY_1_IN = 100,
		EANIMATION_TRANSITION_OVERLAY_1_OUT = 101,
		EANIMATION_TRANSITION_OVERLAY_2_IN = 102,
		EANIMATION_TRANSITION_OVERLAY_2_OUT = 103,
	};

	public eAnimation startAnimState;
	 
	private eAnimation animState;
	private float stateTime;
	private Vector3 startScale;
	private GameObject finishedScript;
	private float animValue;

	/// <summary>
	/// startScale is captured once, so every scale animation is relative to the scale the object
	/// had on load.
	/// </summary>
	void Awake()
	{
		startScale = transform.localScale;
	}
	void Start ()
	{
		if(startAnimState != eAnimation.EANIMATION_OFF)
		{
			StartAnim(startAnimState);
		}
	}
	
	void Update ()
	{
		stateTime += Time.deltaTime;
		UpdateAnim();
	}


	void UpdateAnim()
	{
		switch(animState)
		{
		// For the first 0.1 s, animValue grows by 0.5 per second, reaching about 0.05 (scale
		// 1.05). After that it is multiplied by 0.005 raised to the frame time, a decay to 0.005
		// of its value per second that does not depend on frame rate. At that rate, 0.05 drops
		// below 0.01 in roughly 0.3 s and the animation finishes.
		case eAnimation.EANIMATION_PUNCH_SCALE:
		case eAnimation.EANIMATION_BUTTON_PRESSED_RIGHT:
		{
			if(stateTime < 0.1f)
			{
				animValue += 0.5f * Time.deltaTime;
			}
			else if(animValue > 0.01f)
			{
				animValue *= Mathf.Pow(0.005f, Time.deltaTime);
			}
			else
			{
				FinishAnim();
			}
			transform.localScale = startScale * (animValue + 1.0f);
		}
			break;
		    
		// Lasts 1.25 s because time is stateTime * 0.8. The cosine term dips from 0 to -0.03 at
		// stateTime 0.625 and rises again, so the object shrinks to 97% and recovers.
		case eAnimation.EANIMATION_FALL_SCALE:
		{
			float time = stateTime * 0.8f;
			if(time < 1.0f)
			{
				animValue = (Mathf.Cos(time * Mathf.PI * 2.0f) * 0.5f - 0.5f) * 0.03f;
			}
			else
			{
				animValue = 0.0f;
				FinishAnim();
			}
			transform.localScale = startScale * (animValue + 1.0f);
		}
			break;
		    
		// Never finishes: it cycles once per second between 100% and 103% scale.
		case eAnimation.EANIMATION_THROB_SCALE:
		{
			float time = stateTime * 1.0f;
			animValue = (0.5f - Mathf.Cos(time * Mathf.PI * 2.0f) * 0.5f) * 0.03f;
			transform.localScale = startScale * (animValue + 1.0f);
		}
			break;
		    
		// The angle comes from realtimeSinceStartup rather than stateTime, so all objects using it
		// share one phase. It turns 10.25 degrees per second about y with x held at 270.
		// FACING_ROTATE_MEDIUM below works the same way at 100 degrees per second about z.
		case eAnimation.EANIMATION_ROTATE_ALL_SLOW:
			transform.rotation = Quaternion.Euler(270.0f, 10.25f * Time.realtimeSinceStartup, 0.0f);
			break;
		    
		// A half-second sine ease from 0.6 upward. At stateTime 0.25, time is 0.5 and sin(pi/4)
		// gives 0.6 + 0.283 = 0.883. SCALE_OUT_FAST mirrors this, going from 1.0 down toward 0.6.
		case eAnimation.EANIMATION_SCALE_IN_FAST:
		{
			float time = stateTime * 2.0f;
			if(time < 1.0f)
			{
				animValue = 0.6f + (Mathf.Sin(time * Mathf.PI  * 0.5f) * 0.4f);
			}
			else
			{
				animValue = 1.0f;
				FinishAnim();
			}
			transform.localScale = startScale * animValue;
		}
			break;

		case eAnimation.EANIMATION_SCALE_OUT_FAST:
		{
			float time = stateTime * 2.0f;
			if(time < 1.0f)
			{
				animValue = 0.6f + (Mathf.Sin((1.0f - time) * Mathf.PI  * 0.5f) * 0.4f);
			}
			else
			{
				animValue = 0.6f;
				FinishAnim();
			}
			transform.localScale = startScale * animValue;
		}
			break;
		    
		case eAnimation.EANIMATION_SCALE_IN_ICON:
		{
			float time = stateTime * 2.0f;
			if(time < 1.0f)
			{
				animValue = Global.SmoothLerpIn(time);
			}
			else
			{
				animValue = 1.0f;
				FinishAnim();
			}
			transform.localScale = startScale * animValue;
		}
			break;

		case eAnimation.EANIMATION_SCALE_OUT_ICON:
		{
			float time = stateTime * 2.0f;
			if(time < 1.0f)
			{
				animValue = 1.0f - Global.SmoothLerpOut(time);;
			}
			else
			{
				animValue = 0.0f;
				FinishAnim();
			}
			transform.localScale = startScale * animValue;
		}
			break;
		    
		// Both button cases move only local z, from 0 to BUTTON_MOVE_DEPTH, or linearly back, over
		// 1.25 s. They reset local x and y to zero every frame.
		case eAnimation.EANIMATION_BUTTON_PRESS:
		{
			float time = stateTime * 0.8f;
			if(time < 1.0f)
			{
				animValue = Global.SmoothLerpIn(time);
			}
			else
			{
				animValue = 1.0f;
				FinishAnim();
			}
			transform.localPosition = new Vector3(0.0f, 0.0f, BUTTON_MOVE_DEPTH * animValue);
		}
			break;

		case eAnimation.EANIMATION_BUTTON_RETURN_TO_START:
		{
			float time = stateTime * 0.8f;
			if(time < 1.0f)
			{
				animValue = 1.0f - time;
			}
			else
			{
				animValue = 0.0f;
				FinishAnim();
			}
			transform.localPosition = new Vector3(0.0f, 0.0f, BUTTON_MOVE_DEPTH * animValue);
		}
			break;
			
		case eAnimation.EANIMATION_FACING_ROTATE_MEDIUM:
			transform.rotation = Quaternion.Euler(0.0f, 0.0f, 100.0f * Time.realtimeSinceStartup);
			break;
		    
		    
		// Uses the same curves as SCALE_IN_FAST and SCALE_OUT_FAST, timed by
		// TRANSITION_OVERLAY_1_TIME: 0.6 to 1.0 on the way in, 1.0 toward 0.6 on the way out.
		case eAnimation.EANIMATION_TRANSITION_OVERLAY_1_IN:
		{
			float time = stateTime / TRANSITION_OVERLAY_1_TIME;
			if(time < 1.0f)
			{
				animValue = 0.6f + (Mathf.Sin(time * Mathf.PI  * 0.5f) * 0.4f);
			}
			else
			{
				animValue = 1.0f;
				FinishAnim();
			}
			transform.localScale = startScale * animValue;
		}
			break;

		case eAnimation.EANIMATION_TRANSITION_OVERLAY_1_OUT:
		{
			float time = stateTime / TRANSITION_OVERLAY_1_TIME;
			if(time < 1.0f)
			{
				animValue = 0.6f + (Mathf.Sin((1.0f - time) * Mathf.PI  * 0.5f) * 0.4f);
			}
			else
			{
				animValue = 0.6f;
				FinishAnim();
			}
			transform.localScale = startScale * animValue;
		}
			break;
		    
		// Runs opposite to overlay 1: the in case starts at 1.4 and settles to 1.0, and the out
		// case grows from 1.0 toward 1.4.
		case eAnimation.EANIMATION_TRANSITION_OVERLAY_2_IN:
		{
			float time = stateTime / TRANSITION_OVERLAY_2_TIME;
			if(time < 1.0f)
			{
				animValue = 1.4f - (Mathf.Sin(time * Mathf.PI  * 0.5f) * 0.4f);
			}
			else
			{
				animValue = 1.0f;
				FinishAnim();
			}
			transform.localScale = startScale * animValue;
		}
			break;
		    
		case eAnimation.EANIMATION_TRANSITION_OVERLAY_2_OUT:
		{
			float time = stateTime / TRANSITION_OVERLAY_2_TIME;
			if(time < 1.0f)
			{
				animValue = 1.4f - (Mathf.Sin((1.0f - time) * Mathf.PI  * 0.5f) * 0.4f);
			}
			else
			{
				animValue = 0.6f;
				FinishAnim();
			}
			transform.localScale = startScale * animValue;
		}
			break;

			// Never finishes. Subtracting 0.5 centres the SmoothLerp result before it is scaled by
			// SWIPER_WIDTH, so results of 0 and 1 put x at -0.6 and +0.6.
			case eAnimation.EANIMATION_SWIPER:
			{
				float time = stateTime * SWIPER_SPEED;

				transform.localPosition = new Vector3((Global.SmoothLerp(time) - 0.5f) * SWIPER_WIDTH, 0.0f, 0.0f);
				break;
			}
		}
	}


	/// <summary>
	/// The finish script runs before the switch to off. If it starts another animation on this same
	/// component, the StartAnim(EANIMATION_OFF) that follows replaces it.
	/// </summary>
	void FinishAnim()
	{
		if(finishedScript != null)
		{
			finishedScript.GetComponent<Script>().Run();
		}
		StartAnim(eAnimation.EANIMATION_OFF);
	}

	public bool IsActive()
	{
		return animState != eAnimation.EANIMATION_OFF;
	}

	public void StartAnim(eAnimation newAnim)
	{
		StartAnim(newAnim, null);
	}
	/// <summary>
	/// Resets time and value even when restarting the current state. Update runs only while the
	/// state is not off, so stateTime does not build up between animations. finishScript must carry
	/// a Script component, which FinishAnim fetches at the end.
	/// </summary>
	public void StartAnim(eAnimation newAnim, GameObject finishScript)
	{
		animState = newAnim;
		stateTime = 0.0f;
		animValue = 0.0f;
		enabled = (newAnim != eAnimation.EANIMATION_OFF);
		finishedScript = finishScript;

		
		// When a ShowSystem is present, transition overlay states also start a timed fade: in
		// states reveal the object and out states hide it.
		ShowSystem showSys = gameObject.GetComponent<ShowSystem>();
		if(showSys)
		{
			switch(animState)
			{
			case eAnimation.EANIMATION_TRANSITION_OVERLAY_1_IN:
				showSys.ShowTimed(true, ShowSystem.eRevealStyle.ERS_FADE, TRANSITION_OVERLAY_1_TIME);
				break;
			case eAnimation.EANIMATION_TRANSITION_OVERLAY_2_IN:
				showSys.ShowTimed(true, ShowSystem.eRevealStyle.ERS_FADE, TRANSITION_OVERLAY_1_TIME);
				break;
			case eAnimation.EANIMATION_TRANSITION_OVERLAY_1_OUT:
				showSys.ShowTimed(false, ShowSystem.eRevealStyle.ERS_FADE, TRANSITION_OVERLAY_1_TIME);
				break;
			case eAnimation.EANIMATION_TRANSITION_OVERLAY_2_OUT:
				showSys.ShowTimed(false, ShowSystem.eRevealStyle.ERS_FADE, TRANSITION_OVERLAY_1_TIME);
				break;
			}
		}

		// Applies the first frame at once. For example, SCALE_IN_FAST sets 0.6 scale immediately
		// instead of leaving the old scale on screen for one frame.
		UpdateAnim();
	}

}
}
