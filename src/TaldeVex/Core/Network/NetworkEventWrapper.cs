/*
 * Listener whose connect and disconnect callbacks both do nothing.
 */
namespace TaldeVex.Core.Network
{
	public class NetworkEventWrapper : INetworkEventListener
	{
		public void OnInternetConnect (NetworkEvent networkEvent)
		{
		}

		public void OnInternetDisconnect (NetworkEvent networkEvent)
		{
		}
	}
}
