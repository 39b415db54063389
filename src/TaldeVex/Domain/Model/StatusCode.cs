/*
 * Serializable status codes: SUCCESS is zero, followed by two error codes.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum StatusCode 
	{
		SUCCESS,
		ID_ERROR_EVENT_ENGINE,
		ID_ERROR_MIC_LOST
	}
}
