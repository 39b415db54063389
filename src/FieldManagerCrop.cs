/*
 * Holds a percentage that FieldManager converts to a height and trims from this field's measured
 * size.
 */
using UnityEngine;
using TaldeVex.Core.Tools;

public class FieldManagerCrop : MonoBehaviour
{
	public float relativeCropPercentage;
}
