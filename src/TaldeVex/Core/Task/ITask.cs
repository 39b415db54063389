/*
 * Unit of work with a single Execute call that returns a boolean.
 */
namespace TaldeVex.Core.Task
{
	public interface ITask
	{
		bool Execute();
	}
}
