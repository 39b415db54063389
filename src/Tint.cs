/*
 * Fades the colour of the renderer's materials, either all of them or only materialIndex, from
 * their current colour to a target over tintTime seconds. InitSystem records each material's
 * starting colour and grey grade, then sets every material to alpha zero, so the object starts
 * transparent. TintColour and TintAlpha set the base and target colours and start the timer;
 * Update advances it, and UpdateColour lerps the colour and makes the target the new base when
 * finished. A finished tint that leaves alpha at zero hides the object. SetTintAnim cycles through
 * a list of colours by calling TintColour in animation mode.
 */
using UnityEngine;

public class Tint : MonoBehaviour
{
	/// <summary>
	/// When set, targets are scaled by the start colour's grey level and alpha; for example, a
	/// start grey of 0.5 turns a white target into mid grey.
	/// </summary>
	public bool gradeToStartColour;

	/// <summary>
	/// Captured by InitSystem before alpha is zeroed.
	/// </summary>
	private Color[] startCol;
	/// <summary>
	/// The colour at the start of the current tint; it is replaced by the target when a tint
	/// finishes.
	/// </summary>
	private Color[] baseCol;
	private Color[] targetCol;
    private float[] startGrade;            // (R+G+B)/3 of the start colour, multiplied into the target colour when grading
    private float[] startGradeAlpha;       // Start alpha, multiplied into the target alpha when grading

	private float time = 0;
	public float tintTime = 0.25f;
	
	private bool tinting = false;
	
	private GlobalData.eColours newColIndex;
	
	private bool systemInitialised;
	
	/// <summary>
	/// A negative value tints every material; otherwise only the material at this index is tinted.
	/// </summary>
	public int materialIndex = -1;

	/// <summary>
	/// Chosen from material 0 and then used for every material.
	/// </summary>
	private string colRefString;	// Colour reference name

	public bool Tinting
	{
		get { return tinting; }
	}

    public enum eTintAnimMode
    {
        ETAM_NONE = 0,
        ETAM_SEQUENCE_LOOPING = 1,
    }
    private eTintAnimMode tintAnimMode = eTintAnimMode.ETAM_NONE;
    private int animIndex = 0;
    private float animStateTime = 0.0f;
    private float animTime = 0.0f;
    private Color[] animColours;
	// Use this for initialization
	void Start ()
	{
		InitSystem();
	}
	
	void InitSystem()
	{
		// Runs only once, and only when there is a renderer. TintAlpha also calls it, so alpha
		// fades work even before Start.
		if(gameObject.renderer && !systemInitialised)
		{
			startCol = new Color[gameObject.renderer.materials.Length];
			baseCol = new Color[gameObject.renderer.materials.Length];
			targetCol = new Color[gameObject.renderer.materials.Length];
			
            startGrade = new float[gameObject.renderer.materials.Length];
            startGradeAlpha = new float[gameObject.renderer.materials.Length];

			// Check for material reference
			if(gameObject.renderer.materials[0].HasProperty("_Color"))
			{
				colRefString = "_Color";
			}
			else if(gameObject.renderer.materials[0].HasProperty("_TintColor"))
			{
				colRefString = "_TintColor";
			}
			else
			{
				TaldeVex.Core.Tools.CoreLogger.LogError(this, "No colour reference in material 0 in " +  name);
			}
			
			for(int i = 0; i < baseCol.Length; i++)
			{
				// Check
				if(!gameObject.renderer.materials[i].HasProperty(colRefString))
				{
					TaldeVex.Core.Tools.CoreLogger.LogError(this, "No colour found on: " + gameObject.renderer.materials[i].name + " [" + gameObject.name + "]  colRefString= " + colRefString);
				}
				
				// Reading startCol before the zero-alpha colour is written keeps the authored
				// alpha for grading.
				startCol[i] = gameObject.renderer.materials[i].GetColor(colRefString);

								
				baseCol[i] = gameObject.renderer.materials[i].GetColor(colRefString);
				baseCol[i].a = 0.0f;
				
				gameObject.renderer.materials[i].SetColor(colRefString, baseCol[i]);

				targetCol[i] = startCol[i];
				
                // For example, the colour (0.9, 0.6, 0.3) gives a grade of 0.6.
                startGrade[i] = (startCol[i].r + startCol[i].g + startCol[i].b)/3.0f;
                startGradeAlpha[i] = startCol[i].a;
			}
	
			systemInitialised = true;
		}
	}

	// Update is called once per frame
	void Update ()
	{
        switch (tintAnimMode)
        {
            case eTintAnimMode.ETAM_SEQUENCE_LOOPING:
                // SetTintAnim sets animStateTime to -1, so the first colour starts on the next
                // frame. After that, each colour runs as a tint lasting animTime, and the index
                // wraps back to the start of the list.
                if (animStateTime >= animTime || animStateTime < 0)
                {
                    TintColour(animColours[animIndex], animTime, true);
                    animIndex = (animIndex + 1) % animColours.Length;
                    animStateTime = 0.0f;
                }
                break;
        }
        // Accumulates every frame, whatever the mode.
        animStateTime += (Time.deltaTime);

		if(tinting)
	    {
	        time += Time.deltaTime;

			bool finished = false;
			// Time is not clamped, so percent in UpdateColour can exceed 1 on the last frame;
			// Color.Lerp clamps it.
			if(time >= tintTime)
			{
				tinting = false;
				finished = true;
		        // The component disables itself when a tint ends, unless a tint animation is
		        // running; TintColour and TintAlpha enable it again.
		        if (tintAnimMode == eTintAnimMode.ETAM_NONE)
		        {
		            enabled = false;
		        }
			}

	  		UpdateColour(finished);
		
	        // The hide check reads the targeted material, or material 0 when all materials are
	        // tinted.
	        int index = materialIndex < 0 ? 0 : materialIndex;
	        // A fade to zero alpha hides the object, through ShowSystem if there is one, otherwise
	        // by disabling the renderer and the GameObject.
	        if (finished && targetCol[index].a == 0.0f)
	        {
                // Hide the object
	            if (gameObject.GetComponent<ShowSystem>())
	            {
	                gameObject.GetComponent<ShowSystem>().LocalShow(false, ShowSystem.eRevealStyle.ERS_BASIC);
	            }
	            else
	            {
	                // Disable the renderer (hide it) and sets it not active anymore
	                gameObject.renderer.enabled = false;
	                gameObject.SetActive(false);
	            }
	        }
	    }
	}

	/// <summary>
	/// Updates the colour.
	/// </summary>
	/// <param name='finished'>
	/// If true then the target colour becomes the new base colour.
	/// </param>
	public void UpdateColour(bool finished)
	{
		if(gameObject.renderer == false)
		{
			return;
		}
		
		if(baseCol != null && baseCol.Length > 0)
		{
			for(int i = 0; i < baseCol.Length; i++)
			{
				if(materialIndex < 0 || materialIndex == i)
				{
	        		// A zero tintTime jumps straight to the target; for example, time 0.1 of 0.25
	        		// gives 40% of the way.
	        		float percent = tintTime > 0 ? time/tintTime : 1.0f;
                    Color gradedCol = targetCol[i];
                    if (gradeToStartColour)
                    {
                        gradedCol = new Color(targetCol[i].r * startGrade[i], targetCol[i].g * startGrade[i], targetCol[i].b * startGrade[i], targetCol[i].a * startGradeAlpha[i]);
                    }
					gameObject.renderer.materials[i].SetColor (colRefString, Color.Lerp(baseCol[i], gradedCol, percent));
			    
					if(finished)
					{
						// The ungraded target becomes the base for the next tint.
						baseCol[i] = targetCol[i];
					}
				}
			}
		}
		else
		{
			TaldeVex.Core.Tools.CoreLogger.LogWarning(this, "Empty material list in: " + name);
		}
	}
	
	/// <summary>
	/// True when the object has no renderer.
	/// </summary>
	public bool NoRendering()
	{
	    return gameObject.renderer == null;
	}
	
	public void TintGlobalColour(GlobalData.eColours colIndex)
	{
		TintGlobalColour(colIndex, tintTime);
	}

	public void TintGlobalColour(GlobalData.eColours colIndex, float tintTimeParam)
	{
		// An out-of-range colour index breaks into the debugger before the array is read.
		if((int)colIndex >= LocalGlobal.data.colours.Length)
		{
			Debug.DebugBreak();
		}

		newColIndex = colIndex;

		TintColour(LocalGlobal.data.colours[(int)newColIndex], tintTimeParam);
	}
	
	public void TintColour(Color col, float tintTimeParam)
	{
        TintColour(col, tintTimeParam, false);
	}
	
	// Tell it to update the colour OR you can set the colour directly and lerp between it and colour at time = 0 [Updatecolour gets called with time = 0]
	public void TintColour(Color col, float tintTimeParam, bool animMode)
	{
        // A direct call cancels any running colour sequence; only the sequence itself passes true.
        if (animMode == false)
        {
            tintAnimMode = eTintAnimMode.ETAM_NONE;
        }

        if(!gameObject.renderer)
		{
			return;
		}

		// Turns the object, this component and the renderer back on, because an earlier fade to
		// zero may have switched them off.
		gameObject.SetActive(true);

		tinting = true;
		time = 0;

		enabled = true;
        gameObject.renderer.enabled = true;

		tintTime = tintTimeParam;

		// Entries for materials outside materialIndex keep default values, and UpdateColour skips
		// them.
		baseCol = new Color[gameObject.renderer.materials.Length];
		targetCol = new Color[gameObject.renderer.materials.Length];
		
		for (int i = 0; i < baseCol.Length; i++)
		{
			if(materialIndex < 0 || materialIndex == i)
			{
				// The base is the material's current colour, read with the reference name chosen
				// in InitSystem.
				baseCol[i] = gameObject.renderer.materials[i].GetColor(colRefString);
				targetCol[i] = col;
			}
		}
		
		// A zero duration applies the colour at once; on the next frame Update finds time already
		// at tintTime and finishes the tint, which hides the object if alpha is zero.
		if(tintTime == 0)
		{
			UpdateColour(true);
		}
	}
	
	// Transparency
	public void TintAlpha(float targetAlpha, float tintTime)
	{
        TintAlpha(targetAlpha, tintTime, false);
    }

	// Use animation mode if you are modifying the colour of the text with this function and there is a tinting transition in progress
    public void TintAlpha(float targetAlpha, float tintTime, bool animMode)
    {
        if (animMode == false)
        {
            tintAnimMode = eTintAnimMode.ETAM_NONE;
        }

        if (!gameObject.renderer)
		{
			return;
		}

		gameObject.SetActive(true);

		tinting = true;
		time = 0;

		enabled = true;
        gameObject.renderer.enabled = true;

        // Needed here because the loop below reads baseCol, which exists only after InitSystem.
        InitSystem();
        
		this.tintTime = tintTime;
		
		targetCol = new Color[gameObject.renderer.materials.Length];
		
		// Each base colour is kept with only its alpha replaced, so only transparency changes.
		for (int i = 0; i < baseCol.Length; i++)
		{
			if(materialIndex < 0 || materialIndex == i)
			{
				targetCol[i] = baseCol[i];
				targetCol[i].a = targetAlpha;
			}
		}
		
		if(tintTime == 0)
		{
			UpdateColour(true);
			// Unlike TintColour, an instant alpha change also disables the component, leaving
			// tinting set until a later call enables it again.
			enabled = false;
		}
	}

    /// <summary>
    /// Starts a colour sequence in which each colour in cols is tinted to over time seconds in
    /// turn; cols must not be empty, since the index wraps by its length.
    /// </summary>
    public void SetTintAnim(eTintAnimMode animMode, Color[] cols, float time)
    {
        tintAnimMode = animMode;
        animColours = cols;
        animStateTime = -1.0f;
        animTime = time;
        animIndex = 0;
    }
}
