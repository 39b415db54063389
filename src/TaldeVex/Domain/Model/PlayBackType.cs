/*
 * Serializable playback kinds: CACHED zero, STREAMED one.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum PlayBackType
	{
		CACHED, 
		STREAMED
	}
}
