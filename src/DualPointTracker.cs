using UnityEngine;

/// <summary>
/// Follows one of two points, easing its position and rotation towards it each frame. Snap picks
/// the point and jumps straight to it.
/// </summary>
public class DualPointTracker : MonoBehaviour
{
	public GameObject pointA;
	public GameObject pointB;
	public float trackSpeed = 5.0f;		// Share of the remaining distance covered per second

	private bool useB = false;

	/// <summary>
	/// false snaps to pointA, true to pointB.
	/// </summary>
	public void Snap(bool toB)
	{
		useB = toB;
		GameObject point = useB ? pointB : pointA;
		if (point != null)
		{
			transform.position = point.transform.position;
			transform.rotation = point.transform.rotation;
		}
	}

	void Update()
	{
		GameObject point = useB ? pointB : pointA;
		if (point != null)
		{
			float lerp = Mathf.Clamp01(trackSpeed * Time.deltaTime);
			transform.position = Vector3.Lerp(transform.position, point.transform.position, lerp);
			transform.rotation = Quaternion.Slerp(transform.rotation, point.transform.rotation, lerp);
		}
	}
}
