/*
 * Maps a join-game response giving a game start time and a server address, both kept as unparsed
 * strings.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response
{
	[XmlRoot("response", Namespace="", IsNullable=false)]
	public class JoinGameResponse: BaseResponse
	{
		private string gameStartTime;
		private string serverAddress;

		public JoinGameResponse ()
		{
		}

		[XmlElement("gameStartTime")]
		public string GameStartTime
		{
			get { return gameStartTime; }
			set { gameStartTime = value; }
		}

		[XmlElement("serverAddress")]
		public string ServerAddress
		{
			get { return serverAddress; }
			set { serverAddress = value; }
		}

		/// <summary>
		/// Prints the fields directly and leaves Status out; nulls show as empty.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[JoinGameResponse: GameStartTime={0}, ServerAddress={1}]", gameStartTime, serverAddress);
		}
	}
}
