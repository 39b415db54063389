/*
 * Text-to-speech queue modes with fixed values: Flush zero, Add one.
 */
namespace TaldeVex.Core.Native.Utils
{	
	public enum TTSQueueMode 
	{ 
         Flush  = 0,
         Add    = 1,
	}
}
