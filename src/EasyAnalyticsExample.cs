/*
 * Unity behaviour that drives analytics calls by hand. Start takes the AnalyticsManager singleton
 * into instance, starts a session keyed by the device's unique ID and sends a view named "Test".
 * OnGUI then draws buttons that restart that session, send fixed events through
 * EasyAnalytics.Instance, or call setStartSession(true) followed by custom dimensions. Update
 * quits the application when Escape is pressed.
 */
using UnityEngine;
using System.Collections.Generic;
using com.clickthrough.thanksapp.level1.analytics;
using TaldeVex.Core.Native.Analytics;
using TaldeVex.Core.Tools;

public class EasyAnalyticsExample : MonoBehaviour 
{

	/// <summary>
	/// Set in Start and read by the first OnGUI button, so that button relies on Start having run
	/// first.
	/// </summary>
	AnalyticsManager instance = null;

	/// <summary>
	/// Numbering starts at APPLICATION_ID=1, so the values run from 1 to 11. The last buttons cast
	/// them to int, which sends 3 for CAMPAIGN_ID, 1 for APPLICATION_ID, 4 for AGE and 5 for UDID.
	/// </summary>
	public enum CustomDimensionType
	{
		APPLICATION_ID=1,
		TRIGGER_ID,
		CAMPAIGN_ID,
		AGE,
		UDID,
		GAME_ID,
		BASKET_ITEM_ID, 
		CONTENT_ID, 
		QUESTION_NO,
		ANSWER_INDEX, 
		COUPON_ID
	};
		
	void Start () 
	{
		instance = AnalyticsManager.GetInstance();
		Debug.Log (" Tracking sent");

		Dictionary<AnalyticsManager.CustomDimensionType,string> dim  = new Dictionary<AnalyticsManager.CustomDimensionType, string>();
		dim.Add(AnalyticsManager.CustomDimensionType.APPLICATION_ID, "appId-1234acf");
		dim.Add(AnalyticsManager.CustomDimensionType.AGE, "Age-12");
		dim.Add(AnalyticsManager.CustomDimensionType.UDID, "UDID-1234dkdd");
		Debug.Log (" Session Dictionary Created in start:"+dim);

		instance.StartSession(TaldeVex.Core.Tools.DeviceInfo.UniqueDeviceId());		  
		instance.SendView("Test");
	}
	
	/// <summary>
	/// Immediate-mode GUI: each GUI.Button is drawn on every OnGUI call and returns true on the
	/// call that handles its click. Rects are in pixels, laid out in two columns at x 10 and 230,
	/// with rows 100 apart starting at y 125.
	/// </summary>
	void OnGUI() 
	{
		if(GUI.Button(new Rect(10f , 125f , 200f, 70f), "SessionWithCustomDimensions"))
		{
			Dictionary<AnalyticsManager.CustomDimensionType,string> dim  = new Dictionary<AnalyticsManager.CustomDimensionType, string>();
			dim.Add(AnalyticsManager.CustomDimensionType.APPLICATION_ID, "123456-appId-NEW");
			dim.Add(AnalyticsManager.CustomDimensionType.AGE, "21Age-NEW");
			dim.Add(AnalyticsManager.CustomDimensionType.UDID, "abdu23eefrweUDID-NEW");

			Debug.Log (" Session Dictionary Created :"+dim);

			instance.StartSession(TaldeVex.Core.Tools.DeviceInfo.UniqueDeviceId());		  
		}
		
		if(GUI.Button(new Rect(10f, 225f, 200f, 70f), "sendEventWith1"))
		{
			EasyAnalytics.Instance.sendEventWith("EVENT_CATEGORIE1", "EVENT_ACTION1", "EVENT_BUTTON1", 123);
		}

		if(GUI.Button(new Rect(230f, 225f, 200f, 70f), "sendEventWith2"))
		{
			EasyAnalytics.Instance.sendEventWith("EVENT_CATEGORIE2", "EVENT_ACTION2", "EVENT_BUTTON2", 2123);

		}


		if(GUI.Button(new Rect(10f, 325f, 200f, 70f), "sendEventWith3"))
		{
			EasyAnalytics.Instance.sendEventWith("EVENT_CATEGORIE3", "EVENT_ACTION3", "EVENT_BUTTON3", 3123);
		}
		
		if(GUI.Button(new Rect(230f, 325f, 200f, 70f), "ssendEventWith4"))
		{
			EasyAnalytics.Instance.sendEventWith("EVENT_CATEGORIE4", "EVENT_ACTION4", "EVENT_BUTTON4", 4123);
			
		}


		if(GUI.Button(new Rect(10f, 425f, 200f, 70f), "ssendEventWith5"))
		{
			EasyAnalytics.Instance.sendEventWith("EVENT_CATEGORIE5", "EVENT_ACTION5", "EVENT_BUTTON5", 5123);
		}


		if(GUI.Button(new Rect(230f, 425f, 200f, 70f), "sendEventWith6"))
		{
			EasyAnalytics.Instance.sendEventWith("EVENT_CATEGORIE6", "EVENT_ACTION6", "EVENT_BUTTON6", 6123);
			
		}


		// Each of the last three buttons calls setStartSession(true) before it sets its
		// dimensions.
		if(GUI.Button(new Rect(10f, 525f, 200f, 70f), "setStartSession1"))
		{
			EasyAnalytics.Instance.setStartSession(true);
		
			EasyAnalytics.Instance.setCustomDimension((int)CustomDimensionType.CAMPAIGN_ID,
			                                          "Newsession1");
		}

		if(GUI.Button(new Rect(230f, 525f, 200f, 70f), "setStartSession2"))
		{
			EasyAnalytics.Instance.setStartSession(true);

			EasyAnalytics.Instance.setCustomDimension((int)CustomDimensionType.APPLICATION_ID,
			                                          "appId-123abdcuduf");

		}

		if(GUI.Button(new Rect(10f, 625f, 200f, 70f), "AGE-UDID"))
		{
			EasyAnalytics.Instance.setStartSession(true);

			EasyAnalytics.Instance.setCustomDimension((int)CustomDimensionType.AGE,
			                                          "17Age");				
			EasyAnalytics.Instance.setCustomDimension((int)CustomDimensionType.UDID,
			                                          "123-UDID");

		}
	}

	/// <summary>
	/// Handles the Quit event.
	/// </summary>
	public void Update()
	{
		// GetKeyDown is true only on the frame the key goes down, so Application.Quit is called
		// once per press.
		if(Input.GetKeyDown( KeyCode.Escape))
			Application.Quit();
	}
}
