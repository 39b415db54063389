/*
 * Base for activation commands: records whether the player is already activated and keeps the
 * player controller for subclasses that trigger activation.
 */
using TaldeVex.Core.Controller;

namespace TaldeVex.Domain.Command
{
	public class ActivationCommand : BaseCommand
	{
		protected readonly PlayerController playerController;
		protected readonly bool activated;
        public ActivationCommand(PlayerController playerController, bool activated)
		{
			this.playerController = playerController;
			this.activated = activated;
		}
		public bool Activated { get { return activated; } }
	}
}
