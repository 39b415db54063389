/*
 * Serializable theme targets at zero and one, with Unknown pinned at 999.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum ThemeType
	{
		CurrentGame,
		NextGame,
		Unknown=999
	}
}
