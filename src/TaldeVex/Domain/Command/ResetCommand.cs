/*
 * Carries no data; receiving this command type is itself the signal.
 */
namespace TaldeVex.Domain.Command
{
	public class ResetCommand : BaseCommand
	{
		public ResetCommand()
		{
		}
	}
}
