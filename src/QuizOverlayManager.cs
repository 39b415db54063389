/*
 * Gives other code, through LocalGlobal.quizOverlayManager, one place to drive the quiz screen's
 * info text, action buttons and timer. Each call passes straight on to those objects' ShowSystem,
 * Button, texture or TimerManager methods.
 */
using UnityEngine;

public class QuizOverlayManager : MonoBehaviour
{
	#region interface variables
	public TextBox infoText;
	public GameObject infoBackground;
	
	public Script		clearButtonState;
	
	public TimerManager timer;
	
	public GameObject[] actionButtons;	
	void Awake()
	{
		if (LocalGlobal.quizOverlayManager != null)
		{
			DestroyObject (this.gameObject);
			return;
		}
		LocalGlobal.quizOverlayManager = this;
	}
	#endregion
	
	public void SetInfoText(string text)
	{
		TaldeVex.Core.Tools.CoreLogger.LogDebug(this, "InfoText: " + text);
		infoText.GetComponent<ShowSystem>().Show(true);
		infoText.SetText(text);
	}
	
	public void ShowButtons(bool show)
	{
		foreach(GameObject button in actionButtons)
			button.GetComponent<ShowSystem>().Show(show, ShowSystem.eRevealStyle.ERS_FADE, false, 0.5f);
		
		// Hiding also resets the buttons through ClearButtons; showing leaves their state
		// unchanged.
		if (!show)
			ClearButtons();
	}
	
	public void EnableButtons(bool show)
	{
		foreach(GameObject button in actionButtons)
			Button.EnableSet(button, show, true);		// include children
	}
	
	public void SetButtonState(int buttonIndex, int state)
	{
		TaldeVex.Core.Tools.CoreLogger.LogDebug(this, "Setting button: " + buttonIndex + " to state: " + state);
		
		// A negative index changes nothing. Otherwise, state is set as the frame of the first
		// AnimatedTextureExtendedUV found under that button.
		if (buttonIndex >= 0)
			actionButtons[buttonIndex].gameObject.GetComponentInChildren<AnimatedTextureExtendedUV>().SetFrame(state);
	}
	
	public void StartTimer(int answerDurationMS)
	{
        // Converts milliseconds to the seconds TimerManager takes, so 15000 becomes 15.
        this.timer.StartTimer( answerDurationMS * 0.001f );
	}
	
	public void SetTimer(TimerManager.eTimerMode displayTimeMode)
	{
		timer.SetTimer(displayTimeMode);
	}
	
	public void ShowTimer(bool show)
	{
		timer.Show(show);
	}
	
	public void ClearButtons()
	{
		clearButtonState.Run();
	}
}
