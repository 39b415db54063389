/*
 * Serializable gender values: MALE zero, FEMALE one, ALL two.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum GenderType 
	{
		MALE,
		FEMALE,
		ALL
	}
}
