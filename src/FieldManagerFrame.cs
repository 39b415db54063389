/*
 * Tells FieldManager to measure another object's size instead of this field's own.
 */
using UnityEngine;

public class FieldManagerFrame : MonoBehaviour
{
	public GameObject frame;
	
	public GameObject GetFrame()
	{
		return frame;
	}
}
