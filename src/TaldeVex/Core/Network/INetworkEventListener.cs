/*
 * Implementers receive a NetworkEvent when internet connectivity is gained or lost.
 */
using UnityEngine;

namespace TaldeVex.Core.Network
{
	public  interface INetworkEventListener 
	{
		void OnInternetConnect(NetworkEvent networkEvent);
		void OnInternetDisconnect(NetworkEvent networkEvent);
	}
}
