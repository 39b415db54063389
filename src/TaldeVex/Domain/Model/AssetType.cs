/*
 * Serializable asset kinds counting from TEXT at zero to BINARY at five.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum AssetType
	{
		TEXT = 0 ,
		IMAGE ,
		AUDIO ,
		VIDEO ,
		LINK ,
		BINARY ,
	}
}
