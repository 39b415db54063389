using UnityEngine;

/// <summary>
/// Turns the object to face a target every frame while enabled.
/// </summary>
public class LookTracker : MonoBehaviour
{
	public GameObject target;

	void LateUpdate()
	{
		if (target != null)
		{
			transform.LookAt(target.transform);
		}
	}
}
