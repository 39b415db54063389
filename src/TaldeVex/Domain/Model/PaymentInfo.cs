/*
 * Holds a player's integer balance and a flag for free-game registration, saved by default field
 * serialization.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [System.Serializable]
	public class PaymentInfo
	{
		private int balance;

		private bool registeredForFreeGame;
		
		public PaymentInfo () 
		{
		}

		public int Balance {

			get { return balance; }
			set { balance = value; }
		}

		public bool RegisteredForFreeGame {

			get { return registeredForFreeGame; }
			set { registeredForFreeGame = value; }
		}
	}
}
