/*
 * HTTP request stages Waiting, Reading and Done, valued zero to two.
 */
namespace TaldeVex.Core.HTTP
{
	public enum RequestState
	{
		Waiting,
		Reading,
		Done
	}
}
