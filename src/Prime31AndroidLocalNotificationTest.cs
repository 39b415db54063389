/*
 * A test screen for Android local notifications: a button schedules one through EtceteraAndroid,
 * and a handler that is subscribed only while the component is enabled logs each received payload.
 */
using UnityEngine;
using TaldeVex.Core.Native.Utils;



public class Prime31AndroidLocalNotificationTest : MonoBehaviour
{
	public void OnEnable()
	{
        EtceteraAndroidManager.notificationReceivedEvent += this.OnNotificationReceived;

	}
	
	
	public void OnDisable()
	{
        // Balances the subscription made in OnEnable.
        EtceteraAndroidManager.notificationReceivedEvent -= this.OnNotificationReceived;
      
	}


	public void OnGUI()
	{
		if (GUI.Button( new Rect( 10, 100, 400, 100 ), "Test Notification" ))
		{
			this.ScheduleTestNotification();
		}
	}
	
	
	private void ScheduleTestNotification()
	{
		EtceteraAndroid.scheduleNotification( 10, "TestTitle", "TestDesc", "", "" );
	}

	
	private void OnNotificationReceived( string obj )
	{
		Debug.Log( "Notification received: " + obj );
	}
}
