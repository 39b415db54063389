/*
 * Serializable trigger states at zero and one, with Unknown at 999.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum TriggerState
	{
		HasPaid,
		HasNotPaid,
		Unknown=999
	}
}
