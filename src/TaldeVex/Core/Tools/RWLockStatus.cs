/*
 * Lock states with explicit values: unlocked zero, read one, write two.
 */
namespace TaldeVex.Core.Tools
{
	public enum RWLockStatus
	{
		UNLOCKED = 0,
		READ_LOCK = 1,
		WRITE_LOCK = 2,
	}
}
