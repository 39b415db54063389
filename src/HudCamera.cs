/*
 * Draws a full-screen fade overlay and a tinted vignette over the HUD, and keeps a single instance
 * in Global.hudCamera. Callers start a fade through a SetFade overload. Each frame, Update moves
 * fadeTime from a negative delay towards 1, and UpdateFade turns it into the overlay alpha. OnGUI
 * paints the textures on repaint events, and a stored finish script runs once when a fade
 * completes.
 */
using UnityEngine;

public class HudCamera : MonoBehaviour
{
    public const float DEFAULT_ASPECT = 0.6f;
    
	public enum eScreenFX
	{
		ESFX_OFF = 0,
        ESFX_FLASH,
        ESFX_FAIL_VIGNETTE,
	}

    Rect bgRect = new Rect(0, 0, 1, 1);
    Rect vigRect = new Rect(0, 0, 1, 1);
	Color fadeColour = new Color(1, 1, 1, 0);
	Color vigColour = new Color (1, 1, 1, 0);
	bool fadeTarget = true;
	Script fadeFinishScript;
    eScreenFX state;
	float stateTime;

	float defaultOrthographicSize;

    public ParticleSystem screenFlash;
	public Texture[] textureOverlays;
	public float vigScaleSize = 10.0f;
	public float fadeDuration = 1.0f;
	private float fadeTime;
	public float fadeFinishedTime;

	public Color vigTint;

	float forcedFadeDuration;
	bool useWhiteFade;

	/**
	 * Initialisation
	 */
	void Awake()
	{
		//Make it so that only one copy of this is ever instantiated (and no copies are instantiated upon entering another scene
		if (Global.hudCamera != null)
			DestroyObject (gameObject);
		else
		{
			Global.hudCamera = this;
			
			//Cache camera
			Global.hudCameraObj = GetComponent<Camera>();

			//For 4:3 it's the normal size of the orthographic projection
			defaultOrthographicSize = Global.hudCameraObj.orthographicSize;

			//Ensure the screen is black when the app is starting up
			ForceFade(true);
		}
	}

    void Start()
    {
        // OnGUI draws in pixels, so the fade rectangle is stretched to the screen size here.
        bgRect.width = Screen.width;
        bgRect.height = Screen.height;
    }
	
	/**
	 * Update
	 */
	void Update()
	{
        stateTime += Time.deltaTime;
		UpdateFade(false);
	}

	void UpdateAspect()
	{
		float aspect = (float)Screen.width / (float)Screen.height;

		// Scales the view by how far the aspect is from DEFAULT_ASPECT: a 1080x1920 screen gives
		// 0.5625 / 0.6 = 0.9375, so the size becomes the default divided by 0.9375, about 1.067
		// times larger.
		Global.hudCameraObj.orthographicSize = defaultOrthographicSize / (aspect / DEFAULT_ASPECT);
	}
	


	/**
	 * Draw textures
	 */
	void OnGUI()
	{  
        if (Event.current.type != EventType.Repaint)
			return;
		
		switch (state)
		{
            case eScreenFX.ESFX_FAIL_VIGNETTE:
                GUI.color = vigColour * vigTint;
                GUI.DrawTexture(vigRect, textureOverlays[1]);
                break;
        }

        // The overlay is drawn while a fade is running, and afterwards only if the fade ended
        // covered; a finished fade-in draws nothing.
        if (fadeTime < 1 || fadeTarget)
        {
            GUI.color = fadeColour;
            GUI.DrawTexture(bgRect, textureOverlays[0]);
        }  
	}

	/**
	 * Stop the current screen effect and start a new one
	 */
	public void StartScreenFX(eScreenFX fx)
	{
		switch (fx)
		{
            case eScreenFX.ESFX_FLASH:
                screenFlash.Play();
                break;
        }

		//Set screen effect
		state = fx;
		stateTime = 0;
	}

	/**
	 * Fade out or in
	 */
	public void SetFade(bool fade)
	{
		SetFadeWithDelay(fade, 0.0f);
	}
	
	public void SetFade(bool fade, bool whiteFade, float duration, Script finishScript)
	{
		// Must be set before SetFade, which picks black or white from it; it stays set for later
		// plain SetFade calls until a duration-only overload clears it.
		useWhiteFade = whiteFade;
		
		fadeFinishScript = finishScript;
        SetFade(fade);
        // Assigned after SetFade because SetFadeWithDelay resets forcedFadeDuration to 0.
        forcedFadeDuration = duration;

	}
		
	public void SetFade(bool fade, float duration, Script finishScript)
	{
		fadeFinishScript = finishScript;
		SetFade(fade, duration);
	}
		
	public void SetFade(bool fade, float duration)
	{	
		useWhiteFade = false;
		
        SetFade(fade);
        forcedFadeDuration = duration;
	}
  
    public void SetFadeWithDelay(bool fade, float delayTime)
    {

        TaldeVex.Core.Tools.CoreLogger.LogDebug("Fading: " + fade + " (" + delayTime + ")", TaldeVex.Core.Tools.CoreLogger.LogTag.Untagged);

        fadeTarget = fade;
        // A negative start holds the fade for the delay: with delayTime 0.5 and fadeDuration 1,
        // fadeTime reaches 0 after 0.5 s and 1 after 1.5 s.
        fadeTime = -delayTime;
        forcedFadeDuration = 0;

        if ((useWhiteFade == true))
        {
            fadeColour = new Color (1, 1, 1, fadeColour.a);
        } else {
            fadeColour = new Color (0, 0, 0, fadeColour.a);
        }     
        
        UpdateFade(true);
    }

	/**
	 * Fade straight in, or out, without waiting
	 */
	public void ForceFade(bool fade)
	{
		SetFade(fade);
		// Jumping to 1 lets the forced UpdateFade below finish at once, setting the final alpha
		// and running any pending finish script.
		fadeTime = 1;
		UpdateFade(true);
	}

	/**
	 * Fade
	 */
	void UpdateFade(bool force)
	{
		if (fadeTime < 1 || force)
		{
            if (forcedFadeDuration > 0)
            {
                fadeTime += Time.deltaTime / forcedFadeDuration;
            } 
            else
            {
                fadeTime += Time.deltaTime / fadeDuration;
            }
			if (fadeTime >= 1)
			{
				fadeTime = 1;
				fadeFinishedTime = 0;
				
				//Starting
				if (fadeFinishScript)
				{
					fadeFinishScript.Run();
					// Cleared so the script runs only once per fade.
					fadeFinishScript = null;
				}
			}

			if (fadeTime >= 0)
			{
				fadeColour.a = Global.SmoothLerpOut(fadeTarget ? fadeTime : 1 - fadeTime);

			} else {
				//Fading out before delay started
				fadeColour.a = Global.SmoothLerpOut(fadeTarget ? 0 : 1);
			}
		} else {
			fadeFinishedTime += Time.deltaTime;
		}
	}
}
