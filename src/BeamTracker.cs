/*
 * Each frame copies the points' world positions, in array order, into the LineRenderer's vertices
 * so the line follows those objects.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class BeamTracker : MonoBehaviour
{
	public GameObject[] points;

	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
	    for (int i = 0; i < points.Length; i++)
	    {
	        GetComponent<LineRenderer>().SetPosition(i, points[i].transform.position);
	    }
	}
}
