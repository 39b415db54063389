#define LOG_DEBUG
#define LOG_ERROR
#define LOG_WARNING

using UnityEngine;
using TaldeVex.Core.Tools;

/// <summary>
/// This script should be attached to a game object that
/// also has a TextMesh component attached. When in use
/// it will change the textMesh.text value as required.
/// </summary>
public class TextBox : MonoBehaviour 
{
	private const float GLOBAL_FONT_SCALE = 5;
	private const float FONTSCALE_HUD = 1.5f;
	private const float FONTSCALE_DEFAULT = 0.024999999f;
	private const float FONTSCALE_TTF_HUD = 4;
	private const float FONTSCALE_TTF_DEFAULT = 0.099999994f;
	
	// Enumerations
	public enum eEntryStyles
	{
		EES_NORMAL_ALPHA_NUMERIC,
		EES_DIGITS,
		EES_EMAIL,
		EES_PASSWORD
	}
	/// <summary>
	/// Each value is added to the language's base index into refTextItem in Create, so the order
	/// must match that prefab list.
	/// </summary>
	public enum eFontStyle
	{
		EFS_NORMAL,
		EFS_BOLD,
		EFS_CHINESE,
		EFS_DIGITS
	}																	// Account for different font's having different origin positions by default
	
	// Exposed Members
	[SerializeField]
	private string       tbText;										// The actual on-screen text
	[HideInInspector]
	public string        password;										// When text is password boxes, this is the actual text	
	/// <summary>
	/// Text relative position mode
	/// </summary>
	public TextAnchor    tbAnchor;										
	/// <summary>
	/// Relative size to stated Game Object - used for display 
	/// </summary>
	public float 		 tbFontSize;									
	/// <summary>
	/// Text alignment mode
	/// </summary>
	public TextAlignment alignment 					= TextAlignment.Center;			
	/// <summary>
	/// Line width in characters for wrapping. Zero means Create reads "#TEXT_WIDTH" from the
	/// language file; a failed parse asserts and leaves zero.
	/// </summary>
	public float 		 width 						= 100f;											
	public GlobalData.eColours
						 globalColour;									// initial colour
	public string        defaultText    			= string.Empty;			// This is the default value that this text box should use
	public int 			 maxLines       			= 0;					// The maximum number of lines that this text box may contain - if zero no maximum
	public int 			 maxTextLength  			= 0;					// The maximum number of characters that this text may contain - if zero no maximum
	public bool          showingDefault 			= false;				// Set true then showing the default text
	private bool         useDefault 				= false;				// Set true if the defaultText has a value in it
	public eEntryStyles  entryStyle    				= eEntryStyles.EES_NORMAL_ALPHA_NUMERIC;
	public eFontStyle    fontStyle     				= eFontStyle.EFS_NORMAL;
	
	// Private Members
	private bool	   	 initialised    			= false;			// Set to true once successfully created
	private GameObject   textObject;									// Real text mesh property

	// Variables
	// ********************************************************************
	public string TbText
	{
		get { return tbText; }
		set { SetText(value); }
	}
	// ********************************************************************
	public bool Initialised
	{
		get { return initialised; }
	}
	// ********************************************************************
	// Returns textObject.renderer.bounds.extents
	public Vector3 GetExtents()
	{
		return textObject.renderer.bounds.extents;
	}
	// ********************************************************************
	/// <summary>
	/// Perform plug-in initialisation 
	/// </summary>
	void Start()
	{

	}
	// ********************************************************************
	// Attempt the create the text object and attach it to the main game object
	void Create()
	{
		if(textObject == null)
		{
			// Layers 8 and 9 use the HUD scale of 1.5; every other layer uses the much smaller
			// default.
			float fontScale = (gameObject.layer == Global.HUD_STARTUP_LAYER || gameObject.layer == Global.HUD_LAYER) ? FONTSCALE_HUD : FONTSCALE_DEFAULT;

			// Each language owns two consecutive prefab slots, offset by the font style: language
			// 1 with EFS_BOLD picks entry 3.
			textObject = Instantiate(LocalGlobal.data.refTextItem[(GlobalData.NUM_FONTS * Global.currentLanguage) + (int)fontStyle], 
									transform.position, transform.rotation) as GameObject;	
			textObject.transform.parent = gameObject.transform;
			textObject.layer            = gameObject.layer;
			
			if(width == 0)
			{
				int intWidth;
				bool canSetWidth = int.TryParse(Global.textManager.GetText("#TEXT_WIDTH"), out intWidth);
				Global.Assert(canSetWidth, "Failed to find text width from language file. Str= " + Global.textManager.GetText("#TEXT_WIDTH"));
				width = intWidth;
			}

			Tint gsT = GetComponent<Tint>();
			
			// Copies the parent's tint settings only when the prefab has no Tint of its own; an
			// existing one is left as it is.
			if( (gsT && textObject.GetComponent<Tint>() == null) )
			{
				Tint textT = textObject.AddComponent<Tint>();
				
				textT.tintTime = gsT.tintTime;
				textT.gradeToStartColour = gsT.gradeToStartColour;
			}
			
			// Extend the show parameters 
			if(GetComponent<ShowSystem>())
			{
				// The text prefab must carry a ShowSystem; Update also waits for it to be ready.
				textObject.GetComponent<ShowSystem>().localShow    = GetComponent<ShowSystem>().localShow;
				textObject.GetComponent<ShowSystem>().useLocalShow = GetComponent<ShowSystem>().useLocalShow;				
			}
			
			// Must come before the SetText call below so that an empty initial text shows the
			// default.
			if(defaultText.Length > 0)
			{
				useDefault = true;
			}
			
			// Set the initial text prop
			SetText (tbText);		
			
			textObject.GetComponent<TextMesh>().anchor    = tbAnchor;
			textObject.GetComponent<TextMesh>().alignment = alignment;
			
			// Truncated to an int: a tbFontSize of 2.5 gives 15.
			textObject.GetComponent<TextMesh>().fontSize  = (int)(tbFontSize * 6);
           
			// Font scale times the parent's local scale on each axis: 1.5 with a parent scale of
			// (2, 2, 1) gives (3, 3, 1.5).
			Vector3 stdScale = new Vector3(fontScale, fontScale, fontScale);
			stdScale.x      *= transform.localScale.x;
			stdScale.y      *= transform.localScale.y;
			stdScale.z      *= transform.localScale.z;
			
			textObject.GetComponent<TextMesh>().transform.localScale = stdScale;

			Global.Assert((int)globalColour < LocalGlobal.data.colours.Length, "Out of range of global colours");
			textObject.GetComponent<Renderer>().materials[0].SetColor("_Color", LocalGlobal.data.colours[(int)globalColour]);

			textObject.GetComponent<Renderer>().materials[0].shader = LocalGlobal.data.textShader;
             
			// Make sure initial state is same as parent state
			Global.ActivateWithChildren(textObject, gameObject.activeSelf);
		}
	}
	// ********************************************************************
	public void SetColour( GlobalData.eColours gCol )
	{
		globalColour = gCol;

		if( textObject )
		{
			textObject.GetComponent<Renderer>().materials[0].SetColor("_Color", LocalGlobal.data.colours[(int)globalColour]);
		}
	}
	// ********************************************************************
	///<summary>
	/// Update plug-in
	///</summary>
	void Update () 
	{
		if(Initialised == false)
		{
			// Creation retries every frame until main loading and global data are ready. Create
			// builds only once, so repeat calls do nothing.
			if(!Global.controlCOM || Global.controlCOM.finishedMainLoading < 1)
			{
				return;
			}
				
			if(!LocalGlobal.data)
			{
				return;
			}
			
			// If the global Data is not ready, then cannot create the text until it is
			Create();
			
			if(textObject.GetComponent<ShowSystem>().Initialised)
			{
				initialised = true;
			}
			else
			{
				// Cannot continue yet
				return;
			}
		}

		Global.Assert(Initialised == (textObject != null), "Initialised and text object not matching: Initialised=" + Initialised + "   textObject= " + textObject);
	}
	// ********************************************************************
	/// <summary>
	/// Stets the alignment of the text.
	/// </summary>
	/// <returns>
	/// The alignment.
	/// </returns>
	/// <param name='align'>
	/// Align.
	/// </param>
	public void SetAlignment(TextAlignment align)
	{
		if(textObject)
		{
			textObject.GetComponent<TextMesh>().alignment = align;
			alignment                                     = align;
		}
		else
		{
			// Wait till create for it to be set
			alignment = align;
		}
	}
	// ********************************************************************
	/// <summary>
	/// Sets the text.
	/// </summary>
	/// <param name='newText'>
	/// New text.
	/// </param>
	public void SetText(string newText)
	{
		if(newText == null)
		{
			newText = string.Empty;
		}
		
		Global.Assert(Global.textManager != null, "Text Manager is not initialised yet.");
		
		// The default replaces empty or null input only while useDefault is set. showingDefault
		// marks the box as holding a placeholder.
		if(newText == string.Empty && useDefault)
		{
			// Show default
			CoreLogger.LogDebug(this, "Showing default text: " + defaultText + " [" + name + "]");
			showingDefault = true;
			newText        = defaultText;
		}
		else
		{
			showingDefault = false;
		}
		
		// Use language specific text
		newText = Global.textManager.GetText(newText);
		
		// Skipped until initialised, so Create still writes the text into the mesh even when it is
		// unchanged.
		if(tbText == newText && Initialised)
		{
			return;
		}

		if(textObject)
		{
			textObject.GetComponent<TextMesh>().text = WordWrapText(newText, (int)width, maxLines);
			tbText                                   = newText;
		}
		else
		{
			// Wait till create for it to be set
			tbText = newText;
		}
	}
	// ********************************************************************
	/// <summary>
	/// Sets the default text.
	/// </summary>
	/// <param name='newText'>
	/// New default text.
	/// </param>
	public void SetDefaultText(string newText)
	{
		defaultText = newText;
	}
	// ********************************************************************
	/// <summary>
	/// Based on fontSize, wordwraps lines that are too long to wrap
	/// </summary>
	/// <returns>
	/// The wrapped text.
	/// </returns>
	/// <param name='text'>
	/// text to work with.
	/// </param>
	/// <param name='lineWidth'>
	/// Optional width of window.
	/// </param>
	/// <param name='maxLines'>
	/// Optional max lines allowed
	/// </param>
	public string WordWrapText(string text, int lineWidth, int maxLines)
	{
		int numberOfLines = 1;
		
		if(string.IsNullOrEmpty(text))
		{
		    return string.Empty;
		}

		string wrappedText = string.Empty;
		
		string mode = Global.textManager.GetText("#WORD_WRAP_MODE");
		
		switch(mode)
		{
		// Any unrecognised mode falls through to word wrapping.
		default:
		case "0":
			
			// A leading newline would sit at index 0, which the lastSpaceIdx > 0 test never
			// checks. The added space moves it to index 1, so the break is kept.
			if(text[0] == '\n')
			{
				text = " " + text;
			}
		
			//break down the complete string into it's individual words and start building individual lines
			string[] words = text.Split(new char[] { ' ', '\n' });
		    string newText = string.Empty;
		    string tmpStr  = string.Empty;
			
			// Index in text of the separator after the previous word; -1 before the first word.
			int lastSpaceIdx = -1;
		
		    for(int c = 0; c < words.Length; c++)
		    {
				string word         = words[c].Trim();
				bool   needSpace    = false;

				if(lastSpaceIdx > 0)
				{
					if(text[lastSpaceIdx] == '\n')
					{
						newText += tmpStr + '\n';
						tmpStr   = string.Empty;
						numberOfLines++;
					}
					else
					{
						needSpace = true;
					}
				}
				
		        //if our current line + next word is less than provisioned, keep adding to the current line
				if(tmpStr.Length + word.Length < lineWidth)
		        {

					if(needSpace)
					{
						tmpStr += ' ';
					}

					tmpStr += word;
				}
		        else
		        {
					//if the current line is longer than provisioned, attempt to break it into two lines
					if(tmpStr.Length > 0)
					{
						newText += tmpStr + '\n';
		            	tmpStr   = string.Empty;
						numberOfLines++;
					}
					
			        //if the word is too long for a new line, break it up as well
			        while(word.Length > lineWidth)
			        {
						// Over-long words are cut into lineWidth chunks, each on its own line:
						// lineWidth 4 turns "abcdefghij" into "abcd" and "efgh", and carries "ij"
						// on.
						tmpStr    += word.Substring(0, lineWidth);
			            newText   += tmpStr + '\n';
						tmpStr     = string.Empty;
			            word       = word.Substring(lineWidth);
						numberOfLines++;
			        }
		
			        tmpStr = tmpStr + word;
		        }
				
				lastSpaceIdx += words[c].Length + 1;
			}
			
			//add the remaining text
			newText += tmpStr;
			wrappedText += newText;
			break;
				
		case "1":
			// Key is to break up the lines first, then do the splitting as required inside each line
			string[] paras = text.Split(new char[] {'\n'});
			
			for(int c = 0; c < paras.Length; c++)
			{
				int start = 0;
			
				// Uses the width field. A paragraph of exactly width characters stays whole; 25
				// characters with width 10 give 10, 10 and 5.
				while(paras[c].Length - start > width)
				{
					wrappedText = wrappedText + paras[c].Substring(start, (int)width) + "\n";
					numberOfLines++;
					start += (int)width;
				}
				
				if(start < paras[c].Length)
				{
					wrappedText += paras[c].Substring(start);
				}
				
				// Add new line if more lines to come
				if(c + 1 < paras.Length)
				{
					wrappedText += '\n';
					numberOfLines++;
				}
			}
			
			break;
		}

		// See if the maximum number of lines has been exceeded
		if(maxLines > 0 && numberOfLines > maxLines)
		{
			// Keeps the first maxLines - 1 lines whole and shortens the last kept line to fit
			// "...".
			string[] sLines = wrappedText.Split(new char[] {'\n'});
			wrappedText     = string.Empty;
			
			for(int c = 0; c < maxLines - 1; c++)
			{
				wrappedText = wrappedText + sLines[c] + "\n";
			}
			
			// With width 20, a 19-character line gives maxChar 22, capped to 20, leaving 17
			// characters plus "...". A 5-character line keeps all 5.
			int maxChar  = sLines[maxLines - 1].Length + 3;
			if(maxChar > width)
			{
				maxChar = (int)width;
			}
			
			// Need to truncate last line to make room for the dots
			wrappedText += sLines[maxLines - 1].Substring(0, maxChar - 3);
			wrappedText += "...";
			
			CoreLogger.LogDebug(this, "Trimmed to: " + wrappedText);
		}

		return wrappedText;
	}
	// ********************************************************************
	public GameObject GetObject()
	{
		return textObject;
	}
	// ********************************************************************
	/// <summary>
	/// Makes the text show the default text
	/// </summary>
	public void ShowDefault()
	{
		useDefault     = true;
		SetText(defaultText);
		// SetText clears showingDefault for non-empty text, so it is set again here to mark the
		// default as a placeholder.
		showingDefault = true;
	}
	// ********************************************************************
	/// <summary>
	/// Sets whether to show default text when empty
	/// </summary>
	/// <param name='use'>
	/// Use.
	/// </param>
	public void UseDefault(bool use)
	{
		useDefault = use;
	}
	// ********************************************************************
	/// <summary>
	/// Sets the default text
	/// </summary>
	/// <param name='def'>
	/// Def.
	/// </param>
	public void SetDefault(string def)
	{
		defaultText = def;
		// Unlike SetDefaultText, this also turns the fallback on or off; def must not be null.
		useDefault  = defaultText.Length > 0;
	}
	// ********************************************************************
	/// <summary>
	/// Makes the text blank, possibly removing default text prior to entry
	/// </summary>
	public void StartEntry()
	{
		// Cleared first so the SetText below shows a blank box instead of bringing the default
		// back.
		useDefault = false;
		
		if(showingDefault)
		{
			CoreLogger.LogDebug(this, "Showing entry as blank");
			SetText(string.Empty);
		}
	}
	// ********************************************************************
	/// <summary>
	/// Returns valid text for the text box
	/// </summary>
	/// <returns>
	/// The valid text.
	/// </returns>
	public string GetValidText()
	{
		// If showing default text, it's not actually real text
		if(showingDefault)
		{
			return string.Empty;
		}
		
		if(entryStyle == eEntryStyles.EES_PASSWORD)
		{
			return password;
		}
		
		return tbText;
	}
}
