using UnityEngine;

public class BoundsTest : MonoBehaviour
{
    public Bounds bounds;

    // Use this for initialization
    void Start()
    {
        // World-space bounds are captured once at Start; later movement does not update them.
        bounds = renderer.bounds;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
