/*
 * Connection routes, local network or carrier data, with None last at two.
 */
using UnityEngine;

namespace TaldeVex.Core.Network
{	
	public enum NetworkAvailability
	{
		ViaLocalAreaNetwork,
		ViaCarrierDataNetwork,
		None,
	}
}
