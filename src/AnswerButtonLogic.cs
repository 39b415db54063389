using UnityEngine;

/// <summary>
/// Result states of a quiz answer button. Each value is the frame its AnimatedTextureExtendedUV
/// shows (QuizOverlayManager.SetButtonState).
/// </summary>
public class AnswerButtonLogic : MonoBehaviour
{
	/// <summary>
	/// Frames 0 and 1 are the button's normal and highlight frames (Button.SetAnimateButton), so
	/// the result states start at 2.
	/// </summary>
	public enum eStates
	{
		EST_CORRECT = 2,
		EST_WRONG,
		EST_WRONG_SHOW_CORRECT,
	}
}
