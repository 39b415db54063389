/*
 * Holds the raw values of one client–server time exchange: client and server start and end times,
 * a network latency and a server offset, all set from outside. No field is computed or checked
 * here. With no custom serialization, [Serializable] stores the six fields as they are.
 */
using System;
using TaldeVex.Core.Tools;

namespace TaldeVex.Domain.Model {

	/// <summary>
	/// Time sync token.
	/// </summary>
	[System.Serializable]
	public class TimeSyncToken {
	
		private long networkLatency;
		private DateTime serverStartTime;
		private DateTime serverEndTime;
		private DateTime clientStartTime; 
		private DateTime clientEndTime;
		private long serverOffset;

		public TimeSyncToken ()
		{
		}
	
		public long NetworkLatency {
			get {
				return networkLatency;
			}
			set {
				networkLatency = value;
			}
		}
	
		public DateTime ServerStartTime {
			get {
				return serverStartTime;
			}
			set {
				serverStartTime = value;
			}
		}
	
		public DateTime ServerEndTime {
			get {
				return serverEndTime;
			}
			set {
				serverEndTime = value;
			}
		}
	
		public DateTime ClientStartTime {
			get {
				return clientStartTime;
			}
			set {
				clientStartTime = value;
			}
		}
	
		public DateTime ClientEndTime {
			get {
				return clientEndTime;
			}
			set {
				clientEndTime = value;
			}
		}
	
		public long ServerOffset {
			get {
				return serverOffset;
			}
			set {
				serverOffset = value;
			}
		}

		/// <summary>
		/// Each DateTime goes through StringUtils.GetStringValue, while the two longs print
		/// directly. The fields appear in alphabetical order, not in declaration order.
		/// </summary>
		public override string ToString ()
		{
			return "TimeSyncToken [clientEndTime=" + StringUtils.GetStringValue(clientEndTime) + ", clientStartTime="
				+ StringUtils.GetStringValue(clientStartTime) + ", networkLatency=" + networkLatency + ", serverEndTime=" + StringUtils.GetStringValue(serverEndTime)
					+ ", serverOffset=" + serverOffset + ", serverStartTime=" + StringUtils.GetStringValue(serverStartTime) + "]";
		}
	
	}

}
