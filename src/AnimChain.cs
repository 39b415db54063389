using UnityEngine;

/// <summary>
/// Plays animName on target once the source is seen playing and then stops, then disables itself.
/// The source is chainFromName, or any clip when that name is empty.
/// </summary>
public class AnimChain : MonoBehaviour
{
    public Animation source;
    public Animation target;

    public string chainFromName;
    public string animName;

    private bool checkStarted = false;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (target)
        {
            bool addAnim = false;
            // Work out which starting condition to use
            if (chainFromName.Length > 0)
            {
                // Check if the chainFrom animation is playing
                if (source.animation.IsPlaying(chainFromName))
                {
                    // The source must be seen playing first, so one that has not started yet does
                    // not trigger the chain.
                    checkStarted = true;
                }
                else if (checkStarted)
                {
                    addAnim = true;
                }
            }
            else
            {
                // Just check if the source is playing
                if(source.animation.isPlaying)
                {
                    checkStarted = true;
                }
                else if(checkStarted)
                {
                    addAnim = true;
                }
            }

            // Trigger playAnimation
            if (addAnim)
            {        
                target.animation.Play(animName);
                enabled = false;
            }
        }
	}
}
