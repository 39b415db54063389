/*
 * Carries the result of joining a game: an optional start time and a server address, with a
 * ToString for logging.
 */
using TaldeVex.Core.Tools;
using System;

namespace TaldeVex.Domain.Model
{
	public class JoinGameData
	{
		/// <summary>
		/// Nullable, so "no start time given" can be told apart from a real DateTime value.
		/// </summary>
		private System.Nullable<DateTime> gameStartTime;

		private string serverAddress;

		public JoinGameData ()
		{
		}

		public System.Nullable<DateTime> GameStartTime 
		{
			get { return gameStartTime; }
			set { gameStartTime = value; }
		}

		public string ServerAddress {

			get { return serverAddress; }
			set { serverAddress = value; }
		}

		public override string ToString ()
		{
			return string.Format ("[JoinGameData: gameStartTime={0}, serverAddress={1}]", StringUtils.GetStringValue (gameStartTime), serverAddress);
		}
	}
}
