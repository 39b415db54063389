/*
 * Drives the main texture's scale and offset on one material of the renderer. SetMode sets a fixed
 * vertical window for the slider modes, and Update slides it by var0. SetScaleAnim runs a timed,
 * centred zoom and switches the component off at the end size.
 */
using UnityEngine;

public class MaterialAnimator : MonoBehaviour 
{
	public enum eMAMode
	{
		EMAM_OFF=0,
		EMAM_SCALE_CENTRE,
		EMAM_VERTICAL_SLIDER,
		EMAM_VERTICAL_SCREEN_SLIDER,
	}

	public eMAMode mode;
	public int materialIndex;

	float animTime;
	float currTime;
	
	public float var0;

	float startSize, endSize;

	public void SetMode(eMAMode newMode)
	{
		mode = newMode;

		switch(mode)
		{
		case eMAMode.EMAM_VERTICAL_SLIDER:
            // Half, or 0.4, of the texture shows at once; the offset factors 0.5 and 0.6 in Update
            // keep that window inside the texture for var0 in 0..1.
            GetComponent<Renderer>().materials[materialIndex].SetTextureScale("_MainTex", new Vector2(1f, 0.5f));
			break;
		case eMAMode.EMAM_VERTICAL_SCREEN_SLIDER:
            GetComponent<Renderer>().materials[materialIndex].SetTextureScale("_MainTex", new Vector2(1f, 0.4f));
			break;
		}
	}

	void Start () 
	{
		SetMode(mode);
	}
	
	public void SetScaleAnim(float startSize, float endSize, float time)
	{
		this.startSize = startSize;
		this.endSize = endSize;
		animTime = time;
		currTime = 0;
		mode = eMAMode.EMAM_SCALE_CENTRE;
		enabled = true;
	}

	// Update is called once per frame
	void Update () 
	{
		if(mode == eMAMode.EMAM_SCALE_CENTRE)
		{
			currTime += Time.deltaTime;
			
			// The switch below still runs with currTime clamped, so the end size is applied before
			// the component stops.
			if(currTime >= animTime)
			{
				currTime = animTime;
				enabled = false;
			}
		}
		
		switch(mode)
		{
			case eMAMode.EMAM_SCALE_CENTRE:
				float currScale = startSize + ((endSize - startSize) * (currTime / animTime));
				Vector2 offset, scale = new Vector2(currScale, currScale);
				
				// A scale of 0.5 gives an offset of 0.25, which samples 0.25..0.75 and keeps the
				// zoom centred.
				float newOffset = 0.5f - (currScale * 0.5f);
					
				offset = new Vector2(newOffset, newOffset);
				
				GetComponent<Renderer>().materials[materialIndex].SetTextureScale("_MainTex", scale);
				GetComponent<Renderer>().materials[materialIndex].SetTextureOffset("_MainTex", offset);
				break;
			
			case eMAMode.EMAM_VERTICAL_SLIDER:
				var0 = Mathf.Clamp01(var0);
                GetComponent<Renderer>().materials[materialIndex].SetTextureOffset("_MainTex", new Vector2(0f, var0 * 0.5f));
				break;

			case eMAMode.EMAM_VERTICAL_SCREEN_SLIDER:
				var0 = Mathf.Clamp01(var0);
                GetComponent<Renderer>().materials[materialIndex].SetTextureOffset("_MainTex", new Vector2(0f, var0 * 0.6f));
				break;
		}
	}

	float ScaleToOffset(float scale)
	{
		return 0.5f - (scale * 0.5f);
	}
}
