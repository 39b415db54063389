/*
 * Starts and stops native Intrasonics listening through functions linked with
 * DllImport("__Internal"). StartListening passes the GameObject name that IntrasonicsEventListener
 * stored in Awake. If no listener has woken yet, that name is still null when it is passed.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Native.SoundCue.Intrasonics {
	public class IOSIntrasonicsManager : IntrasonicsManager {
		[DllImport ("__Internal")]
		public static extern void startIntrasonics(string callBackRefName);
	
		[DllImport ("__Internal")]
		public static extern void stopIntrasonics();
		
		public IOSIntrasonicsManager(){}
		
		public override void StartListening(){
			CoreLogger.LogWarning(this, "About to start listening: listenerCallbackRefName: "+IntrasonicsEventListener.listenerCallbackRefName);
			startIntrasonics(IntrasonicsEventListener.listenerCallbackRefName);
		}
		
		public override void StopListening(){
			stopIntrasonics();
		}
	}
}
