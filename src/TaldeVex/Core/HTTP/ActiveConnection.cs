/*
 * Groups a TCP client, its stream and a string key as plain public fields.
 */
using System.Net.Sockets;
using System.IO;

namespace TaldeVex.Core.HTTP
{
	public class ActiveConnection {
		public string key;
		public TcpClient client;
		public Stream stream;
        
        public ActiveConnection()
		{
		}
    }
}
