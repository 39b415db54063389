/*
 * Client update requirement, from NONE at zero to FORCE_UPDATE at two.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum ClientUpdateState 
	{
		NONE,       
		UPDATE,		     
		FORCE_UPDATE,
	}
}
