/*
 * Serializable trigger kinds, from AUDIOCUE at zero through ALWAYS at three.
 */
using System;

namespace TaldeVex.Domain.Model
{	
	[Serializable]
	public enum TriggerType
	{
			AUDIOCUE,
			AR,
			ONDOWNLOAD,
			ALWAYS
	}
}
