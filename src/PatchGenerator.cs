using UnityEngine;

/// <summary>
/// A panel placed and sized from a rectangle in screen percent, with y measured from the top, in
/// the same units as PercentagePosition. Its renderer's bounds stand for the whole patch.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class PatchGenerator : MonoBehaviour
{
	public Rect percentagePosition;

	void Awake()
	{
		if (PercentagePosition.o_invScreenRatio == 0)
		{
			PercentagePosition.o_invScreenRatio = (float)Screen.height / (float)Screen.width;
		}
		// A width or height of zero leaves the scale as it is.
		transform.position = new Vector3(PercentagePosition.GetPercentagePositionX(percentagePosition.x + percentagePosition.width * 0.5f),
		                                 PercentagePosition.GetPercentagePositionY(percentagePosition.y + percentagePosition.height * 0.5f),
		                                 transform.position.z);
		if (percentagePosition.width != 0 && percentagePosition.height != 0)
		{
			transform.localScale = new Vector3(PercentagePosition.GetPercentagePositionSizeX(percentagePosition.width),
			                                   PercentagePosition.GetPercentagePositionSizeY(percentagePosition.height), 1);
		}
	}
}
