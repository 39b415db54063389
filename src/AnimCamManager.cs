using UnityEngine;
using TaldeVex.Core.Controller;
using System.Linq;
using TaldeVex.Core.Tools;

/// <summary>
/// Tweens the animation camera's viewport between banner and fullscreen frames. After the intro it
/// runs the listening pulses.
/// </summary>
public class AnimCamManager : MonoBehaviour
{
	#region interface variables
	public Rect bannerFrame;
	public Rect fullscreenFrame;
	public float tweenTime;
	public float fullscreenTime = 5;
	
	public Camera animCam;
	
	public Script finishedNotFullscreen;
	
	// Intro animation
	public Script[] pulses;
	public float[] listeningPulseSpacing;
	public Script finishIntroAnim;
	public Script toggleFullscreenAnim;
	public GameObject camListeningPos;
	#endregion

	#region local variables
	private Rect startRect;
	private Rect endRect;
	private float tweeningTime;
	
	private bool camTweening;
	private bool fullscreen;
	
	// Listening animation
	private bool listeningAnimActive;
	private float listeningAnimTime;
	private int listeningPulseIndex;
	private int pulseIndex;
	
	private float stateTime;
	#endregion
	
	#region Public functions
	void Awake()
	{
		if (LocalGlobal.animCamManager != null)
		{
			DestroyObject (gameObject);
			return;
		}
		LocalGlobal.animCamManager = this;
	}
	
	void Start()
	{
		tweeningTime = tweenTime;
		
		animCam.rect = fullscreenFrame;
	
		stateTime = 0;
	}
	
	void Update()
	{
		stateTime += Time.deltaTime;
		
		if (camTweening)
		{
			tweeningTime += Time.deltaTime;
			
			if (tweeningTime > tweenTime)
			{
				camTweening = false;
				tweeningTime = tweenTime;			// otherwise, due to time passing more than tween time, the rect reverts briefly to the start state.
			
				if (!fullscreen)
				{
					finishedNotFullscreen.Run();
				}
			}
		
			animCam.rect = Global.LerpRect(startRect, endRect, Global.SmoothLerp(tweeningTime / tweenTime));
		}
		else if (fullscreen)
		{
			// Optional timeout to stop showing fullscreen video, if we have a poster image, etc
			if (stateTime >= fullscreenTime)
				toggleFullscreenAnim.Run();	
		}
		
		
		if (listeningAnimActive)
		{
			listeningAnimTime += Time.deltaTime;
			
			// Faster pulse during fullscreen when waiting for user to press button.
			float delay = LocalGlobal.data.GetGlobalBool(GlobalData.eGBools.EGBOOL_ANIM_FULLSCREEN).Value ? Mathf.Min(listeningPulseSpacing[listeningPulseIndex],1.5f) : listeningPulseSpacing[listeningPulseIndex];
			
			if (listeningAnimTime >= delay)
			{
				listeningAnimTime = 0;
				
				SendPulse();
				
				// After the first pass, entry 0 is skipped. Its spacing is used only before the
				// first pulse, and entries 1 to n-1 then repeat.
				listeningPulseIndex = (listeningPulseIndex + 1) % listeningPulseSpacing.Length;
				if (listeningPulseIndex == 0)			// Don't reset further out or extra pulses could occur at a point where the user needs to press (?)
					listeningPulseIndex = 1;
			}
		}
	}
	
	
	public void SetViewFullscreen(bool fullscreenState, bool forceQuick)
	{
		fullscreen = fullscreenState;
		
		// In case we need to modify mid-tween, set 
		tweeningTime = tweenTime - tweeningTime;
		
		if (forceQuick)
			tweeningTime = tweenTime - 0.01f;	// 1 Frame to move cleanly
			
		// The start rect is always the opposite frame from the end rect.
		startRect = fullscreen == false ? fullscreenFrame : bannerFrame;
		endRect = fullscreen == true ? fullscreenFrame : bannerFrame;
		
		camTweening = true;
		
		stateTime = 0;
	}
	
	
	// Intro animation finished
	public void FinishedIntroAnim()
	{
		finishIntroAnim.Run();
		
		animCam.clearFlags = CameraClearFlags.Depth;
		animCam.transform.parent = camListeningPos.transform;
		animCam.transform.localPosition = Vector3.zero;
		animCam.transform.localRotation = Quaternion.identity;
		
		animCam.gameObject.GetComponent<LookTracker>().enabled = false;		// Done at start state lives nicer.
		
		LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_ANIM_FULLSCREEN, true);
		
		// Both rects are fullscreen, so a later lerp stays fullscreen until SetViewFullscreen is
		// called.
		startRect = fullscreenFrame;
		endRect = fullscreenFrame;
		
		listeningAnimActive = true;
		listeningAnimTime = 0;
	}
	
	public void SendPulse()
	{
		
		pulses[pulseIndex].Run();
		// Pulses cycle round the array, independent of the spacing index.
		pulseIndex = (pulseIndex + 1) % pulses.Length;
	}
	#endregion
}
