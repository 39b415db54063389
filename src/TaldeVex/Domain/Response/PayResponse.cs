/*
 * Maps a payment result: the integer balance and whether the client is registered for the free
 * game, plus the inherited status.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response
{
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class PayResponse : BaseResponse
	{
		private int balance;
		private bool registeredForFreeGame;
		
		public PayResponse()
		{
		}
		
		[XmlElement("balance")]
		public int Balance
		{
			get { return balance; }
			set { balance = value; }
		}
		
		[XmlElement("registeredForFreeGame")]
		public bool RegisteredForFreeGame
		{
			get { return registeredForFreeGame; }
			set { registeredForFreeGame = value; }
		}

		/// <summary>
		/// Status is not part of this text, and absent elements print as 0 and False.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[PayResponse: Balance={0}, RegisteredForFreeGame={1}]", Balance, RegisteredForFreeGame);
		}
	}
}
