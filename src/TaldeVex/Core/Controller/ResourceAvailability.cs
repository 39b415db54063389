/*
 * Resource check outcomes valued zero to two, then 99 for unsupported types.
 */
using UnityEngine;

namespace TaldeVex.Core.Controller
{
	public enum ResourceAvailability
	{
		AVIALABLE, 
		NO_INTERNET_ACCESS, 
		RESOURCE_NOT_FOUND, 
		UNSUPPORTED_RESOURCE_TYPE=99,
	}
}
