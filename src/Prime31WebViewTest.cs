/*
 * A platform test screen. On Android it draws buttons that open the fixed address in the standard
 * or custom web view. On iPhone it draws one button that opens the address through
 * EtceteraBinding. Other platforms match no case and draw nothing.
 */
using UnityEngine;
using TaldeVex.Core.Native.Utils;


public class Prime31WebViewTest : MonoBehaviour
{
	private const string _address = "http://www.apple.com";
	
	
	public void OnGUI()
	{
		switch( Application.platform )
		{
			case RuntimePlatform.Android:
				if( GUI.Button( new Rect( 10, 100, 400, 100 ), "Test Droid WebView" ) )
					this.ShowAndroidWebview();

				if (GUI.Button(new Rect(10, 300, 400, 100), "Test Droid CustomWebView"))
					this.ShowAndroidCustomWebview();

				break;
			
			case RuntimePlatform.IPhonePlayer:
				if( GUI.Button( new Rect( 10, 100, 400, 100 ), "Test iOS WebView" ) )
					this.ShowiOSWebview();
				break;
		}
	}
	

	private void ShowAndroidWebview()
	{
		EtceteraAndroid.showWebView(_address);
	}
	
	
	private void ShowAndroidCustomWebview()
	{
		EtceteraAndroid.showCustomWebView(_address, false, false);
	}


	private void ShowiOSWebview()
	{
		EtceteraBinding.showWebPage( _address, true );
	}
}
