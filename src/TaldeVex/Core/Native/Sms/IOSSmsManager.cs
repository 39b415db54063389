/*
 * Sends SMS through native functions linked into the app with DllImport("__Internal"). The
 * confirmation alert texts are packed into one string because the native call takes plain strings.
 * Capability comes from native canSendSms, and background sending is reported as unsupported.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

namespace TaldeVex.Core.Native.Sms {
	public class IOSSmsManager : SmsManager {
		[DllImport ("__Internal")]
		public static extern void sendSms (string phoneNumber, string message, string alertMessageValues);
		
		[DllImport ("__Internal")]
		public static extern bool canSendSms ();
		
		
		
		public IOSSmsManager(){}
		
		public override bool CanSendSms ()
		{
			return canSendSms();
		}
		
		public override bool CanSendSmsInBackground ()
		{
			return false;
		}

		/// <summary>
		/// The alert string is four fields joined by "||": title, message, cancel button and other
		/// button. A null title or message, or a null or empty button title, gets a default, but an
		/// empty title or message is kept. For example, setting only Title to "Hi" gives
		/// "Hi||||Cancel||Send".
		/// </summary>
		public override void SendSms (string phoneNumber, string message, AlertSheetMessages messages)
		{
			string msgs = String.Empty;
			if(messages != null){
				msgs = (messages.Title == null? "You need to press Send so that the SMS can be sent and the game is activated.":messages.Title)
          +"||"+(messages.Message == null? String.Empty:messages.Message)
          +"||"+(String.IsNullOrEmpty(messages.CancelButtonTitle)? "Cancel":messages.CancelButtonTitle)
						+"||"+(String.IsNullOrEmpty(messages.OtherButtonTitle)? "Send":messages.OtherButtonTitle);
			}else{
				msgs = "You need to press Send so that the SMS can be sent and the game is activated.||||Cancel||Send";
			}
			sendSms(phoneNumber, message, msgs);
		}
	}
}
