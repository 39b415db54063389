/*
 * An activation command with no data beyond the base; its type alone sets it apart from other
 * activation commands.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
	public class AgeBasedActivationCommand : ActivationCommand
	{
        public AgeBasedActivationCommand(PlayerController playerController, bool activated) : base(playerController, activated)
		{
		}
	}
}
