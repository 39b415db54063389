/*
 * Maps the client status response, a flat set of scalar elements under the root: balance,
 * activation, SMS fields, game and config ids, sync timings, client update info, two percent
 * values, a random value and a joinGameEnd time. Each property reads one same-named child element,
 * and an absent element leaves the field at its default, so 0, false, null or DateTime.MinValue
 * cannot be told apart from a sent value. Numbers and booleans are parsed without regard to
 * culture, and text that does not parse makes XmlSerializer.Deserialize throw
 * InvalidOperationException.
 */
using System;
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response
{
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class GetClientStatusResponse: BaseResponse
	{
		private int balance;
		private bool registeredForFreeGame;
		private bool activated;
		private string smsShortCode;
		private string smsKeyword;
		private string smsMessageBody;
		private string smsIOSMessageBody;
		private bool nextGameAvailable;
		private long gameConfigId;
		private long currentGameId;
		private bool timeSyncRequired;
		private int syncHttpTimeoutInMillis;
		private int maxNetworkLatencyInMillis;
		private bool gameClientUpdated;
		private string gameClientUrl;
		private string gameClientUpdateMessage;
		private string applicationUrl;
		private int checkSuccessPercent;
		private int postAnswerPercent;
		private decimal randomValue;
		private bool inSample;
		private DateTime joinGameEnd;
		private int age;

		public GetClientStatusResponse ()
		{
		}

		/// <summary>
		/// Balance is an int, so a value above Int32.MaxValue, 2147483647, fails to parse rather
		/// than wrapping.
		/// </summary>
		[XmlElement("balance")]
		public int Balance
		{
			get { return balance; }
			set { balance = value; }
		}

		[XmlElement("activated")]
		public bool Activated
		{
			get { return activated; }
			set { activated = value; }
		}

		[XmlElement("applicationUrl")]
		public string ApplicationUrl
		{
			get { return applicationUrl; }
			set { applicationUrl = value; }
		}

		/// <summary>
		/// Only an integer is read, and no 0 to 100 bound is enforced here, so 150 would be
		/// accepted.
		/// </summary>
		[XmlElement("checkSuccessPercent")]
		public int CheckSuccessPercent
		{
			get { return checkSuccessPercent; }
			set { checkSuccessPercent = value; }
		}

		/// <summary>
		/// Both ids are long, so values past the int range, such as 3000000000, still fit.
		/// </summary>
		[XmlElement("currentGameId")]
		public long CurrentGameId
		{
			get { return currentGameId; }
			set { currentGameId = value; }
		}

		[XmlElement("gameClientUpdated")]
		public bool GameClientUpdated
		{
			get { return gameClientUpdated; }
			set { gameClientUpdated = value; }
		}

		[XmlElement("gameClientUpdateMessage")]
		public string GameClientUpdateMessage
		{
			get { return gameClientUpdateMessage; }
			set { gameClientUpdateMessage = value; }
		}

		[XmlElement("gameClientUrl")]
		public string GameClientUrl
		{
			get { return gameClientUrl; }
			set { gameClientUrl = value; }
		}

		[XmlElement("gameConfigId")]
		public long GameConfigId
		{
			get { return gameConfigId; }
			set { gameConfigId = value; }
		}

		[XmlElement("inSample")]
		public bool InSample
		{
			get { return inSample; }
			set { inSample = value; }
		}

		/// <summary>
		/// Must hold text that XmlConvert reads as an xs:dateTime; other layouts fail to parse.
		/// </summary>
		[XmlElement("joinGameEnd")]
		public DateTime JoinGameEnd
		{
			get { return joinGameEnd; }
			set { joinGameEnd = value; }
		}

		/// <summary>
		/// No range check is made, so a negative value is kept as read.
		/// </summary>
		[XmlElement("maxNetworkLatencyInMillis")]
		public int MaxNetworkLatencyInMillis
		{
			get { return maxNetworkLatencyInMillis; }
			set { maxNetworkLatencyInMillis = value; }
		}

		[XmlElement("nextGameAvailable")]
		public bool NextGameAvailable
		{
			get { return nextGameAvailable; }
			set { nextGameAvailable = value; }
		}

		[XmlElement("postAnswerPercent")]
		public int PostAnswerPercent
		{
			get { return postAnswerPercent; }
			set { postAnswerPercent = value; }
		}

		/// <summary>
		/// decimal keeps the randomValue text exactly, so 0.35 stays 0.35 with no binary rounding.
		/// </summary>
		[XmlElement("randomValue")]
		public decimal RandomValue
		{
			get { return randomValue; }
			set { randomValue = value; }
		}

		[XmlElement("registeredForFreeGame")]
		public bool RegisteredForFreeGame
		{
			get { return registeredForFreeGame; }
			set { registeredForFreeGame = value; }
		}

		[XmlElement("smsKeyword")]
		public string SmsKeyword
		{
			get { return smsKeyword; }
			set { smsKeyword = value; }
		}

		[XmlElement("smsMessageBody")]
		public string SmsMessageBody
		{
			get { return smsMessageBody; }
			set { smsMessageBody = value; }
		}

		/// <summary>
		/// Read from smsIOSMessageBody alongside smsMessageBody; the two are independent, and
		/// ToString prints only the latter.
		/// </summary>
		[XmlElement("smsIOSMessageBody")]
		public string SmsIOSMessageBody
		{
			get { return smsIOSMessageBody; }
			set { smsIOSMessageBody = value; }
		}

		[XmlElement("smsShortCode")]
		public string SmsShortCode
		{
			get { return smsShortCode; }
			set { smsShortCode = value; }
		}

		[XmlElement("syncHttpTimeoutInMillis")]
		public int SyncHttpTimeoutInMillis
		{
			get { return syncHttpTimeoutInMillis; }
			set { syncHttpTimeoutInMillis = value; }
		}

		/// <summary>
		/// Flags are xs:boolean, so true, false, 1 and 0 are read, and any other text, such as yes,
		/// fails.
		/// </summary>
		[XmlElement("timeSyncRequired")]
		public bool TimeSyncRequired
		{
			get { return timeSyncRequired; }
			set { timeSyncRequired = value; }
		}

		[XmlElement("age")]
		public int Age
		{
			get { return age; }
			set { age = value; }
		}

		/// <summary>
		/// Lists every field except smsIOSMessageBody, with age placed after nextGameAvailable
		/// rather than in property order; null strings print as empty.
		/// </summary>
		public override string ToString ()
		{
			return "GetClientStatusResponse [balance=" + balance + ", registeredForFreeGame=" +
				registeredForFreeGame + ", activated=" + activated + ", smsShortCode=" + smsShortCode + ", smsKeyword=" +
					smsKeyword + ", smsMessageBody=" + smsMessageBody + ", nextGameAvailable=" + nextGameAvailable
					+ ", age=" + age
					+ ", gameConfigId=" + gameConfigId + ", currentGameId=" + currentGameId + ", timeSyncRequired=" +
						timeSyncRequired + ", syncHttpTimeoutInMillis=" + syncHttpTimeoutInMillis +
						", maxNetworkLatencyInMillis=" + maxNetworkLatencyInMillis + ", gameClientUpdated=" +
						gameClientUpdated + ", gameClientUrl=" + gameClientUrl + ", gameClientUpdateMessage=" +
						gameClientUpdateMessage + ", applicationUrl=" + applicationUrl + ", checkSuccessPercent=" +
						checkSuccessPercent + ", postAnswerPercent=" + postAnswerPercent + ", randomValue=" +
						randomValue + ", inSample=" + inSample + ", joinGameEnd=" + joinGameEnd + "]";
		}
	}
}
