/*
 * A plain serializable holder for four strings: a short code, a keyword, a message body and a
 * separate body kept under the iOS name. Each field is null until set, and nothing here checks or
 * combines them.
 */
namespace TaldeVex.Domain.Model {

	/// <summary>
	/// Sms info.
	/// </summary>
	[System.Serializable]
	public class SmsInfo {

		private string smsShortCode;
		private string smsKeyword;
		private string smsMessageBody;
		private string smsIOSMessageBody;

		public SmsInfo ()
		{
		}
	
		public string SmsShortCode {
			get {
				return smsShortCode;
			}
			set {
				smsShortCode = value;
			}
		}
	
		public string SmsKeyword {
			get {
				return smsKeyword;
			}
			set {
				smsKeyword = value;
			}
		}
	
		public string SmsMessageBody {
			get {
				return smsMessageBody;
			}
			set {
				smsMessageBody = value;
			}
		}

		public string SmsIOSMessageBody {
			get {
				return smsIOSMessageBody;
			}
			set {
				smsIOSMessageBody = value;
			}
		}
	}

}
