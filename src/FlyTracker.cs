using UnityEngine;

/// <summary>
/// Flies the object to a target object's position and rotation over a time, eased or linear.
/// </summary>
public class FlyTracker : MonoBehaviour
{
	/// <summary>
	/// Scripts pass the style as a float (ESC_FLY_CAMERA), so the numbers must not change.
	/// </summary>
	public enum eTrackStyle
	{
		ETS_SMOOTH = 0,
		ETS_LINEAR = 1,
	}

	private GameObject target;
	private eTrackStyle trackStyle;
	private Vector3 startPosition;
	private Quaternion startRotation;
	private float time;
	private float duration;

	/// <summary>
	/// A time of zero or less jumps to the target on the next Update. The target is followed if it
	/// moves during the flight.
	/// </summary>
	public void StartTrack(GameObject targetObj, float trackTime, eTrackStyle style)
	{
		target = targetObj;
		duration = trackTime;
		trackStyle = style;
		time = 0.0f;
		startPosition = transform.position;
		startRotation = transform.rotation;
	}

	void Update()
	{
		if (target == null)
		{
			return;
		}
		time += Time.deltaTime;
		float lerp = (duration > 0.0f && time < duration) ? time / duration : 1.0f;
		if (trackStyle == eTrackStyle.ETS_SMOOTH)
		{
			lerp = Global.SmoothLerp(lerp);
		}
		transform.position = Vector3.Lerp(startPosition, target.transform.position, lerp);
		transform.rotation = Quaternion.Slerp(startRotation, target.transform.rotation, lerp);
		if (time >= duration)
		{
			target = null;
		}
	}
}
