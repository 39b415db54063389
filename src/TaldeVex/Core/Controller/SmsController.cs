/*
 * Wraps the platform SmsManager singleton so other code can check SMS support and send messages,
 * either directly or on a fresh thread.
 */
using System;
using System.Threading;

using TaldeVex.Core.Tools;
using TaldeVex.Core.Native.Sms;

namespace TaldeVex.Core.Controller
{
	public class SmsController : BaseController
	{
		public SmsController ()
		{
		}

		public override void Initialize ()
		{
			CoreLogger.LogInfo (this, "Initializing");
		}

		public bool CanSendSms {
			get {
				return SmsManager.GetInstance ().CanSendSms ();
			}
		}

		public bool CanSendSmsInBackground ()
		{
			return SmsManager.GetInstance ().CanSendSmsInBackground ();
		}

		public void SendSms (String phoneNo, String message, AlertSheetMessages messages)
		{
			SmsManager.GetInstance ().SendSms (phoneNo, message, messages);
		}

		/// <summary>
		/// Returns at once; the send runs on a new thread with no alert-sheet messages, and its
		/// outcome is not reported back to the caller.
		/// </summary>
		public void SendSmsInBackground (String phoneNo, String message)
		{
			Thread sendThread = new Thread (delegate() {
				SendSms (phoneNo, message, null);
			});

			sendThread.Start ();
		}
	}
}
