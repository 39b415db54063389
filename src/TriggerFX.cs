/*
 * Trigger hands the assigned particle system's game object to Global.StartAllFXLocally.
 */
using UnityEngine;

public class TriggerFX : MonoBehaviour 
{
	public ParticleSystem fx;
		
	public void Trigger()
	{
		Global.StartAllFXLocally(null, fx.gameObject);
	}
}
