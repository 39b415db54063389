/*
 * SMS variant without support: both capability checks return false, and SendSms only logs an
 * error, so no message is sent.
 */
using UnityEngine;
using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Native.Sms {
	public class DefaultSmsManager : SmsManager {
		public DefaultSmsManager(){}
		
		public override bool CanSendSms ()
		{
			return false;
		}
		
		public override bool CanSendSmsInBackground ()
		{
			return false;
		}

		public override void SendSms (string phoneNumber, string message, AlertSheetMessages messages)
		{
			CoreLogger.LogError(this, "This device doesn't support SMS sending");
		}
	}
}
