/*
 * Manages a single busy overlay. The first instance registers itself in Global.busyScreenManager,
 * and any later instance destroys its own GameObject. ShowBusyScreen sets the message, disables
 * buttons under the given parents and runs the show script for the chosen mode. HideBusyScreen
 * runs the matching hide script. Both check a static showing flag that only the renderer
 * visibility callbacks set. EnableParents re-enables the saved parents' buttons and must be called
 * separately.
 */
using UnityEngine;

public class BusyScreenManager : MonoBehaviour
{
	public enum AnimationMode
	{
		FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
        FADE_CONTENT,
	};
	
	public string busyMessage = "Busy Message";
	public static GameObject[] parents;
	
	///////////////////////////////////////////////////////////
	// Colour/Fade/Scale Info

	public Script[] showScript = new Script[2];
	/// <summary>
	/// Both arrays are indexed by AnimationMode cast to int, so each needs one entry per enum
	/// value.
	/// </summary>
	public Script[] hideScript = new Script[2];


	// ******

	private static bool showing = false;


	///////////////////////////////////////////////////////////
	
	void Awake()
	{
		if (Global.busyScreenManager != null)
		{
			Object.DestroyObject(gameObject);
			return ;
		}
		
		Global.busyScreenManager = this;
	}
	
	///////////////////////////////////////////////////////////////////
	
	public void HideBusyScreen(AnimationMode animationMode)
	{
		if (showing)
		{
			hideScript[(int)animationMode].Run();
		}
	}
	
	public void ShowBusyScreen(string busyMessage, AnimationMode animationMode, GameObject[] parents)
	{
		if (!showing)
		{
			SetBusyScreenText(busyMessage);
			
			// Saved statically so that EnableParents and the parameterless ShowBusyScreen reuse
			// this set; passing null clears it.
			BusyScreenManager.parents = parents;
			
			if (parents != null && parents.Length > 0)
			{
				for (int i = 0; i < parents.Length; i++)
				{
					Button.EnableSet(parents[i], false);
				}
			}
			
			showScript[(int)animationMode].Run();
		}
	}
	
	public static void EnableParents()
	{
		if (parents != null && parents.Length > 0)
		{
			for (int i = 0; i < parents.Length; i++)
			{
				Button.EnableSet(parents[i], true);
			}
		}
	}
	
	///////////////////////////////////////////////////////////

	public Script GetHideScript(AnimationMode animationMode)
	{
		return hideScript[(int)animationMode];
	}

	public void ShowBusyScreen(AnimationMode animationMode)
	{
		// Uses the inspector default message and whichever parents the last show saved.
		ShowBusyScreen(busyMessage, animationMode, parents);
	}

	void SetBusyScreenText(string busyMessage)
	{
		Transform dialog = transform.FindChild("BusyDialog");
		
		TextBox progressTextBox = dialog.FindChild("ProgressText").GetComponent<TextBox>();
		
		// A null message falls back to the default field; if both are null, the previous text
		// stays.
		if (busyMessage != null)
		{
			progressTextBox.TbText = busyMessage;
		}
		else if (this.busyMessage != null)
		{
			progressTextBox.TbText = this.busyMessage;
		}
	}
	
	///////////////////////////////////////////////////////////

	void OnBecameVisible()
	{
		// Unity raises this when any camera starts rendering the object, so showing reflects
		// rendering rather than the show script's start.
		showing = true;
	}

	void OnBecameInvisible()
	{
		showing = false;
	}
}
