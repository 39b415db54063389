/*
 * Estimates the offset between server and device clocks by calling the server several times
 * through DataController and averaging the calls whose network latency falls in range. Initialize
 * reads the call count, per-call retry count and acceptance ratio from ConfigController, so it
 * must run before TryPerformTimeSync. The result is accepted only when enough calls succeed.
 * Otherwise an error is sent through the core controller and zero is returned with succeeded set
 * to false.
 */
using System;

using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
	public class TimeSyncController : BaseController
	{
		#region Private constants
		private const String CONFIG_KEY_SYNC_CALLS_COUNT = "TimeSyncController.SyncCallsCount";
		private const String CONFIG_KEY_SYNC_CALL_RETRIES_COUNT = "TimeSyncController.SyncCallRetriesCount";
		private const String CONFIG_KEY_ACCEPTANCE_PERCENTAGE = "TimeSyncController.SyncCallsAcceptancePercentage";
		#endregion

		#region Private member variables
		private int syncCallsCount;
		private int syncCallRetriesCount;
		/// <summary>
		/// Multiplied directly by the call count, so it acts as a fraction: 0.6 with 10 calls
		/// requires more than 6 successes.
		/// </summary>
		private double acceptancePercentage;
		#endregion

		#region Constructors

		public TimeSyncController ()
			: base ()
		{
		}

		#endregion


		#region Method of BaseController

		public override void Initialize ()
		{
			CoreLogger.LogInfo (this, "Initializing");
			syncCallsCount = ControllerRepository.GetConfigControllerInstance ().GetConfigValueInt (TimeSyncController.CONFIG_KEY_SYNC_CALLS_COUNT);
			syncCallRetriesCount = ControllerRepository.GetConfigControllerInstance ().GetConfigValueInt (TimeSyncController.CONFIG_KEY_SYNC_CALL_RETRIES_COUNT);
			acceptancePercentage = ControllerRepository.GetConfigControllerInstance ().GetConfigValueDouble (TimeSyncController.CONFIG_KEY_ACCEPTANCE_PERCENTAGE);
		}

		#endregion

		#region Public method
		/// <summary>
		/// Tries the server time sync.
		/// This method will try to sync time with server n(syncCallsCount count) times and 
		/// calculate the average network latency and average server offset.
		/// if the average network latency is less than the desired max latency more than 
		/// acceptancePercentage% of time then return the average server offset
		/// to ther caller.
		/// </summary>
		/// <param name="player">Player.</param>
		public long TryPerformTimeSync (Player player, out bool succeeded)
		{
			string log;
			if (player == null) {
				log = "Player Cannot be null";
				CoreLogger.LogError (this, log);
				throw new NullReferenceException (log);
			}

			CoreLogger.LogDebug (this, "Starting time sync process with server for " + player);

			int maxNetworkLatency = player.MaxNetworkLatencyInMillis;	
			int tries = this.syncCallsCount;
			TimeSyncToken timeSynctoken;
			long totalServerOffset = 0;
			int successfulAttempts = 0;
			int networkLatency = 0;
			// Each pass makes one sync request; a null token or a latency outside the range adds
			// nothing to the totals.
			for (; tries > 0; tries--) {
				timeSynctoken = this.TimeSyncWithServer (player.ApplicationIds.ApplicationId, player.GameGroupId, player.SyncHttpTimeoutInMillis, this.syncCallRetriesCount);
				if (timeSynctoken != null) {
					networkLatency = this.CalculateNetworkLatency (timeSynctoken);
					// Both bounds are strict: a latency of 0, the -1 returned when calculation
					// fails, and one equal to the player's maximum are all rejected.
					if (networkLatency > 0 && networkLatency < maxNetworkLatency) {
						totalServerOffset += this.CalculateServerOffset (timeSynctoken);
						successfulAttempts += 1;
					}
				}
			}
			// The test is strict, so exactly calls × ratio successes counts as failure; the
			// division below truncates, e.g. a total of 1003 over 2 attempts gives 501.
			if (successfulAttempts > (this.syncCallsCount * this.acceptancePercentage)) {
				long averageServerOffset = totalServerOffset / successfulAttempts;
				CoreLogger.LogDebug (this, "Server Time Sync Succeded. New Server Offset = " + averageServerOffset);
				succeeded = true;
				return averageServerOffset;
			}
			log = "Server Time Sync Failed. Network is too slow";
			CoreLogger.LogError (this, log);
			ControllerRepository.GetCoreControllerInstance ().SendError (log, true);
			succeeded = false;
			return 0;
		}

		#endregion

		#region Private methods

		private TimeSyncToken TimeSyncWithServer (String applicationId, Int64 gameGroupId, int syncHttpTimeoutInMillis, int retries)
		{
			DataController dataController = ControllerRepository.GetDataControllerInstance ();
			return dataController.GetSyncDataFromServer (applicationId, gameGroupId, syncHttpTimeoutInMillis, retries);
		}

		/// <summary>
		/// Averages the server-minus-client difference at the start and end of the exchange. With
		/// client start 1000, server start 1550, server end 1560 and client end 1110 (ms), the
		/// differences are 550 and 450, giving 500.
		/// </summary>
		private long CalculateServerOffset (TimeSyncToken timeSynctoken)
		{
			CoreLogger.LogDebug (this, "Calculating TimeSync server offset for " + timeSynctoken);
			Int64 serverOffset = -1;
			try {
				double clientStartOffset = (timeSynctoken.ServerStartTime - timeSynctoken.ClientStartTime).TotalMilliseconds;
				double clientEndOffset = (timeSynctoken.ServerEndTime - timeSynctoken.ClientEndTime).TotalMilliseconds;
				// The cast applies to the sum before the division, so the halving is integer
				// division: 1001 becomes 500.
				serverOffset = (Int64)(clientStartOffset + clientEndOffset) / 2;
			} catch (ApplicationException) {
				CoreLogger.LogError (this, "Fail to calculate TimeSync server offset for " + timeSynctoken);
			}
			return serverOffset;
		}

		/// <summary>
		/// Latency is the client round trip minus the time spent on the server; with the same
		/// example, 110 ms minus 10 ms gives 100 ms.
		/// </summary>
		private int CalculateNetworkLatency (TimeSyncToken timeSynctoken)
		{
			CoreLogger.LogDebug (this, "Calculating TimeSync Network latency for " + timeSynctoken);
			int networkLatency = -1;
			try {
				double clientRoundTripTime = (timeSynctoken.ClientEndTime - timeSynctoken.ClientStartTime).TotalMilliseconds;
				double serverRoundTripTime = (timeSynctoken.ServerEndTime - timeSynctoken.ServerStartTime).TotalMilliseconds;
				networkLatency = (int)(clientRoundTripTime - serverRoundTripTime);
			} catch (ApplicationException) {
				CoreLogger.LogError (this, "Fail to calculate TimeSync Network latency for " + timeSynctoken);
			}
			return networkLatency;
		}

		#endregion
	}
}
