/*
 * Vibrates the device and logs Tick about every two seconds; subtracting the period keeps the
 * leftover time, so the ticks do not drift.
 */
using UnityEngine;
using TaldeVex.Core.Tools;

public class TestVibrate : MonoBehaviour
{
    private float _time;
    private float _period = 2;
    // Update is called once per frame
	public void Update ( )
    {
        _time += Time.deltaTime;
        if( _time > _period )
        {
            _time -= _period;
            Debug.Log( "Tick" );
            Handheld.Vibrate();
        }
	}
}
