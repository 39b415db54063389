/*
 * Drives a clickable on-screen button. Each frame, Update casts a ray from the mouse position
 * through either the HUD camera or the main camera, and tracks press, hold, release and cancel
 * states from Global.controlCOM input and an optional keyboard key. Buttons compete for a single
 * press and a single release per frame through shared static slots. A HUD-layer button outranks a
 * non-HUD one, and otherwise the smaller z wins. In LateUpdate, the winning button runs its
 * pressed or released Script and clears its slot.
 */
#define LOG_DEBUG
using UnityEngine;
using TaldeVex.Core.Tools;



public class Button : MonoBehaviour
{
	/// <summary>
	/// Larger than any expected z, so after a reset the first competing button always wins the
	/// depth test.
	/// </summary>
	private const float DEFAULT_WORST_DEPTH = 1000000000f;
	/// <summary>
	/// The -1 cast marks that no text colour was stored; SetAnimateButton only recolours text when
	/// the index is 0 or more.
	/// </summary>
	private const GlobalData.eColours NO_TEXT_COLOUR = (GlobalData.eColours)(-1);
	/// <summary>
	/// These wrappers report false while the GameObject is inactive, whatever the underlying flag
	/// holds.
	/// </summary>
	public bool o_pressed
	{
		get { return (gameObject.activeSelf ? pressed: false); }
	}
	
	public bool o_released
	{
		get { return (gameObject.activeSelf ? released: false); }
	}
	
	public bool o_down
	{
		get { return (gameObject.activeSelf ? down: false); }
	}
	
	public bool o_downKey
	{
		get { return (gameObject.activeSelf ? downKey: false); }
	}
	
	public bool o_over
	{
		get { return (gameObject.activeSelf ? over: false); }
	}
	
	public bool o_buttonEnabled
	{
		get { return (gameObject.activeSelf ? buttonEnabled: false); }
	}
	
	public bool o_cancelled
	{
		get { return (gameObject.activeSelf ? cancelled: false); }
	}


	private bool pressed = false;
	private bool released = false;
	private bool down = false;
	private bool downKey = false;
	private bool over = false;


	public Script pressedScript;
	public Script releasedScript;
	public Script cancelScript;
	
	public KeyCode auxTriggerButton = KeyCode.None;
	
	public bool animateButton = false;
	public bool triggerOnDown = true;
	
	public TextBox buttonText;

	private bool buttonEnabled = true;
	private GlobalData.eColours baseTextColourIndex = NO_TEXT_COLOUR;
	

	private bool downPressed;
	private bool downPressedUpdate;
	private bool cancelled = false;
	
	bool buttonDown = false;
	
	
	/// <summary>
	/// Shared by every Button: Update writes the best candidate here and LateUpdate of that
	/// candidate consumes it, so a press only fires after all Updates have run.
	/// </summary>
	static public GameObject frameButtonPressed = null;
	// Menu Overwrites button if background text has priority...
	static public int frameButtonPriority = -1;
	static public float frameButtonPriorityDepth;
	static public GameObject frameButtonReleased = null;
	
	static public int frameButtonReleasedPriority = -1;
	static public float frameButtonReleasedPriorityDepth;

	
	/// <summary>
	/// Debug.DebugBreak pauses the editor when no collider is attached, since Update's hit test
	/// relies on it.
	/// </summary>
	void Start ()
	{
		if ( collider == null )
		{
			Debug.DebugBreak();
		}
		downPressed = false;
		downPressedUpdate = false;
		//Store the text color so when desselected we can reset the color
		if ( buttonText != null && buttonText.GetComponent<TextBox>() != null )
		{
			baseTextColourIndex = buttonText.GetComponent<TextBox>().globalColour;
		}
		
		
	}
	
	/// <summary>
	/// Clears the transient press flags so a re-enabled button never fires from input captured
	/// before it was disabled.
	/// </summary>
	public void EnableButton(bool enable)
	{
		buttonEnabled = enable;
		pressed = false;
		released = false;
		down = false;
		
		cancelled = false;
		buttonDown = false;
	}
	
	public void ForceCancelled()
	{
		cancelled = true;
	}
	
	public bool ButtonEnabled()
	{
		return buttonEnabled;
	}

	public void Reset()
	{
		pressed = false; released = false; down = false; cancelled = false; buttonDown = false;
	}
	
	void OnDestroy()
	{
	}
	
	void OnEnable()
	{
		pressed = false;
		released = false;
		cancelled = false;
		buttonDown = false;
		down = false;
		over = false;
		cancelled = false;
		SetAnimateButton(false);
		
		if (!triggerOnDown)
		{
			CoreLogger.LogWarning(this, 
				"Do not support button up actions with the triggerOnDown flag. Use the releasedScript instead: "+name);
		}
	}
	
	/// <summary>
	/// These statics are shared, so disabling any button resets the priority and depth for every
	/// button's pending claim.
	/// </summary>
	void OnDisable()
	{
		frameButtonPriority = -1;
		frameButtonPriorityDepth = DEFAULT_WORST_DEPTH;
		frameButtonReleasedPriority = -1;
		frameButtonReleasedPriorityDepth = DEFAULT_WORST_DEPTH;
	}

	void Update ()
	{
		bool cancelPress = false;
		// over is recomputed each frame; holding or releasing the aux key counts as hovering.
		over = false;
		
		if (auxTriggerButton != KeyCode.None)
		{
			if (Input.GetKey(auxTriggerButton) || (Input.GetKeyUp (auxTriggerButton)))
			{
				over = true;
			}
		}
		
		// Returning here skips all state updates, so the public flags keep last frame's values.
		if (Global.backendCOM.showTestButtons)
			return;
		if (buttonEnabled)
		{
			Ray ray;
			bool release = false;
			
			released = false;
			if ( gameObject.layer == Global.HUD_LAYER ) // Z97 CAmera / Layer container the 2dText 2dTexture items
			{
				ray = Global.hudCameraObj.ScreenPointToRay(Input.mousePosition);
			}
			else if ( Global.mainCamera )
			{
				ray = Global.mainCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			}
			else
			{
				return;
			}
			RaycastHit hit;
			hit = new RaycastHit();

			// After a cancel, hits are ignored until the screen input is released, so a dragged
			// finger can't re-press the button.
			if (cancelled)
			{
				//Wait for the press to finish before reactivating the button
				if (Global.controlCOM.inputScreenReleased)
				{
					downPressed = false;
					downPressedUpdate = false;
					cancelled = false;
				}
			}
			else if (collider != null && collider.Raycast (ray, out hit, 1000.0F))
			{
				// A parent FieldManager can veto the hit through HitTest, and a hit passes when no
				// FieldManager is present.
				if (transform.parent.GetComponent<FieldManager>() == null || transform.parent.GetComponent<FieldManager>().HitTest(hit) )
				{
					// A hidden ShowSystem or an active Tint blocks presses, but over is still set.
					bool inputBlocked = false;
					over = true;
					if (GetComponent<ShowSystem>() != null)
					{
						if (GetComponent<ShowSystem>().Showing == false)
						{
							inputBlocked = true;
						}
					}
					if ( (GetComponent<Tint>() != null) && (GetComponent<Tint>().enabled == true) )
					{
						if (GetComponent<Tint>().Tinting == true)
						{
							inputBlocked = true;
						}
					}
					if (inputBlocked == false)
					{
						pressed = Global.controlCOM.inputScreenPressed;
						if (Global.controlCOM.inputScreenPressed)
						{
							downPressed = true;
							downPressedUpdate = true;
						}
						else if (Global.controlCOM.inputScreenReleased)
						{
							release = true;
							downPressed = false;
						}
						
						// down is not updated on the release frame, so it stays true and lets the
						// release check further down pass.
						if (!Global.controlCOM.inputScreenReleased)
						{
							down = Global.controlCOM.inputScreenDown;
							downKey = false;
						}
					}
				}
			}
			else
			{
				// Moving off the button while still touching cancels the press, unless the press
				// came from the aux key.
				if (!o_over && down && !downKey)
				{
					cancelPress = true;
				}
				else
				{
					if (Global.controlCOM.inputScreenReleased)
					{
						release = true;
						downPressed = false;
					}
				}
				pressed = false;
				down = false;
			}
			
			// Any input movement after pressing also cancels, so dragging across a button does not
			// count as a tap.
			if (!cancelled && downPressed && Global.controlCOM.inputHasMoved && !downKey)
			{
				cancelPress = true;
			}
			
			// The cancel clears all shared claims, including other buttons' claims for this frame,
			// and marks the button cancelled until release.
			if (cancelPress)
			{
				if (cancelScript)
				{
					cancelScript.Run();
				}
				CoreLogger.LogDebug(this, "Button cancelled by moving off it when pressed: "+name);
				frameButtonPressed = null;
				frameButtonPriority = -1;
				frameButtonReleased = null;
				frameButtonReleasedPriority = -1;
				
				SetAnimateButton(false);
				
				cancelled = true;
				buttonDown = false;
				
				down = false;
				downPressed = false;
			}
					


			// The key path simulates a touch; downKey exempts it from the movement and off-button
			// cancel checks above.
			if (auxTriggerButton != KeyCode.None)
			{
				if (Input.GetKeyDown (auxTriggerButton ))
				{
					downPressed = true;
					downPressedUpdate = true;
					down = true;
					downKey = true;
				}
				
				if (Input.GetKeyUp (auxTriggerButton ))
				{
					if (downPressed)
					{
						release = true;
						downPressed = false;
						cancelled = false;
						// down is forced true, and inputHasMoved is cleared, so the release claim
						// below succeeds.
						down = true;
						downKey = true;
						SetAnimateButton(false);
						Global.controlCOM.inputHasMoved = false;
					}
				}
			}
				
			if (!cancelled)
			{
				
				if (downPressedUpdate)
				{
					// Priority comparison, for example: a HUD button (1) at z=5 beats a world
					// button (0) at z=2, and between two HUD buttons at z=5 and z=3, the one at
					// z=3 wins.
					int gameObjectLayerPriority = gameObject.layer == Global.HUD_LAYER? 1: 0;
					if (gameObjectLayerPriority > frameButtonPriority || (gameObjectLayerPriority >= frameButtonPriority && transform.position.z < frameButtonPriorityDepth)  )
					{
						frameButtonPressed = this.gameObject;
						frameButtonPriority = gameObjectLayerPriority;
						frameButtonPriorityDepth = transform.position.z;
					}
					else
					{
						CoreLogger.LogDebug(this, "Higher Priority button press prevents this button pressing: "+name+"   Other is: "+frameButtonPressed.name);
					}
					downPressedUpdate = false;
				}
				// released is set even when another button wins the slot, so polling code still
				// sees this button's release.
				if (release && down && !Global.controlCOM.inputHasMoved)
				{
					int gameObjectLayerPriority = gameObject.layer == Global.HUD_LAYER? 1: 0;
					if (gameObjectLayerPriority > frameButtonReleasedPriority || (gameObjectLayerPriority >= frameButtonReleasedPriority && transform.position.z < frameButtonReleasedPriorityDepth)  )
					{
						frameButtonReleased = this.gameObject;
						frameButtonReleasedPriority = gameObjectLayerPriority;
						frameButtonReleasedPriorityDepth = transform.position.z;
					}
					else
					{
						CoreLogger.LogDebug(this, "Higher Priority button release prevents this button releasing: "+name+"  Other is: "+frameButtonReleased.name);
					}
					released = true;
				}
			}
		}
		else
		{
			pressed = false;
			released = false;
			down = false;
			downPressed = false;
			downPressedUpdate = false;
		}
		
	}
	
	/// <summary>
	/// Because the two branches are exclusive, a frame where this object holds both slots runs only
	/// the pressed script and leaves the release claim in place.
	/// </summary>
	void LateUpdate()
	{
		if (frameButtonPressed != null && frameButtonPressed == gameObject)
		{
			CoreLogger.LogDebug(this, "HighestPriority button pressed: "+name);
			if (pressedScript)
			{
				pressedScript.Run();
			}
			SetAnimateButton(true);
			
			frameButtonPressed = null;
			frameButtonPriority = -1;
			frameButtonPriorityDepth = DEFAULT_WORST_DEPTH;
			
			buttonDown = true;
		}
		else if (frameButtonReleased != null && frameButtonReleased == gameObject)
		{
			CoreLogger.LogDebug(this, "HighestPriority button released: "+name+"  cancelled= "+cancelled+"   buttonDown= "+buttonDown+"   releasedScript= "+releasedScript);
			// A cancelled press still clears the highlight but never runs releasedScript.
			if (cancelled == false && releasedScript != null)
			{
				releasedScript.Run();
			}
			SetAnimateButton(false);
			
			frameButtonReleased = null;
			frameButtonReleasedPriority = -1;
			frameButtonReleasedPriorityDepth = DEFAULT_WORST_DEPTH;
			
			buttonDown = false;
		}
		
	}
	
	public static void EnableSet(GameObject parent, bool enable)
	{
		EnableSet(parent, enable, false);
	}
	
	/// <summary>
	/// Only direct children are visited unless recursive is true; children carrying a FieldManager
	/// are always descended into.
	/// </summary>
	public static void EnableSet(GameObject parent, bool enable, bool recursive)
	{
		foreach (Transform child in parent.transform)
		{
			Button theButton = child.GetComponent<Button>();
			if (theButton)
				theButton.EnableButton(enable);
			FieldManager theField = child.GetComponent<FieldManager>();
			if (theField)
			{
				theField.enabled = enable;
				EnableSet(child.gameObject, enable, recursive);
			}
			if (recursive)
				EnableSet(child.gameObject, enable, recursive);
		}
	}
	
	/// <summary>
	/// Highlighting prefers the animated texture, using frame 1 when on and frame 0 when off.
	/// Otherwise it shifts the stored text colour index by one, for example 4 becomes 5 while
	/// highlighted.
	/// </summary>
	private void SetAnimateButton( bool highlight )
	{
		if ( animateButton == true )
		{
			if ( GetComponent<AnimatedTextureExtendedUV>() != null )
			{
				GetComponent<AnimatedTextureExtendedUV>().SetFrame( highlight == true? 1: 0 );
			}
			else if ( (int)baseTextColourIndex >= 0 )
			{
				buttonText.GetComponent<TextBox>().SetColour( highlight == true? baseTextColourIndex + 1: baseTextColourIndex );
			}
		}
	}
}
