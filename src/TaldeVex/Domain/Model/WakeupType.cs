/*
 * Serializable wakeup kinds at zero and one, with Unknown pinned at 999.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum WakeupType
	{
		PreGame,
		NextGame,
		Unknown=999
	}
}
