using UnityEngine;
using System;
using TaldeVex.Core.Tools;

public class ControlCOM : MonoBehaviour {
	//////////////////////////////////// - Input Stuff - /////////////////////////////////
    public const float MIN_MOVE_DISTANCE = 15f;
    /// <summary>
    /// The move threshold is 0.07 inch, e.g. 320 dpi gives 22.4 px. Without dpi it is 15 px at 720
    /// wide, so 1080 wide gives 22.5 px.
    /// </summary>
    public const float INCH_DIST_TO_MOVE = 0.07f;
    public bool inputScreenPressed; // First frame pressed screen
	public bool inputScreenDown; // Held down the screen
	public bool inputScreenReleased; // First frame of letting go of screen
    public Vector2 inputTouchPosition; // Last position we touched the screen
    public Vector2 inputTouchPositionDelta; // Last position we updated the screen position
    public Vector2 inputDownPosition; // Where we first pressed down the screen
    public Vector2 inputTouchPositionPerc;
    public Vector2 inputTouchPositionDeltaPerc;

    public Vector2 inputDownPositionPerc;

    // This flag can be set if we've moved from our rest position while still down
    public bool inputHasMoved;

    //////////////////////////////////// - Level Loading Stuff - /////////////////////////////////

    // This is a list that will load all of our levels in
    public string[] loadLevelNames;
    private int[] loadLevelState;
    // Executed once loading is finished
    public Script finishedLoadingScript;

	//////////////////////////////////// - Text Entry - /////////////////////////////////
	public bool textEntryActive; // Hooky check for any text entry from touch screen
	private TextBox targetTextBox; // We'll clone these functions up to the touch screen position
	private TouchScreenKeyboard textEntryKbd; // Used as the main check, in case of quick closing
	private Script textEntryFinishScript; // Call this when we're done
    private FieldManager textEntryFieldManager;	// For view refreshing convenience.

    // Which index we last loaded
    private int levelsLoaded;

    private DateTime stateStartTime;

    /// <summary>
    /// Counts up by one per frame to 0 before main loading starts, about 1000 frames of wait; 1
    /// means finished.
    /// </summary>
    public int finishedMainLoading = -1000; // Initial countdown
    
    /// <summary>
    /// Ensures single instance
    /// </summary>
    void Awake() {
        // Only the first instance registers in Global.controlCOM; later ones destroy themselves.
        if (Global.controlCOM != null) {
            DestroyObject(gameObject);
            return;
        } else {
            Global.controlCOM = this;
        }

        // Don't do this, unless we know we're building an application.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public bool IsFinishedLoading() { return finishedMainLoading >= 1; }

    private AsyncOperation levelLoad;
    private GameObject loadedScript;

    void Update() {
        // Debugs
        if (Global.debugMode) {
            if (Input.GetKeyDown(KeyCode.LeftArrow)) {
                Time.timeScale /= 2f;
            }
            if (Input.GetKeyDown(KeyCode.RightArrow)) {
                Time.timeScale *= 2f;
            }
            if (Input.GetKeyDown(KeyCode.DownArrow)) {
                Time.timeScale = 0.0000001f;
            }
            if (Input.GetKeyDown(KeyCode.UpArrow)) {
                Time.timeScale = 1f;
            }
            if (Input.GetMouseButtonDown(1)) {
                Application.CaptureScreenshot("Scr_" + DateTime.Now.DayOfYear + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second + ".png");
            }
            if (Input.GetKeyDown(KeyCode.D)) {
                Global.drawDebugText = !Global.drawDebugText;
            }
            // && binds before ||: three touches whose newest just began, or the 3 key.
            if (Input.touchCount == 3 && Input.GetTouch(Input.touchCount-1).phase == TouchPhase.Began || Input.GetKeyDown(KeyCode.Alpha3)) {
                Global.backendCOM.showTestButtons = !Global.backendCOM.showTestButtons;
            }
            if (Input.touchCount == 4) {
                if (Input.GetTouch(Input.touchCount-1).phase == TouchPhase.Began) {
                    Global.drawDebugText = !Global.drawDebugText;
                }
            }
        }
        InputHandler();
        KeyboardUpdate();
        // Initialization step
        ProcessMainLoading();
        
        // All Other States
        ProcessLoading();
    }

    /// <summary>
    /// Loads a level additively; its script runs once loading is done
    /// </summary>
    public void LoadLevel(string levelName, GameObject loadedScript) {
        this.loadedScript = loadedScript;
        CoreLogger.LogDebug(this, "LOADING: " + levelName + "   ("+loadedScript+")");
        levelLoad = Application.LoadLevelAdditiveAsync(levelName);
    }

    void ProcessLoading() {
        // The script runs once after the additive load completes. A LoadLevel call before then
        // replaces both the operation and the script.
        if (levelLoad != null && levelLoad.isDone) {
            // Run the game!
            if (loadedScript) {
                loadedScript.GetComponent<Script>().Run();
            }
            levelLoad = null;
        }
    }

    // Levels must be loaded in sequence, otherwise they overwrite each other
    void ProcessMainLoading() {
        if (finishedMainLoading < 1) {
            if (finishedMainLoading < 0 ) {
                finishedMainLoading++;
                return;
            }
            
            // The first eligible frame only allocates the state array; loads begin on a later
            // frame.
            if (loadLevelState == null) {
                loadLevelState = new int[loadLevelNames.Length];
                Global.InitArray(loadLevelState, 0);
            } else if (levelsLoaded < loadLevelNames.Length && levelLoad == null) {
                // On the first pass, scenes already open are marked loaded, and at least one
                // listed name must match the current scene.
                if (levelsLoaded == 0) {
             		for (int i = 0; i < loadLevelNames.Length; i++) {
                		if (Application.loadedLevelName == loadLevelNames[i]) {
            			    loadLevelState[i] = 1;
            			    levelsLoaded++;
            			}
            		}
            		Global.Assert(levelsLoaded > 0, "Cannot find loaded level: " + Application.loadedLevelName);
                }
                for (int i = 0; i < loadLevelNames.Length; i++) {
                    // A level is marked loaded when its load is requested, not when it completes.
                    if (loadLevelState[i] == 0) {
                        // Custom it here, to force loaded state if loaded manually
                        CoreLogger.LogDebug(this, "    MAIN LOADING CALL");
                        LoadLevel(loadLevelNames[i], null);
                        loadLevelState[i] = 1;
                        levelsLoaded++;
                        break;
                    }
                }
            } else if (LocalGlobal.data != null && levelLoad == null) { // Stop and wait...
                finishedMainLoading = 1;
                CoreLogger.LogDebug(this, "Finished Main Loading");
                if (finishedLoadingScript) {
                    finishedLoadingScript.Run();
                }
            }
        }
    }

	//////////////////////////////////////////////////
	/// InputHandler
	private void InputHandler() {
		// Build the state's button checks
        inputScreenPressed = false;
		// Only the first touch counts. A Stationary touch leaves pressed, down and released all
		// false.
		inputScreenDown = Input.touchCount > 0;
		inputScreenReleased = false;

		// Check touches first, by default
		if (inputScreenDown) {
			Touch touch = Input.touches[0];
			inputScreenReleased = (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);
			inputScreenDown = (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved); // Override
			inputScreenPressed = (touch.phase == TouchPhase.Began);
		}

		// Override with mouse input
		inputScreenPressed |= Input.GetMouseButtonDown(0);
		inputScreenDown |= Input.GetMouseButton(0);
		inputScreenReleased |= Input.GetMouseButtonUp(0);

        if (inputScreenPressed) {
            inputHasMoved = false;
        }
        // Position updates
        inputTouchPositionDelta = inputTouchPosition;
		if (Input.touchCount > 0) {
			inputTouchPosition = Input.touches[0].position;
		} else if (Input.GetMouseButton(0)) {
			inputTouchPosition = Input.mousePosition;
		}
        if (inputScreenPressed) {
            inputDownPosition = inputTouchPosition;
            // On the press frame the delta is zeroed, so the jump from the last release point is
            // not reported as motion.
            inputTouchPositionDelta = Vector2.zero;
        } else {
            inputTouchPositionDelta = inputTouchPosition - inputTouchPositionDelta;
        }
        // Update the moved flag, if we've hit it
        if (inputScreenDown && !inputHasMoved) {
            float dist = (Screen.dpi != 0f) ? (Screen.dpi * INCH_DIST_TO_MOVE) : (MIN_MOVE_DISTANCE * (Screen.width / 720f));
            if ((inputTouchPosition - inputDownPosition).magnitude > dist) {
                // Once past the threshold, the down point moves to the current position. The flag
                // stays set until the next press.
                inputDownPosition = inputTouchPosition;
                inputHasMoved = true;
            }
        }
        // Perc values are percent of screen size, e.g. x 540 on a 1080 wide screen gives 50.
        float pWidth = 100f / Screen.width;
        float pHeight = 100f / Screen.height;
        inputTouchPositionPerc = new Vector2(inputTouchPosition.x * pWidth, inputTouchPosition.y * pHeight);
        inputDownPositionPerc = new Vector2(inputDownPosition.x * pWidth, inputDownPosition.y * pHeight);
        inputTouchPositionDeltaPerc = new Vector2(inputTouchPositionDelta.x * pWidth, inputTouchPositionDelta.y * pHeight);
	}

	/// <summary>
	/// Used mainly for attempting a state transfer.
	/// </summary>
	public bool AnyButtonPressed() {
        if (Input.GetMouseButton(0)) {
            return true;
        }
        if (Input.touchCount > 0) {
            Touch touch = Input.touches[0];
            // This reads inputScreenDown from the latest InputHandler pass.
            if ((touch.phase != TouchPhase.Ended) && (touch.phase != TouchPhase.Canceled) && inputScreenDown) {
                return true;
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            return true;
        }
	    return false;
	}

	//////////////////////////////////////////////////
	/// TouchScreen Behavior - Abstracted Version

	// This doesn't work well with TouchScreenKeyboard, but it's close enough
	public void StartTextEntry(TextBox targetBox, FieldManager fm, Script finishScript) {
		// Check for reentry condition like any other
		if (textEntryActive) {
			// A call during active entry finishes the current entry and opens nothing; a second
			// call is needed to start the new one.
			FinishKeyboardEntry();
		} else {
			targetTextBox = targetBox;
			textEntryFinishScript = finishScript;
			textEntryFieldManager = fm;
            if (textEntryFieldManager) {
                textEntryFieldManager.BringFieldToView(targetBox.gameObject);
            }

			TouchScreenKeyboard.hideInput = false; // May need to add to textbox...
			// Check which style
			TouchScreenKeyboardType kbdType;
			bool passwordMask = false;
			switch (targetBox.entryStyle) {
			case TextBox.eEntryStyles.EES_DIGITS:
				kbdType = TouchScreenKeyboardType.PhonePad;
				break;
			case TextBox.eEntryStyles.EES_EMAIL:
				kbdType = TouchScreenKeyboardType.EmailAddress;
				break;
			case TextBox.eEntryStyles.EES_PASSWORD:
				kbdType = TouchScreenKeyboardType.Default;
				passwordMask = true;
				break;
			default:
				kbdType = TouchScreenKeyboardType.Default;
				break;
			}
			CoreLogger.LogDebug(this, "TextEntry: " + kbdType);
			textEntryKbd = TouchScreenKeyboard.Open(targetTextBox.GetValidText(), kbdType,
				false, // autocorrection
				false, // multiline
				passwordMask,
				false,
				Global.textManager.GetText(targetBox.defaultText)); // summaryText
			textEntryActive = true;
			targetTextBox.StartEntry();
		}
	}

	// Update it
	private void KeyboardUpdate() {
		if (textEntryActive) {
			if (textEntryKbd.active) {
				// Max Length
				if (targetTextBox.maxTextLength > 0 && textEntryKbd.text.Length > targetTextBox.maxTextLength) {
					textEntryKbd.text = textEntryKbd.text.Substring(0, targetTextBox.maxTextLength);
				}
				// Masking
				if (targetTextBox.entryStyle == TextBox.eEntryStyles.EES_PASSWORD) {
					// A password shows one bullet per typed character.
					targetTextBox.TbText = string.Empty.PadLeft(textEntryKbd.text.Length, '•');
				} else {
					targetTextBox.TbText = textEntryKbd.text;
				}
			}
			// Check for result or close
			if (textEntryKbd.done || !TouchScreenKeyboard.visible || !textEntryKbd.active) {
				FinishKeyboardEntry();
            }
		}
	}

	// Force Finish
	public void FinishKeyboardEntry() {
		// Trimmed again because the keyboard text may have changed after the last update. The real
		// text goes to password before any masking.
		targetTextBox.TbText = targetTextBox.maxTextLength > 0 ? textEntryKbd.text.Substring(0, Mathf.Min(textEntryKbd.text.Length, targetTextBox.maxTextLength)) : textEntryKbd.text;
		// Do more finishing here
		targetTextBox.password = targetTextBox.TbText;
		// The finish script runs while TbText still holds unmasked text; masking happens
		// afterwards.
		if (textEntryFinishScript) {
			textEntryFinishScript.Run();
		}
		if (textEntryFieldManager) {
			textEntryFieldManager.ReturnViewToNormal();
		}
		// Empty input shows the box's default text instead.
		if (targetTextBox.TbText.Length == 0) {
			targetTextBox.ShowDefault();
		} else if (targetTextBox.entryStyle == TextBox.eEntryStyles.EES_PASSWORD) {
			targetTextBox.TbText = string.Empty.PadLeft(targetTextBox.TbText.Length, '•');
		}
		// HideTouchScreen only acts when the keyboard is visible and active, so the fields are
		// reset here regardless.
		HideTouchScreen();
		textEntryKbd = null;
		textEntryActive = false;
	}
    // Check vis and active status of touch screen input
    public bool IsTouchScreenVisible() { return TouchScreenKeyboard.visible; }
    public void HideTouchScreen() {
        if (IsTouchScreenVisible() && textEntryKbd != null && textEntryKbd.active) {
            textEntryKbd.active = false;
            textEntryKbd = null;
            textEntryActive = false;
        }
    }
}
