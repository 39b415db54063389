/*
 * Translates Unity's reported reachability into the NetworkAvailability enum.
 */
using System.Net.NetworkInformation;
using System.Net;

namespace TaldeVex.Core.Network
{
	public class NetworkUtils
	{
		/// <summary>
		/// @return A NetworkAvailability indicating what kind of network is connected.
		/// </summary>
		public static NetworkAvailability NetworkState ()
		{
			// Any reachability other than carrier data or local network, NotReachable included,
			// maps to None.
			switch (UnityEngine.Application.internetReachability) {
			case UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork:
				return NetworkAvailability.ViaCarrierDataNetwork;
			case UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork:
				return NetworkAvailability.ViaLocalAreaNetwork;
			default:
				return NetworkAvailability.None;
			}
		}

		/// <summary>
		/// Returns true only if resolving the host name succeeds; any exception counts as offline.
		/// </summary>
		private static bool IsInternetConnected ()
		{
			try {
				Dns.GetHostEntry ("www.google.com");
				return true;
			} catch {
				return false;
			}
		}
	}
}
