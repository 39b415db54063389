/*
 * Immutable carrier for the network availability that listeners receive when connectivity changes.
 */
namespace TaldeVex.Core.Network
{
	public class NetworkEvent
	{
		private readonly NetworkAvailability networkAvailability;

		public NetworkEvent (NetworkAvailability networkAvailability)
		{
			this.networkAvailability = networkAvailability;
		}

		public NetworkAvailability NetworkAvailability {
			get {
				return networkAvailability;
			}
		}
	}
}
