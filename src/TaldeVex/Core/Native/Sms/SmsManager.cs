/*
 * Declares the SMS contract and the alert texts shown with a send. AlertSheetMessages is a plain
 * holder; IOSSmsManager fills its null fields with defaults, and a null holder gets a fully
 * default alert. SmsManager is an abstract singleton that GetInstance creates once under a lock.
 */
using System;

namespace TaldeVex.Core.Native.Sms {
	/// <summary>
	/// All four texts are optional; each one left unset stays null until SendSms replaces it with a
	/// default.
	/// </summary>
	public class AlertSheetMessages{
		
		private string title;
		private string message;
		private string cancelButtonTitle;
		private string otherButtonTitle;
		
		public AlertSheetMessages(){}
		
		public string Title{
			set{ title = value; }
			get{ return title; }
		}
		
		public string Message{
			set{message = value;}
			get{return message;}
		}
		
		public string CancelButtonTitle{
			set{cancelButtonTitle = value;}
			get{return cancelButtonTitle;}
		}
		
		public string OtherButtonTitle{
			set{otherButtonTitle = value;}
			get{return otherButtonTitle;}
		}
	}
	
	public abstract class SmsManager {
		private static SmsManager instance;
		private static readonly System.Object padlock = new System.Object();
		
		/// <summary>
		/// The null test outside the lock skips locking once the object exists, and the test inside
		/// returns an object that another thread built while this one waited.
		/// </summary>
		public static SmsManager GetInstance(){
			if (instance == null){
				lock (padlock){
					if (instance != null){
						return instance;
					}
					instance = _getInstance();
				}
			}
			return instance;
		}
		
		/// <summary>
		/// Always returns IOSSmsManager, so DefaultSmsManager is not selected by this factory.
		/// </summary>
		private static SmsManager _getInstance(){
			SmsManager instance = null;
			instance = new IOSSmsManager();
			return instance;
		}
		
		protected SmsManager(){}
		
		public abstract bool CanSendSms();
		public abstract bool CanSendSmsInBackground();
		public abstract void SendSms(string phoneNumber, string message, AlertSheetMessages messages);
	}
}
