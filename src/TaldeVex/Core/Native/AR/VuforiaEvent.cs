using System;
using UnityEngine;

using TaldeVex.Domain.Model;

/// <summary>
/// This class reprsents a single vuforia tracking event.
/// </summary>
namespace TaldeVex.Core.Native.AR
{
  /// <summary>
  /// This is a plain holder; until set, the id is null and the timestamp is DateTime.MinValue.
  /// </summary>
  public class VuforiaEvent : IEvent
    {		
		private string uniqueId;
		private DateTime timestamp;
		
		public VuforiaEvent ()
		{
		}
		
		/// <summary>
		/// Gets or sets the unique identifier.
		/// This should correspond to the target name, uploaded with the datasets if the target is local, and should be that of the cloudreco target if in the cloud.
		/// </summary>
		/// <value>The unique identifier.</value>
		public string UniqueIdentifier {
			get {
				return uniqueId;
			}
			set {
				uniqueId = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the timestamp.
		/// </summary>
		/// <value>The timestamp.</value>
		public DateTime Timestamp {
			get {
				return timestamp;
			}
			set {
				timestamp = value;
			}
		}
	}
}
